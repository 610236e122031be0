/*
 * ScriptableObject with the screen and dialog lists and the startup options; Instance creates it
 * through Utility on first access and caches it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace garlavio
{
    public class SceneSetting : ScriptableObject
    {
        static SceneSetting instance;

        public static SceneSetting Instance
        {
            get { return (instance == null) ? instance = Utility.CreateInstanceForSetting<SceneSetting>() : instance; }
        }

        public List<GameScreen> Screens;
        public List<GameDialog> Dialogs;

        public int FirstScreenIndex = -1;
        [Range(0f, 1f)]
        public float DefaultAlphaShadow = 0.4f;

        public bool ScreenHunter = true;

        public string FirstScreen
        {
            // Null unless 0 <= FirstScreenIndex < Screens.Count, so the default of -1 gives null.
            // Index 2 with three screens gives the third name; the index counts empty screens that
            // SceneManager skips.
            get { return ((FirstScreenIndex >= 0) && (FirstScreenIndex < Screens.Count)) ? Screens[FirstScreenIndex].Name : null; }
        }
    }
}
