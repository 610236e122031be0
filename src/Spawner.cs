/*
 * Listens for four messages from Start until OnDestroy: a start message force-kills any live
 * enemies and restarts the wave coroutine, game over only stops that coroutine, and going home
 * stops it and force-kills what is left. RunWaves spawns each spawn point after its delay, then
 * waits frame by frame until waveLeft is empty, which the kill messages bring about, and rests
 * before the next wave. spawned holds every enemy since the last clear, while waveLeft holds only
 * those the current wave still waits on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using garlavio;

/// <summary>
/// Runs WaveSetting's waves with EnemySetting's prefabs; a wave ends when every enemy it spawned
/// has reported KilledEnemyMsg, and after the last wave they start again.
/// </summary>
public class Spawner : MonoBehaviour
{
    public float SpawnDistance = 6f;

    /// <summary>
    /// Only ClearEnemies empties this set, so enemies from earlier waves stay in it and can still
    /// be force-killed.
    /// </summary>
    readonly HashSet<EnemyController> spawned = new HashSet<EnemyController>();
    readonly HashSet<EnemyController> waveLeft = new HashSet<EnemyController>();

    void Start()
    {
        this.AddListener<StartSpawningMsg>(HandleStartSpawningMsg);
        this.AddListener<KilledEnemyMsg>(HandleKilledEnemyMsg);
        this.AddListener<GameOverMsg>(HandleGameOverMsg);
        this.AddListener<BackToHomeMsg>(HandleBackToHomeMsg);
    }

    void OnDestroy()
    {
        this.RemoveListener<StartSpawningMsg>(HandleStartSpawningMsg);
        this.RemoveListener<KilledEnemyMsg>(HandleKilledEnemyMsg);
        this.RemoveListener<GameOverMsg>(HandleGameOverMsg);
        this.RemoveListener<BackToHomeMsg>(HandleBackToHomeMsg);
    }

    void HandleStartSpawningMsg(StartSpawningMsg msg, object sender)
    {
        // Stopping first means a repeated start never runs two RunWaves loops over the same sets
        // at once.
        StopAllCoroutines();
        ClearEnemies();
        StartCoroutine(RunWaves());
    }

    void HandleKilledEnemyMsg(KilledEnemyMsg msg, object sender)
    {
        // A kill of an enemy that is not in waveLeft, such as one from an earlier wave or one
        // already reported, leaves the set unchanged.
        waveLeft.Remove(msg.Enemy);
    }

    void HandleGameOverMsg(GameOverMsg msg, object sender)
    {
        StopAllCoroutines();
    }

    void HandleBackToHomeMsg(BackToHomeMsg msg, object sender)
    {
        StopAllCoroutines();
        ClearEnemies();
    }

    void ClearEnemies()
    {
        foreach (var enemy in spawned)
        {
            if (enemy != null && enemy.gameObject.activeSelf)
            {
                enemy.ForceKill();
            }
        }

        spawned.Clear();
        waveLeft.Clear();
    }

    IEnumerator RunWaves()
    {
        while (true)
        {
            foreach (var wave in WaveSetting.Instance.Waves)
            {
                foreach (var point in wave.SpawnPoints)
                {
                    yield return new WaitForSeconds(point.Delay);
                    Spawn(point);
                }

                // When the wave has no spawn points, waveLeft is already empty and this wait is
                // skipped.
                while (waveLeft.Count > 0)
                {
                    yield return null;
                }

                yield return new WaitForSeconds(wave.RestTime);
            }

            // Yielding once per pass stops an empty Waves list from looping forever within a
            // single frame.
            yield return null;
        }
    }

    void Spawn(SpawnPoint point)
    {
        var enemy = EnemySetting.Instance.EnemyPrefabs[point.EnemyIndex].Spawn(transform).GetComponent<EnemyController>();
        // With the default SpawnDistance of 6, FromLeft places the enemy at x = -6 and negates its
        // default destination; otherwise it starts at x = 6.
        var side = point.FromLeft ? -1 : 1;
        enemy.transform.localPosition = new Vector3(side * SpawnDistance, 0, 0);
        enemy.destination = side * enemy.destinationDefault;
        enemy.SetMoveSpeed(point.Speed);
        enemy.checkSpawn = true;
        spawned.Add(enemy);
        waveLeft.Add(enemy);
        enemy.OnInitialized();
    }
}
