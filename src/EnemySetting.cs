/*
 * Holds the enemy prefabs in a ScriptableObject, and SpawnPoint.EnemyIndex picks an entry from
 * EnemyPrefabs.
 */
using UnityEngine;
using garlavio;

public class EnemySetting : ScriptableObject
{
    private static EnemySetting instance;

    public GameObject[] EnemyPrefabs;

    public static EnemySetting Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Utility.CreateInstanceForSetting<EnemySetting>();
            }
            return instance;
        }
    }
}
