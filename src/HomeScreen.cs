using garlavio;

/// <summary>
/// First screen: shows the home dialog with the kept score, from which the rank is drawn.
/// </summary>
public class HomeScreen : ScreenController
{
    public override float OnStartScreen(GameScreen lastScreen)
    {
        SceneManager.Instance.ShowDialog(DialogParams.Build(R.Id.HomeDialog).SetArg(GameScore.Build("KvM")));
        return base.OnStartScreen(lastScreen);
    }
}
