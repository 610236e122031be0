/*
 * Request for SceneManager.StartScreen. Build sets the target, and each setter changes this same
 * object and returns it, so calls can chain.
 */
namespace garlavio
{
    public class ScreenParams
    {
        public string TargetScreen { get; private set; }
        public string LoadingScreen { get; private set; }
        public bool Overlay { get; private set; }
        public object Arg { get; private set; }

        private ScreenParams()
        {
            // Overlay defaults to true, so a plain Build(name) draws the new screen above the
            // current one.
            this.Overlay = true;
        }

        public static ScreenParams Build(string screen)
        {
            return new ScreenParams() { TargetScreen = screen };
        }

        public ScreenParams SetArg(object Arg)
        {
            this.Arg = Arg;
            return this;
        }

        public ScreenParams SetLoading(string LoadingScreen)
        {
            this.LoadingScreen = LoadingScreen;
            return this;
        }

        public ScreenParams SetOverlay(bool Overlay)
        {
            this.Overlay = Overlay;
            return this;
        }
    }
}
