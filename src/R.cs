/// <summary>
/// Names of the screens and dialogs configured in SceneSetting.
/// </summary>
public static class R
{
    public static class Id
    {
        public const string HomeScreen = "HomeScreen";
        public const string GameScreen = "GameScreen";
        public const string HomeDialog = "HomeDialog";
        public const string SettingDialog = "SettingDialog";
        public const string GameOverDialog = "GameOverDialog";
        public const string SurrenderDialog = "SurrenderDialog";
    }
}
