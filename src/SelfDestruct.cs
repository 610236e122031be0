/*
 * Sends a pooled object back to its pool after selfdestruct_in seconds, or at once when
 * BackToHomeMsg arrives. On despawn it resets the position and drops its listener.
 */
using garlavio;
using UnityEngine.SceneManagement;
using AOT;
using UnityEngine;

public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    public MonoPInvokeCallbackAttribute(System.Type type)
    {
    }
}

public class SelfDestruct : MonoBehaviour, IDespawnHandler, ISpawnHandler {
	// Time in seconds before this object disables itself.
	public float  selfdestruct_in = 0.3f;
    public void OnSpawn()
    {
        // Schedules the timed despawn and subscribes on each spawn. OnDespawn removes the
        // listener, so reusing the object does not stack handlers.
        this.Despawn(gameObject, selfdestruct_in);
        this.AddListener<BackToHomeMsg>(HandleDespawn, -1);
    }

    void HandleDespawn(BackToHomeMsg msg, object sender)
    {
        gameObject.Despawn();
    }
	void Awake() {
	
	}
    void IDespawnHandler.OnDespawn()
    {
        // Moves the object to a fixed resting position before it goes back to the pool.
        transform.position=new Vector3(0f, 0.438f, 0f);
        OnDespawn();
    }
    void OnDespawn()
    {
        this.RemoveListener<BackToHomeMsg>(HandleDespawn);
    }
}
