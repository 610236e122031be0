using UnityEngine;

namespace garlavio
{
    /// <summary>
    /// Base for dialog behaviour; both hooks return the seconds the manager waits before
    /// continuing.
    /// </summary>
    public class DialogController : MonoBehaviour
    {
        [HideInInspector]
        public string DialogName;

        /// <summary>
        /// Overridable method
        /// </summary>
        public virtual float OnStartDialog(GameScreen currentScreen, object arg)
        {
            return 0f;
        }

        /// <summary>
        /// Overridable method
        /// </summary>
        public virtual float OnEndDialog(GameScreen currentScreen)
        {
            return 0f;
        }

        public void Dismiss()
        {
            SceneManager.Instance.DismissDialog(DialogName);
        }
    }
}
