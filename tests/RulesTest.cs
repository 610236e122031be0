/*
 * Exercises the rules the game code rests on: reuse of pooled instances, the defaults of screen
 * and dialog parameters, the rank bands, comparison of best scores, the first-screen lookup, the
 * hero lock, boss health, and the surrender latch. Each test starts from a fresh Engine.Reset or
 * Game.Launch/Play. Where a test counts broadcast messages, it adds a listener, drives the game,
 * and removes the listener before the test ends. Because parallelization is disabled, these
 * shared-state tests run one at a time.
 */
using System;
using garlavio;
using UnityEngine;
using Xunit;

/// <summary>The rules and error paths the jobs rest on.</summary>
public class RulesTest
{
    /// <summary>
    /// Counts spawn and despawn hook calls, so the pool test can check that each transition fires
    /// its hook exactly once.
    /// </summary>
    class Counter : MonoBehaviour, ISpawnHandler, IDespawnHandler
    {
        public int Spawns, Despawns;
        public void OnSpawn() { Spawns++; }
        public void OnDespawn() { Despawns++; }
    }

    [Fact]
    public void PoolReusesDespawnedInstancesOnceAndNeverDestroyedOnes()
    {
        Engine.Reset();
        var holder = new GameObject("Holder");
        holder.SetActive(false);
        var prefab = new GameObject("Pooled");
        prefab.transform.SetParent(holder.transform, false);
        prefab.AddComponent<Counter>();

        var first = prefab.Spawn();
        first.Despawn();
        // Despawning an instance that is already despawned must not run OnDespawn a second time,
        // so Despawns stays at 1.
        first.Despawn();
        Assert.Equal(1, first.GetComponent<Counter>().Despawns);
        Assert.False(first.activeSelf);
        Assert.Same(first, prefab.Spawn());
        // Spawns is 2: once at the first spawn and once at reuse.
        Assert.Equal(2, first.GetComponent<Counter>().Spawns);
        // The only free instance was just taken, so this call must create a new one.
        Assert.NotSame(first, prefab.Spawn());

        first.Despawn();
        // Unity's Destroy takes effect at the end of a frame, which Engine.Step supplies; the pool
        // must then skip the destroyed instance even though it was despawned.
        UnityEngine.Object.Destroy(first);
        Engine.Step(0.1f);
        var next = prefab.Spawn();
        // ReferenceEquals is used because Unity's == reports a destroyed object as null.
        Assert.False(ReferenceEquals(first, next));
        Assert.True(next.activeSelf);
    }

    [Fact]
    public void ParamsDefaults()
    {
        Game.Launch();
        var screen = ScreenParams.Build("A");
        Assert.True(screen.Overlay);
        Assert.Null(screen.LoadingScreen);
        Assert.Same(screen, screen.SetOverlay(false));
        Assert.False(screen.Overlay);
        var dialog = DialogParams.Build("B");
        Assert.Equal(SceneSetting.Instance.DefaultAlphaShadow, dialog.AlphaShadow);
        Assert.Null(dialog.Arg);
        Assert.Equal(0.7f, dialog.SetAlphaShadow(0.7f).AlphaShadow);
    }

    /// <summary>
    /// Each band is tested at its edges: a best of 10 or 11, 100 or 101, and 160 or 161 falls in
    /// the neighbouring band, and -5 lands in the same top band as 10.
    /// </summary>
    [Theory]
    [InlineData(-5, 1000, 1199)]
    [InlineData(10, 1000, 1199)]
    [InlineData(11, 900, 999)]
    [InlineData(100, 150, 199)]
    [InlineData(101, 130, 149)]
    [InlineData(160, 10, 29)]
    [InlineData(161, 0, 9)]
    public void RankBandsAtTheirEdges(int best, int low, int high)
    {
        Game.Launch(1, () => PlayerPrefs.SetInt("KvM_BestScore", best));
        Assert.InRange(int.Parse(Game.Text("Rank")), low, high);
    }

    [Fact]
    public void BestScoreIsStrictlyGreater()
    {
        Game.Launch();
        var score = GameScore.Build("Strict");
        score.Submit(0);
        Assert.False(score.IsNewBestScore);
        score.Submit(5);
        Assert.True(score.IsNewBestScore);
        score.Submit(5);
        Assert.False(score.IsNewBestScore);
        // A fresh Build with the same key reads the stored best.
        Assert.Equal(5, GameScore.Build("Strict").BestScore);
    }

    [Fact]
    public void FirstScreenOutOfRangeIsNull()
    {
        Game.Launch();
        var setting = SceneSetting.Instance;
        Assert.Equal(R.Id.HomeScreen, setting.FirstScreen);
        // Index -1 and index Count both lie outside Screens, and both give null rather than an
        // exception.
        setting.FirstScreenIndex = -1;
        Assert.Null(setting.FirstScreen);
        setting.FirstScreenIndex = setting.Screens.Count;
        Assert.Null(setting.FirstScreen);
    }

