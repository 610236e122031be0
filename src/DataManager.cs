/*
 * Stores player preferences in PlayerPrefs and passes play and replay requests on as events. The
 * sound and music setters save the flag and also hand it to SoundController, while the unlock
 * flags and the selected character index are only saved. isPlay and IsReplay are write-only
 * triggers, and assigning them raises PlayGame or InforReplay.
 */
using System;
using UnityEngine;
using garlavio;

public class DataManager
{
    static private DataManager _Instance;

    /// <summary>
    /// The constructor is private, so the only instance is the one Instance creates.
    /// </summary>
    private DataManager()
    {
    }

    static public DataManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new DataManager();
            }
            return _Instance;
        }
    }
    //__________________________________________________________________________
    #region{SaveGame}

    /// <summary>
    /// Disable sound in settings
    /// </summary>
    public bool DisableSound
    {
        get
        {
            // When the key is missing this reads as 1, so on a fresh install DisableSound returns
            // true, and DisableMusic does the same.
            return PlayerPrefs.GetInt("DisableSound",1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("DisableSound", value ? 1 : 0);
            SoundController.Instance.TurnOnSound(value);
        }
    }

    /// <summary>
    /// Disable music in settings
    /// </summary>
    public bool DisableMusic
    {
        get
        {
            return PlayerPrefs.GetInt("DisableMusic",1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("DisableMusic", value ? 1 : 0);
            SoundController.Instance.TurnOnMusic(value);
        }
    }

    public int SelectedCharacterIndex
    {
        get
        {
            // When nothing is stored this returns 0, which is index 0 of the character list.
            return PlayerPrefs.GetInt("SelectedCharacterIndex");
        }
        set
        {
            PlayerPrefs.SetInt("SelectedCharacterIndex", value);
        }
    }

    public bool checkUnlockSwordCharacter
    {
        get
        {
            // When the key is missing this defaults to 0, so this character and the two below
            // start locked.
            return PlayerPrefs.GetInt("checkUnlockSwordCharacter", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("checkUnlockSwordCharacter", value ? 1 : 0);
        }
    }


    public bool checkUnlockHammerCharacter
    {
        get
        {
            return PlayerPrefs.GetInt("checkUnlockHammerCharacter", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("checkUnlockHammerCharacter", value ? 1 : 0);
        }
    }

    public bool checkUnlockHucCharacter
    {
        get
        {
            return PlayerPrefs.GetInt("checkUnlockHucCharacter", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("checkUnlockHucCharacter", value ? 1 : 0);
        }
    }
    #endregion
    //__________________________________________________________________________
    #region{Action}
    //Play Game
    public event Action PlayGame;

    public bool isPlay
    {
        set
        {
            // Assigning false does nothing, and assigning true fires PlayGame only if a handler is
            // attached.
            if (value && PlayGame != null)
                PlayGame();
        }
    }
    //Replay
    public event Action InforReplay;

    public bool IsReplay
    {
        set
        {
            // The assigned value is not read. Any assignment fires InforReplay and then sets
            // timeScale to 1, but only when a handler is attached.
            if(InforReplay != null)
            {
                InforReplay();

                Time.timeScale = 1;
            }
        }
    }
    #endregion ~{Action}
}
