using System;
using System.Collections.Generic;

namespace garlavio
{
    /// <summary>
    /// Messages by type: every handler of T gets (message, sender), higher priority first, equal
    /// priorities in the order they were added. Handlers of destroyed objects are skipped.
    /// </summary>
    public static class Messages
    {
        class Listener
        {
            public Delegate Handler;
            public int Priority;
        }

        static readonly Dictionary<Type, List<Listener>> Listeners = new Dictionary<Type, List<Listener>>();

        static List<Listener> Of(Type type)
        {
            List<Listener> list;
            if (!Listeners.TryGetValue(type, out list))
            {
                list = Listeners[type] = new List<Listener>();
            }

            return list;
        }

        /// <summary>
        /// Adding a handler that is already there changes nothing.
        /// </summary>
        public static void AddListener<T>(this object owner, Action<T, object> handler, int priority = 0)
        {
            var list = Of(typeof(T));
            if (list.Exists(l => l.Handler.Equals(handler)))
            {
                return;
            }

            var index = list.FindIndex(l => l.Priority < priority);
            var listener = new Listener { Handler = handler, Priority = priority };
            if (index < 0)
            {
                list.Add(listener);
            }
            else
            {
                list.Insert(index, listener);
            }
        }

        public static void RemoveListener<T>(this object owner, Action<T, object> handler)
        {
            Of(typeof(T)).RemoveAll(l => l.Handler.Equals(handler));
        }

        public static void SendMessage<T>(this object sender, T msg)
        {
            var list = Of(typeof(T));
            foreach (var listener in list.ToArray())
            {
                // A handler removed by an earlier one in this same send is not called.
                if (!list.Contains(listener))
                {
                    continue;
                }

                var target = listener.Handler.Target as UnityEngine.Object;
                if (!ReferenceEquals(target, null) && target == null)
                {
                    continue;
                }

                ((Action<T, object>)listener.Handler)(msg, sender);
            }
        }
    }
}
