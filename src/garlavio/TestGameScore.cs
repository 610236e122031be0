/*
 * Exercises GameScore on start by submitting five scores under one name and logging each result.
 */
using UnityEngine;

namespace garlavio
{
    public class TestGameScore : MonoBehaviour
    {
        void Start()
        {
            GameScore score = GameScore.Build("Archer");
            // With nothing stored yet, the logs read: 14 best 14 True; 5 best 14 False; 63 best 63
            // True; 58 best 63 False; 0 best 63 False.
            score.Submit(14);
            CLog.Log("Score " + score.LastScore + "\tBest " + score.BestScore + "\t" + score.IsNewBestScore);
            score.Submit(5);
            CLog.Log("Score " + score.LastScore + "\tBest " + score.BestScore + "\t" + score.IsNewBestScore);
            score.Submit(63);
            CLog.Log("Score " + score.LastScore + "\tBest " + score.BestScore + "\t" + score.IsNewBestScore);
            score.Submit(58);
            CLog.Log("Score " + score.LastScore + "\tBest " + score.BestScore + "\t" + score.IsNewBestScore);
            score.Submit(0);
            CLog.Log("Score " + score.LastScore + "\tBest " + score.BestScore + "\t" + score.IsNewBestScore);
        }

        void Update()
        {

        }
    }
}
