/*
 * Keeps four containers made by Initialize: inactive pools that hide parked objects (the UI pool
 * under the canvas, the world pool at scene root) and active containers that show them. Every
 * method only reparents an object with worldPositionStays false, so showing or hiding comes from
 * the parent's active state and not from the object's own. Initialize must run before any move.
 */
using UnityEngine;

namespace garlavio
{
    public class ObjPoolManager
    {
        static ObjPoolManager _Instance = new ObjPoolManager();

        public static ObjPoolManager Instance
        {
            get { return _Instance; }
        }

        public RectTransform UIPool { get; private set; }
        RectTransform ScreenContainer;

        Transform WorldPool;
        Transform WorldContainer;

        public void AddUIObject(GameObject uiObj)
        {
            uiObj.transform.SetParent(UIPool, false);
        }

        public void ActiveScreen(GameObject screenObj)
        {
            screenObj.transform.SetParent(ScreenContainer, false);
        }

        public void ActiveDialog(GameObject dialogObj, Transform dialogContainer)
        {
            dialogObj.transform.SetParent(dialogContainer, false);
        }

        public void AddWorldObject(GameObject worldObj)
        {
            worldObj.transform.SetParent(WorldPool, false);
        }

        public void ActiveWorld(GameObject worldObj)
        {
            worldObj.transform.SetParent(WorldContainer, false);
        }

        public void Initialize()
        {
            // Both UI containers are created under SceneManager's canvas, so this call needs
            // SceneManager.Instance and its Canvas to be set.
            UIPool = SceneUtil.CreateFullRectTransform("UIPool");
            UIPool.gameObject.SetActive(false);

            WorldPool = new GameObject() {name = "WorldPool"}.transform;
            WorldPool.gameObject.SetActive(false);

            ScreenContainer = SceneUtil.CreateFullRectTransform("ScreenContainer");
            ScreenContainer.gameObject.SetActive(true);

            WorldContainer = new GameObject() {name = "WorldContainer"}.transform;
            WorldContainer.gameObject.SetActive(true);
        }
    }
}
