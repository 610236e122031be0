using UnityEngine;

namespace garlavio
{
    /// <summary>
    /// Console logging; warnings and errors name the sender's type.
    /// </summary>
    public static class CLog
    {
        public static void Log(string message)
        {
            Debug.Log(message);
        }

        public static void Warn(object sender, string message)
        {
            Debug.LogWarning(sender.GetType().Name + ": " + message);
        }

        public static void Err(object sender, string message)
        {
            Debug.LogError(sender.GetType().Name + ": " + message);
        }
    }
}
