/*
 * Short-lived pooled object that despawns itself two seconds after each spawn and has its position
 * and rotation reset when it goes back to the pool.
 */
using garlavio;
using UnityEngine;
public class DieAnimation : MonoBehaviour,IDespawnHandler,ISpawnHandler
{
     public void OnDespawn ()
     {
        transform.position = new Vector3(0,0.438f,0);
        transform.rotation = new Quaternion(0,0,0,0);
     }

 

     public void OnSpawn ()
     {
         this.Despawn(gameObject, 2f);
     }
}
