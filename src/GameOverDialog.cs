/*
 * Fills the game-over labels from the GameScore passed as the dialog argument and offers replay or
 * a return home. Both buttons play the click sound and dismiss the dialog before doing anything
 * else.
 */
using UnityEngine;
using UnityEngine.UI;
using garlavio;

public class BackToHomeMsg
{
    public BackToHomeMsg()
    {
    }
}

/// <summary>
/// Shown with the submitted GameScore: last score, best score and whether it is a new best.
/// </summary>
public class GameOverDialog : DialogController
{
    public Text LastScore;
    public Text BestScore;
    public GameObject NewBest;

    public override float OnStartDialog(GameScreen currentScreen, object arg)
    {
        // The argument must be a GameScore; the '000' format pads to three digits, so 7 shows as
        // '007'.
        var score = (GameScore)arg;
        LastScore.text = score.LastScore.ToString("000");
        BestScore.text = score.BestScore.ToString("000");
        NewBest.SetActive(score.IsNewBestScore);
        return base.OnStartDialog(currentScreen, arg);
    }

    public virtual void OnClickedReplay()
    {
        SoundController.Instance.ClickBtn();
        Dismiss();
        DataManager.Instance.IsReplay = true;
    }

    public virtual void OnClickedHome()
    {
        SoundController.Instance.ClickBtn();
        Dismiss();
        // Time scale goes back to 1 before the home screen starts, so the home screen runs at
        // normal speed.
        Time.timeScale = 1;
        this.SendMessage(new BackToHomeMsg());
        SceneManager.Instance.StartScreen(ScreenParams.Build(R.Id.HomeScreen));
    }
}
