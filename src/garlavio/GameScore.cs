/*
 * Stores one score record per name in PlayerPrefs: the last submitted score, the best score and
 * whether the last submission beat the best. Each value uses the name plus a fixed suffix as its
 * key, so any two instances built with the same name read and write the same values.
 */
using UnityEngine;

namespace garlavio
{
    public class GameScore
    {
        public readonly string Name;

        private GameScore(string Name)
        {
            this.Name = Name;
        }

        public int LastScore
        {
            get { return PlayerPrefs.GetInt(Name + "_LastScore", 0); }
            private set { PlayerPrefs.SetInt(Name + "_LastScore", value); }
        }

        public bool IsNewBestScore
        {
            get { return PlayerPrefs.GetInt(Name + "_IsNewBestScore", 0) == 1; }
            private set { PlayerPrefs.SetInt(Name + "_IsNewBestScore", value ? 1 : 0); }
        }

        public int BestScore
        {
            get { return PlayerPrefs.GetInt(Name + "_BestScore", 0); }
            private set { PlayerPrefs.SetInt(Name + "_BestScore", value); }
        }

        public static GameScore Build(string name)
        {
            return new GameScore(name);
        }

        public void Submit(int score)
        {
            LastScore = score;
            // The test is strictly greater, and the best starts at 0 when nothing is stored. With
            // a best of 63, submitting 63 stores 63 as the last score but sets IsNewBestScore to
            // false.
            if (score > BestScore)
            {
                IsNewBestScore = true;
                BestScore = score;
            }
            else
            {
                IsNewBestScore = false;
            }
        }
    }
}
