/*
 * Creates an empty object under SceneManager's canvas and stretches it to fill the canvas: anchors
 * from 0 to 1 and a zero sizeDelta leave no offset from the parent's edges.
 */
using UnityEngine;

namespace garlavio
{
    public class SceneUtil
    {
        public static RectTransform CreateFullRectTransform(string name)
        {
            RectTransform scnObject = new GameObject() { name = name }.AddComponent<RectTransform>();
            scnObject.SetParent(SceneManager.Instance.Canvas.transform, false);

            scnObject.anchoredPosition = Vector2.zero;
            scnObject.anchorMin = Vector2.zero;
            scnObject.anchorMax = Vector2.one;

            scnObject.anchoredPosition = Vector2.zero;
            scnObject.sizeDelta = Vector2.zero;

            return scnObject;
        }
    }
}
