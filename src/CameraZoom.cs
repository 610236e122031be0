/*
 * Zooms the orthographic camera when a SkillDelayMsg arrives. A DelayTrend of 0 tweens the size to
 * 3 over 0.2 seconds, and a DelayTrend of 1 tweens it back to the size recorded at Start.
 */
using UnityEngine;
using garlavio;
using DG.Tweening;

public class CameraZoom : MonoBehaviour {
    private Camera cameraZoom;
    private float sizeCamera;
    #region MonoBehaviour
    void Start()
    {
        this.AddListener<SkillDelayMsg>(HandleDecreaseZoomCamera, -1);
        cameraZoom = GetComponent<Camera>();
        cameraZoom.MatchObjectBySize(700, 0, 1, 1);
        // Read after MatchObjectBySize, so the size that trend 1 returns to is the matched size.
        sizeCamera = cameraZoom.orthographicSize;
    }



    void HandleDecreaseZoomCamera(SkillDelayMsg msg, object sender)
    {
        // Any DelayTrend other than 0 or 1 leaves the camera as it is.
        if (msg.DelayTrend == 0)
        {
            DOTween.To(() =>  cameraZoom.orthographicSize, x => cameraZoom.orthographicSize = x, 3, 0.2f).SetEase(Ease.InQuint);
        }
        if (msg.DelayTrend == 1)
        {
            DOTween.To(() =>   cameraZoom.orthographicSize , x => cameraZoom.orthographicSize = x, sizeCamera, 0.2f).SetEase(Ease.InQuint);
        }
    }

    void OnDestroy()
    {
        this.RemoveListener<SkillDelayMsg>(HandleDecreaseZoomCamera);
    }
    #endregion
}
