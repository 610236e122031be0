using UnityEngine;

namespace garlavio
{
    public static class Utility
    {
        /// <summary>
        /// The settings asset saved under the type's name in Resources, else an empty one.
        /// </summary>
        public static T CreateInstanceForSetting<T>() where T : ScriptableObject
        {
            var setting = Resources.Load<T>(typeof(T).Name);
            return setting != null ? setting : ScriptableObject.CreateInstance<T>();
        }
    }
}
