using UnityEngine;

public class LookAtCameraBehaviour : MonoBehaviour {
    public LookAtCameraBehaviour ()
    {
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Camera.main can be null while the scene has no camera, so the frame is skipped.
        if (Camera.main == null)
        {
            return;
        }
        // Uses this object's own height, so it turns only around the vertical axis and never
        // tilts.
        transform.LookAt(new Vector3(Camera.main.transform.position.x, transform.position.y, Camera.main.transform.position.z));
    }
}
