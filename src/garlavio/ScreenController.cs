/*
 * Component that each screen prefab needs. It receives the start argument in Arg, and its hooks
 * return how many seconds the caller waits for the intro or outro.
 */
using UnityEngine;

namespace garlavio
{
    public class ScreenController : MonoBehaviour
    {
        public object Arg;

        public T GetArg<T>()
        {
            // A mismatched type throws InvalidCastException, and a null Arg cast to a value type
            // throws NullReferenceException.
            return (T)Arg;
        }

        /// <summary>
        /// Overridable method
        /// </summary>
        public virtual float OnStartScreen(GameScreen lastScreen)
        {
            return 0f;
        }

        /// <summary>
        /// Overridable method
        /// </summary>
        public virtual float OnEndScreen(GameScreen currentScreen)
        {
            return 0f;
        }
    }
}
