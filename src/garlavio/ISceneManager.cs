namespace garlavio
{
    /// <summary>
    /// What screens and dialogs ask of the scene manager.
    /// </summary>
    public interface ISceneManager
    {
        void StartScreen(ScreenParams data);

        void ShowDialog(DialogParams data);

        void DismissDialog(string name, object result = null, System.Action callback = null);
    }
}
