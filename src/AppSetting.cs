/*
 * Holds game-wide tuning values, background and map lists and on/off flags in a ScriptableObject,
 * reached through the static Instance property.
 */
using UnityEngine;
using garlavio;

public class AppSetting : ScriptableObject
{
    private static AppSetting instance;


    public BackgroundConfig[] Backgrounds;

    public MapConfig[] Maps;
    public float AnimPeriod;

    public float CoolDown;

    public bool checkSurrender;

    public bool checkGameOver;

    public bool checkImmortal;

    public bool checkSkill;

    public bool checkDie;

    public float delayAttackTime;

    public static AppSetting Instance
    {
        get
        {
            if (instance == null)
            {
                // The asset is created on first access only, and later reads return the same
                // cached object while it stays non-null.
                instance = Utility.CreateInstanceForSetting<AppSetting>();
            }
            return instance;
        }
    }
}
