/*
 * Hands out a single lazily created instance, built by Utility on the first read of Instance and
 * kept in a static field.
 */
using UnityEngine;
using garlavio;

public class CMSetting : ScriptableObject
{
    private static CMSetting instance;

    public static CMSetting Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Utility.CreateInstanceForSetting<CMSetting>();
            }
            return instance;
        }
    }
}
