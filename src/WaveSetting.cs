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

public enum SpeedType
{
    Speed0,
    Speed1,
    Speed2,
    Speed3
}

/// <summary>
/// One enemy of a wave: which of EnemySetting.EnemyPrefabs, from which side, how fast, and the
/// seconds to wait before it comes.
/// </summary>
[System.Serializable]
public class SpawnPoint
{
    public int EnemyIndex;
    public bool FromLeft;
    public SpeedType Speed;
    public float Delay;
}
