/*
 * When spawned, hands its own object to the pool's Despawn with 1f.
 */
using garlavio;
using DG.Tweening;
using UnityEngine;

public class AutoDestroyEffect : MonoBehaviour, ISpawnHandler
{
    public void OnSpawn()
    {
        this.Despawn(gameObject, 1f);
    }
}
