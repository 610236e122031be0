using UnityEngine;

public class LookAtBehaviour : MonoBehaviour
{
    public Transform Target;
    // Use this for initialization
    void Start()
    {

    }

	// Update is called once per frame
	void Update ()
    {

        // Does nothing while no target is assigned.
        if(Target != null)
        {
            transform.LookAt(Target);
        }
	}
}
