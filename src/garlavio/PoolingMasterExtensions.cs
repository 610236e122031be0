/*
 * Spawn takes the last parked instance from the prefab's pool, or instantiates a new one and
 * records which prefab made it, then reparents the instance, activates it and calls every
 * ISpawnHandler on it. Despawn calls the IDespawnHandler components, deactivates the object and
 * marks it parked. Only objects made by Spawn go back into a pool; others are just deactivated.
 * The three static maps are shared by all callers, and PrefabOf entries are never removed here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace garlavio
{
    public interface ISpawnHandler
    {
        void OnSpawn();
    }

    public interface IDespawnHandler
    {
        void OnDespawn();
    }

    /// <summary>
    /// Object pool keyed by prefab: despawned instances are kept inactive and handed out again by
    /// the next spawn of the same prefab.
    /// </summary>
    public static class PoolingMasterExtensions
    {
        static readonly Dictionary<GameObject, List<GameObject>> Pools = new Dictionary<GameObject, List<GameObject>>();
        static readonly Dictionary<GameObject, GameObject> PrefabOf = new Dictionary<GameObject, GameObject>();
        /// <summary>
        /// Spawn takes an instance out of this set when it hands it out, so that object can be
        /// despawned again.
        /// </summary>
        static readonly HashSet<GameObject> Parked = new HashSet<GameObject>();

        public static GameObject Spawn(this GameObject prefab, Transform parent = null, bool worldPositionStays = false)
        {
            List<GameObject> pool;
            if (!Pools.TryGetValue(prefab, out pool))
            {
                pool = Pools[prefab] = new List<GameObject>();
            }

            // Destroyed instances are dropped, never handed out.
            pool.RemoveAll(obj => obj == null);
            GameObject instance;
            if (pool.Count > 0)
            {
                // Taking from the end makes the pool last-in first-out, so the most recently
                // despawned instance comes back first.
                instance = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
                Parked.Remove(instance);
            }
            else
            {
                instance = Object.Instantiate(prefab);
                PrefabOf[instance] = prefab;
            }

            // With the default null parent, the instance is moved to the scene root.
            instance.transform.SetParent(parent, worldPositionStays);
            instance.SetActive(true);
            foreach (var handler in instance.GetComponents<ISpawnHandler>())
            {
                handler.OnSpawn();
            }

            return instance;
        }

        /// <summary>
        /// A second despawn of the same object changes nothing.
        /// </summary>
        public static void Despawn(this GameObject obj)
        {
            if (obj == null || Parked.Contains(obj))
            {
                return;
            }

            foreach (var handler in obj.GetComponents<IDespawnHandler>())
            {
                handler.OnDespawn();
            }

            obj.SetActive(false);
            Parked.Add(obj);
            GameObject prefab;
            if (PrefabOf.TryGetValue(obj, out prefab))
            {
                Pools[prefab].Add(obj);
            }
        }

        public static void Despawn(this MonoBehaviour owner, GameObject obj, float delay)
        {
            // The coroutine runs on owner, so if owner's GameObject is deactivated or destroyed
            // before delay seconds pass, obj stays active.
            owner.StartCoroutine(DespawnAfter(obj, delay));
        }

        static IEnumerator DespawnAfter(GameObject obj, float delay)
        {
            yield return new WaitForSeconds(delay);
            obj.Despawn();
        }
    }
}
