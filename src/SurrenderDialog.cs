using garlavio;

/// <summary>
/// Shown on surrender; there is no going back into the round, so Replay and Home first send the
/// live hero away.
/// </summary>
public class SurrenderDialog : GameOverDialog
{
    public override float OnStartDialog(GameScreen currentScreen, object arg)
    {
        return 0f;
    }

    public override void OnClickedReplay()
    {
        this.SendMessage(new SuicideMsg());
        base.OnClickedReplay();
    }

    public override void OnClickedHome()
    {
        this.SendMessage(new SuicideMsg());
        base.OnClickedHome();
    }
}
