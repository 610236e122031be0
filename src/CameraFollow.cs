/*
 * Shakes the camera around its starting position. A ShakeCameraMsg, or a direct ShakeCamera call,
 * sets a strength and a duration. Each frame Update then moves the camera to a random point within
 * a circle of that radius around the start, until the timer runs out, and then returns it to the
 * start.
 */
using UnityEngine;
using garlavio;

public class ShakeCameraMsg
{
    public float shakeStrength;
    public float shakeTime;

    public ShakeCameraMsg(float shakeStrength, float shakeTime)
    {
        this.shakeStrength = shakeStrength;
        this.shakeTime = shakeTime;
    }
}

public class CameraFollow : MonoBehaviour {
    private float shakeTimer;
    private float shakeAmount;
    private Vector3 posDefault;

    #region MonoBehaviour
    void Start()
    {
        this.GetComponent<Camera>().MatchObjectBySize(700, 0, 1, 1);
        // Saved once, and every shake offset is measured from this point, so offsets never add up
        // from frame to frame.
        posDefault = transform.position;
        this.AddListener<ShakeCameraMsg>(HandleShakeCamera, -1);
    }
    void HandleShakeCamera(ShakeCameraMsg msg, object sender)
    {
        ShakeCamera(msg.shakeStrength, msg.shakeTime);
    }
    void Update()
    {
        // Runs while the timer is zero or more, so a 0.5 second shake at 60 frames per second
        // lasts about 30 frames.
        if (shakeTimer >= 0)
        {
            transform.position = posDefault;
            Vector2 ShakePos = Random.insideUnitCircle * shakeAmount;
            transform.position = new Vector3(transform.position.x + ShakePos.x, transform.position.y + ShakePos.y, transform.position.z);
            shakeTimer -= Time.deltaTime;
        }
        else
            transform.position = posDefault;
    }
    void OnDestroy()
    {
        // Unsubscribes so the message system no longer calls a destroyed component.
        this.RemoveListener<ShakeCameraMsg>(HandleShakeCamera);
    }
    #endregion
    public void ShakeCamera(float shakePwr, float shakeDur)
    {
        shakeAmount = shakePwr;
        shakeTimer = shakeDur;
    }
}
