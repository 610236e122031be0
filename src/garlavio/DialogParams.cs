/*
 * Build is the only way to create a DialogParams, because the constructor is private, and every
 * instance starts with the scene setting's default shadow alpha. SetArg and SetAlphaShadow change
 * that same object and return it, so calls chain, e.g. Build(name).SetArg(x).SetAlphaShadow(0.5f).
 */
namespace garlavio
{
    /// <summary>
    /// Fluent builder for showing a dialog; AlphaShadow defaults to SceneSetting.DefaultAlphaShadow.
    /// </summary>
    public class DialogParams
    {
        public string Name { get; private set; }
        public object Arg { get; private set; }
        public float AlphaShadow { get; private set; }

        private DialogParams()
        {
            this.AlphaShadow = SceneSetting.Instance.DefaultAlphaShadow;
        }

        public static DialogParams Build(string name)
        {
            return new DialogParams() { Name = name };
        }

        public DialogParams SetArg(object Arg)
        {
            this.Arg = Arg;
            return this;
        }

        public DialogParams SetAlphaShadow(float AlphaShadow)
        {
            this.AlphaShadow = AlphaShadow;
            return this;
        }
    }
}
