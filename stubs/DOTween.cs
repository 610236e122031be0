// Stand-in for the tweening library (DG.Tweening): tweens and sequences advanced each frame by
// scaled time, with eases, loops, delays, completion callbacks and the shortcuts the game uses.
// Flash eases are approximated (Flash as linear, InOutFlash as in-out quadratic).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, OutQuad, InQuint, OutBounce, InBounce, InOutCubic, Flash, InOutFlash }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool active = true, playing = true, started, completed;

        internal float FullDuration { get { return duration * Math.Max(loops, 1); } }

        internal virtual void Startup() { }
        internal abstract void Apply(float loopTime);

        /// <summary>Sets the state at a time since the start (delay excluded); true once all loops are done.</summary>
        internal bool Goto(float t)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            bool done = loops >= 0 && t >= FullDuration;
            int loop;
            float local;
            if (duration <= 0f)
            {
                loop = 0;
                local = 0f;
            }
            else if (done)
            {
                loop = Math.Max(loops, 1) - 1;
                local = duration;
            }
            else
            {
                loop = (int)(t / duration);
                local = t - loop * duration;
            }
            // Incremental is handled like Restart here, unlike DOTween, where each Incremental
            // loop continues from the value the previous loop ended on.
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = duration - local;
            Apply(local);
            return done;
        }
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;

        internal override void Startup() { startup?.Invoke(); }

        internal override void Apply(float loopTime)
        {
            apply(DOTween.Evaluate(ease, duration <= 0f ? 1f : loopTime / duration));
        }
    }

    public class Sequence : Tween
    {
        internal readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        /// <summary>
        /// A sequence's own ease is ignored here because its time passes to the children unchanged;
        /// DOTween eases a sequence's whole timeline.
        /// </summary>
        internal override void Apply(float loopTime)
        {
            foreach (var item in items.ToArray())
            {
                var child = item.Value;
                if (loopTime < item.Key) continue;
                // At the sequence's end every child is at its own end, whatever the float sums.
                if (child.Goto(loopTime >= duration ? child.FullDuration : Math.Min(loopTime - item.Key, child.FullDuration)) && !child.completed)
                {
                    child.completed = true;
                    child.onComplete?.Invoke();
                }
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T tween, object target) where T : Tween
        {
            tween.target = target;
            tweens.Add(tween);
            return tween;
        }

        internal static Tweener Make(object target, float duration, Action startup, Action<float> apply)
        {
            return Add(new Tweener { duration = duration, startup = startup, apply = apply }, target);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0f;
            return Make(null, duration, () => from = getter(), p => setter(Mathf.LerpUnclamped(from, endValue, p)));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            var from = default(Color);
            return Make(null, duration, () => from = getter(), p => setter(Color.Lerp(from, endValue, p)));
        }

        public static Sequence Sequence() { return Add(new Sequence(), null); }

        internal static IEnumerable<Tween> ByTarget(object target)
        {
            return tweens.FindAll(t => t.active && ReferenceEquals(t.target, target));
        }

        internal static void Remove(Tween t)
        {
            t.active = false;
            tweens.Remove(t);
        }

        internal static void KillAll() { foreach (var t in tweens.ToArray()) Remove(t); }

        /// <summary>Advances every playing tween; called by the engine stand-in once a frame.</summary>
        public static void ManualUpdate(float deltaTime)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.target is UnityEngine.Object o && o == null)
                {
                    Remove(t);
                    continue;
                }
                if (!t.playing) continue;
                t.elapsed += deltaTime;
                if (t.elapsed < t.delay) continue;
                if (t.Goto(t.elapsed - t.delay))
                {
                    Remove(t);
                    t.onComplete?.Invoke();
                }
            }
        }

        internal static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.Linear:
                case Ease.Flash:
                    return p;
                case Ease.InQuint:
                    return p * p * p * p * p;
                case Ease.OutBounce:
                    return Bounce(p);
                case Ease.InBounce:
                    return 1f - Bounce(1f - p);
                case Ease.InOutCubic:
                    return p < 0.5f ? 4f * p * p * p : 1f - Mathf.Pow(-2f * p + 2f, 3f) / 2f;
                case Ease.InOutFlash:
                    return p < 0.5f ? 2f * p * p : 1f - Mathf.Pow(-2f * p + 2f, 2f) / 2f;
                default:
                    return -p * (p - 2f);
            }
        }

        static float Bounce(float p)
        {
            if (p < 1f / 2.75f) return 7.5625f * p * p;
            if (p < 2f / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
            if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
            p -= 2.625f / 2.75f;
            return 7.5625f * p * p + 0.984375f;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }

        /// <summary>Adds a tween at the end; on a killed sequence the tween is left playing on its own.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (!s.active) return s;
            DOTween.Remove(t);
            float at = s.duration + t.delay;
            s.items.Add(new KeyValuePair<float, Tween>(at, t));
            s.duration = at + t.FullDuration;
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            DOTween.Remove(t);
            if (complete)
            {
                t.Goto(t.FullDuration);
                t.onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here and in the other shortcuts, unlike DOTween, which rounds the
        /// tweened values to whole numbers when snapping is true.
        /// </summary>
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Move(t, endValue, duration, false);
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Move(t, endValue, duration, true);
        }

        static Tweener Move(Transform t, float endValue, float duration, bool vertical)
        {
            var from = Vector3.zero;
            return DOTween.Make(t, duration, () => from = t.position, p =>
            {
                var pos = t.position;
                if (vertical) pos.y = Mathf.LerpUnclamped(from.y, endValue, p);
                else pos.x = Mathf.LerpUnclamped(from.x, endValue, p);
                t.position = pos;
            });
        }

        /// <summary>Moves to endValue along numJumps arcs of height jumpPower.</summary>
        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            var from = Vector3.zero;
            return DOTween.Make(t, duration, () => from = t.position, p =>
            {
                var pos = Vector3.Lerp(from, endValue, p);
                float f = p * numJumps % 1f;
                if (p < 1f) pos.y += jumpPower * 4f * f * (1f - f);
                t.position = pos;
            });
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var from = Quaternion.identity;
            if (mode == RotateMode.LocalAxisAdd)
            {
                return DOTween.Make(t, duration, () => from = t.localRotation, p => t.localRotation = from * Quaternion.Euler(endValue * p));
            }
            // FastBeyond360 and WorldAxisAdd are treated here like Fast, a plain slerp to the
            // target; DOTween turns through the full angle for FastBeyond360 and adds the rotation
            // on world axes for WorldAxisAdd.
            var to = Quaternion.Euler(endValue);
            return DOTween.Make(t, duration, () => from = t.rotation, p => t.rotation = Quaternion.Slerp(from, to, p));
        }

        /// <summary>Random offsets that fade out, ending where it started.</summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            // vibrato and randomness are ignored here, and each frame takes a fresh random offset;
            // DOTween uses vibrato to set how many shakes occur and randomness to vary their
            // direction.
            var from = Vector3.zero;
            return DOTween.Make(t, duration, () => from = t.localPosition, p =>
            {
                var offset = p >= 1f ? Vector2.zero : UnityEngine.Random.insideUnitCircle * strength * (fadeOut ? 1f - p : 1f);
                t.localPosition = from + (Vector3)offset;
            }).SetEase(Ease.Linear);
        }

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            // elasticity is ignored here; DOTween uses it to set how far the scale goes past its
            // start when it bounces back.
            var from = Vector3.zero;
            return DOTween.Make(t, duration, () => from = t.localScale, p =>
            {
                t.localScale = from + punch * (Mathf.Sin(p * Mathf.PI * vibrato / 2f) * (1f - p));
            }).SetEase(Ease.Linear);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            var from = Vector3.zero;
            return DOTween.Make(t, duration, () => from = t.localScale, p => t.localScale = Vector3.Lerp(from, endValue, p));
        }

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return DOTween.Make(t, duration, () => from = t.anchoredPosition.x,
                p => t.anchoredPosition = new Vector2(Mathf.LerpUnclamped(from, endValue, p), t.anchoredPosition.y));
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return DOTween.Make(t, duration, () => from = t.anchoredPosition.y,
                p => t.anchoredPosition = new Vector2(t.anchoredPosition.x, Mathf.LerpUnclamped(from, endValue, p)));
        }

        public static Tweener DOFillAmount(this Image image, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.Make(image, duration, () => from = image.fillAmount, p => image.fillAmount = Mathf.LerpUnclamped(from, endValue, p));
        }

        public static Tweener DOColor(this SpriteRenderer renderer, Color endValue, float duration)
        {
            var from = default(Color);
            return DOTween.Make(renderer, duration, () => from = renderer.color, p => renderer.color = Color.Lerp(from, endValue, p));
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            int n = 0;
            foreach (var t in DOTween.ByTarget(target))
            {
                t.Kill(complete);
                n++;
            }
            return n;
        }

        public static int DOPause(this Component target)
        {
            int n = 0;
            foreach (var t in DOTween.ByTarget(target)) { t.playing = false; n++; }
            return n;
        }

        public static int DOPlay(this Component target)
        {
            int n = 0;
            foreach (var t in DOTween.ByTarget(target)) { t.playing = true; n++; }
            return n;
        }
    }
}