    [Fact]
    public void LockedHeroKeepsStartDisabledAndASavedLockedChoiceFallsBack()
    {
        Game.Launch();
        // Two steps forward reach a locked hero. One step back still leaves Start off, and only
        // the second step back enables it.
        Game.Click("NextBtn");
        Game.Click("NextBtn");
        Assert.False(Game.On("StartBtn"));
        Game.Click("PreviousBtn");
        Assert.False(Game.On("StartBtn"));
        Game.Click("PreviousBtn");
        Assert.True(Game.On("StartBtn"));
        // This leaves a locked hero selected. On relaunch, the saved index falls back to 0.
        Game.Click("NextBtn");

        Game.Relaunch();
        Game.Wait(0.1f);
        Assert.NotNull(Game.Find("HucUI"));
        Assert.Equal(0, DataManager.Instance.SelectedCharacterIndex);
    }

    [Fact]
    public void BossHpPathsOfHitsAndSkill()
    {
        // Hits count down to 0 (h); the skill (s) costs 2 and dies at or below 0, once the hands exist.
        foreach (var (steps, dies) in new[] { ("hhh", true), ("sh", true), ("ss", true), ("hs", true), ("hh", false) })
        {
            Game.Play(1, Game.Wave(100, (5, false, 0f)));
            Game.Wait(4.2f);
            var boss = Game.Find<BossController>();
            foreach (var step in steps)
            {
                if (step == 'h') boss.SendMessage(new HitBossMsg());
                else boss.SendMessage(new SpecialAttackMsg());
            }
            // Boss hp starts at 3. For example, "hs" gives 3-1-2=0 and the boss dies, while "hh"
            // leaves 1.
            Assert.Equal(dies, boss.leftHandObj == null);
        }
    }

    [Fact]
    public void HittingBothHandsKeepsOneAttackRound()
    {
        Game.Play(1, Game.Wave(100, (5, false, 0f)));
        Game.Wait(4.2f);
        int ready = 0;
        Action<BossReadyAttackMsg, object> count = (m, s) => ready++;
        this.AddListener(count);
        // Both hands are damaged in the same frame, yet only one BossReadyAttackMsg may follow.
        foreach (var hand in new[] { "BossLeftHand", "BossRightHand" }) Game.Find(hand).GetComponent<BossHandController>().ApplyDamage();
        Game.Wait(1.7f);
        this.RemoveListener(count);
        Assert.Equal(1, ready);
    }

    [Fact]
    public void SkillBeforeTheHandsDoesNotHurtTheBoss()
    {
        Game.Play(1, Game.Wave(100, (5, false, 0f)));
        Game.Wait(1f);
        var boss = Game.Find<BossController>();
        boss.SendMessage(new SpecialAttackMsg());
        // At one second the hands do not exist yet, so hp keeps its starting 3.
        Assert.Equal(3, boss.hp);
    }

    [Fact]
    public void SurrenderLatchSendsOnceUntilTheNextRound()
    {
        Game.Play();
        int sent = 0;
        Action<SurrenderMsg, object> count = (m, s) => sent++;
        this.AddListener(count);
        Game.Key(KeyCode.Escape);
        // The second Escape is latched and sends nothing. Replay clears the latch, so PauseBtn
        // sends again.
        Game.Key(KeyCode.Escape);
        Assert.Equal(1, sent);
        Game.Click("ReplayBtn");
        Game.Wait(0.1f);
        Game.Click("PauseBtn");
        Assert.Equal(2, sent);
        this.RemoveListener(count);
    }
}

public class SpawnerTest
{
    [Fact]
    public void WavesAdvanceWhenAllTheirEnemiesAreDoneThenLoop()
    {
        Game.Play(0, Game.Wave(0.5f, (0, false, 0f)), Game.Wave(0.5f, (4, true, 0f)));
        Game.Wait(1.6f);
        Assert.Null(Game.Find<ShadowController>());
        var tongue = Game.Find<TongueController>();
        Assert.Equal(1.5f, tongue.destination);
        Assert.True(tongue.checkSpawn);
        // Defeating the tongue completes its wave, so a shadow follows; later the spawning loops
        // back to a tongue.
        Game.Click("RightAttackBtn");
        Game.Wait(1f);
        var shadow = Game.Find<ShadowController>();
        Assert.Equal(-1.5f, shadow.destination);
        Assert.Null(Game.Find<TongueController>());
        Game.Wait(4.5f);
        Assert.Null(Game.Find<ShadowController>());
        Assert.NotNull(Game.Find<TongueController>());
    }
}
