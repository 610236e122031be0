using UnityEngine;

public class RotateBehaviour : MonoBehaviour
{
    public Vector3 RotationAmount;
    // Use this for initialization
    void Start ()
    {

    }

 
	// Update is called once per frame
	void Update ()
    {
        // Degrees per second per axis; e.g. (0, 90, 0) turns a quarter turn each second at any
        // frame rate.
        transform.Rotate(RotationAmount * Time.deltaTime);
    }
}
