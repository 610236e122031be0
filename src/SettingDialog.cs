/*
 * Shows and toggles the two saved flags in DataManager. Each click flips one flag, plays the click
 * sound and rewrites both labels through ShowStates, which OnStartDialog also calls.
 */
using UnityEngine.UI;
using garlavio;

/// <summary>
/// Sound and music switches; closing goes back to the home dialog.
/// </summary>
public class SettingDialog : DialogController
{
    public Text SoundText;
    public Text MusicText;

    public override float OnStartDialog(GameScreen currentScreen, object arg)
    {
        ShowStates();
        return base.OnStartDialog(currentScreen, arg);
    }

    public void OnClickedSound()
    {
        DataManager.Instance.DisableSound = !DataManager.Instance.DisableSound;
        SoundController.Instance.ClickBtn();
        ShowStates();
    }

    public void OnClickedMusic()
    {
        DataManager.Instance.DisableMusic = !DataManager.Instance.DisableMusic;
        SoundController.Instance.ClickBtn();
        ShowStates();
    }

    public void OnClickedClose()
    {
        SoundController.Instance.ClickBtn();
        // The home dialog is requested before this one is dismissed, with a new GameScore built
        // the same way HomeScreen builds it.
        SceneManager.Instance.ShowDialog(DialogParams.Build(R.Id.HomeDialog).SetArg(GameScore.Build("KvM")));
        Dismiss();
    }

    void ShowStates()
    {
        // The flags mean on when true.
        SoundText.text = DataManager.Instance.DisableSound ? "Sound: On" : "Sound: Off";
        MusicText.text = DataManager.Instance.DisableMusic ? "Music: On" : "Music: Off";
    }
}
