using UnityEngine;
using garlavio;
using System.Collections.Generic;

[System.Serializable]
public class Wave
{
    public List<SpawnPoint> SpawnPoints;
    public float RestTime;

    public Wave()
    {
        // New waves start with an empty list, so SpawnPoints is never null after construction.
        SpawnPoints = new List<SpawnPoint>();
    }
}

public class WaveSetting : ScriptableObject
{
    private static WaveSetting instance;
    public List<Wave> Waves;

    public static WaveSetting Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Utility.CreateInstanceForSetting<WaveSetting>();
            }
            return instance;
        }
    }
}
