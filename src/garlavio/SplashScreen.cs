/*
 * SceneManager calls OnAnimationIn, OnLoading, then OnAnimationOut, waiting the seconds each
 * animation returns.
 */
using UnityEngine;

namespace garlavio
{
    public abstract class SplashScreen : MonoBehaviour
    {
        public abstract float OnAnimationIn();

        public virtual void OnLoading()
        {
            
        }

        public abstract float OnAnimationOut();
    }
}
