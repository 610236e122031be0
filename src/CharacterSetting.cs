/*
 * Lists the characters in a ScriptableObject. Each entry has an Id, a gameplay prefab, a UI prefab
 * and an unlock flag, and the asset is created lazily through Instance.
 */
using UnityEngine;
using System;
using garlavio;
//-------------------------------------------------
[Serializable]
public class CharacterConfig
{
    public string Id;
    public GameObject CharacterPrefab;
    public GameObject CharacterUIPrefab;

    /// <summary>
    /// New entries start locked unless this is ticked in the asset.
    /// </summary>
    public bool unlockCharacter = false;
}
//--------------------------------------------
public class CharacterSetting : ScriptableObject
{
    private static CharacterSetting instance;

    public CharacterConfig[] Character;

    public static CharacterSetting Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Utility.CreateInstanceForSetting<CharacterSetting>();
            }
            return instance;
        }
    }
}
