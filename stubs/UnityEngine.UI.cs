// Stand-in for the engine's UI package (UnityEngine.UI) and UnityEvent: buttons that the host
// clicks, images with a fill amount, texts and sliders. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void Invoke() { foreach (var call in calls.ToArray()) call(); }

        /// <summary>A copy whose calls on objects of a cloned hierarchy go to their clones.</summary>
        internal UnityEvent CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (var call in calls)
            {
                // Calls added at run time are copied, and any aimed at a mapped object are rebound
                // to its clone; Unity does not copy AddListener calls when it clones an object.
                copy.calls.Add(call.Target is Object o && map.TryGetValue(o, out var target)
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method)
                    : call);
            }
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Image : MonoBehaviour
    {
        float fill = 1f;
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Slider : Selectable
    {
        float current;
        public float minValue;
        public float maxValue = 1f;
        public float value
        {
            get { return current; }
            set { current = Mathf.Clamp(value, minValue, maxValue); }
        }
    }
}
