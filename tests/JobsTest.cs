/*
 * Plays whole jobs of the game from the built scene: home and hero choice, settings, rounds
 * against each kind of enemy, and what follows a round. Each test starts from Game.Launch or
 * Game.Play with a fresh prefs file and seed 1, drives only buttons, keys and simulated time, and
 * reads active objects, button states, texts and printed output. Game.Relaunch keeps the prefs
 * file but clears the DataManager and DispatcherEvent singletons, so anything asserted after it
 * must have been saved. The wait lengths follow the game's timing, so that attacks are clicked
 * when an enemy should be in reach.
 */
using System;
using garlavio;
using UnityEngine;
using Xunit;

/// <summary>One short test a job of the game, driven from the start as a player would.</summary>
public class JobsTest
{
    [Fact]
    public void LaunchShowsHomeDialogWithRankFromBestScore()
    {
        // A best of 95 on the KvM board is submitted before the scene is built, so the first home
        // dialog reads it; the rank is only checked to fall within 150 to 199.
        Game.Launch(1, () => GameScore.Build("KvM").Submit(95));

        Assert.Null(Game.Find("Splash"));
        Assert.NotNull(Game.Find("HomeDialogUI"));
        Assert.InRange(int.Parse(Game.Text("Rank")), 150, 199);
    }

    [Fact]
    public void ChooseAndUnlockHeroIsKept()
    {
        Game.Launch();
        // The next hero starts locked: Start stays disabled until Unlock is clicked, and Unlock
        // then disables itself.
        Game.Click("NextBtn");
        Assert.False(Game.On("StartBtn"));
        Game.Click("UnlockBtn");
        Assert.True(Game.On("StartBtn"));
        Assert.False(Game.On("UnlockBtn"));

        // Relaunch keeps only the prefs file, so PoppyUI and an enabled Start prove that the
        // choice and the unlock were saved.
        Game.Relaunch();
        Game.Wait(0.1f);
        Assert.NotNull(Game.Find("PoppyUI"));
        Assert.True(Game.On("StartBtn"));
    }

    [Fact]
    public void RateOpensStorePage()
    {
        Game.Launch();
        var output = Game.Output(() => Game.Click("RateBtn"));
        Assert.Contains("open market://details?id=" + Application.identifier, output);
    }

    [Fact]
    public void SettingsSwitchSoundAndMusicAndAreKept()
    {
        Game.Launch();
        Game.Click("SettingBtn");
        Game.Wait(0.1f);
        Game.Click("SoundBtn");
        Game.Click("MusicBtn");
        Assert.Equal("Sound: Off", Game.Text("SoundState"));
        Assert.Equal("Music: Off", Game.Text("MusicState"));
        Game.Click("CloseBtn");
        Game.Wait(0.1f);
        Assert.NotNull(Game.Find("HomeDialogUI"));

        // After Relaunch the settings can only come from the prefs file; both sources muted and a
        // click sound that prints nothing show the Off states were kept.
        Game.Relaunch();
        Assert.True(SoundController.Instance.effectSource.mute);
        Assert.True(SoundController.Instance.musicSource.mute);
        Assert.Equal("", Game.Output(() => SoundController.Instance.ClickBtn()));
    }
}

public class RoundTest
{
    /// <summary>
    /// EnemyIndex values passed to Game.Wave, one for each kind of enemy fought below.
    /// </summary>
    const int Tongue = 0, Revival = 1, Flying = 2, Mommy = 3, Shadow = 4, Boss = 5;

    /// <summary>
    /// The HUD health bar, the first active Slider, which reads 4 at the start of a round.
    /// </summary>
    static float Health { get { return Game.Find<UnityEngine.UI.Slider>().value; } }

    [Fact]
    public void PlayPlacesHeroResetsHudAndStartsWaves()
    {
        Game.Play();

        var manager = Game.Find<GameManager>();
        Assert.Contains(manager.Map.GetComponent<SpriteRenderer>().sprite.name, new[] { "ForestMap", "SnowMap" });
        Assert.NotNull(Game.Find("Rain") ?? Game.Find("Snow"));
        Assert.Same(manager.CharacterTransform, Game.Find("Huc").transform.parent);
        Assert.Equal("000", Game.Text("Score"));
        Assert.Equal(4f, Health);
        Assert.Null(Game.Find("PlayBtn"));
        Game.Wait(1.2f);
        Assert.NotNull(Game.Find<TongueController>());
    }

    [Fact]
    public void AttackHitsInRangeAndScoresAndAMissLocksButtons()
    {
        // After 1.6 s a lone tongue coming from the right is in reach, so one right attack kills
        // it and scores 1.
        Game.Play(0, Game.Wave(100, (Tongue, false, 0f)));
        Game.Wait(1.6f);
        Game.Click("RightAttackBtn");
        Game.Wait(0.3f);
        Assert.Equal("001", Game.Text("Score"));
        Assert.Null(Game.Find<TongueController>());

        // A left attack with no enemy there misses: 0.35 s later both attack buttons are locked,
        // and 0.85 s after the click the right one works again.
        Game.Wait(0.5f);
        Game.Click("LeftAttackBtn");
        Game.Wait(0.35f);
        Assert.False(Game.On("LeftAttackBtn"));
        Assert.False(Game.On("RightAttackBtn"));
        Game.Wait(0.5f);
        Assert.True(Game.On("RightAttackBtn"));
    }

    [Fact]
    public void EachHeroStrikesRightFromWhereItStands()
    {
        // Each hero is moved to x = -3, too far from the tongue on the right, so the same attack
        // that scores from the start position must miss.
        for (int hero = 0; hero < 3; hero++)
        {
            Game.Play(hero, Game.Wave(100, (Tongue, false, 0f)));
            Game.Find<GameManager>().CharacterTransform.position = new Vector3(-3f, 0f, 0f);
            Game.Wait(1.6f);
            Game.Click("RightAttackBtn");
            Game.Wait(0.3f);
            Assert.Equal("000", Game.Text("Score"));
            Assert.NotNull(Game.Find<TongueController>());
        }
    }

    [Fact]
    public void SpecialAttackOfEachHeroKillsSpawnedEnemiesButShadowAndRefills()
    {
        for (int hero = 0; hero < 3; hero++)
        {
            // The special kills the two tongues (score 002) but leaves the Speed2 Shadow alive
            // with animation timeScale 2; the zoom to size 3 ends within 2 s, and the ready effect
            // comes back only after the full cool-down.
            var wave = Game.Wave(100, (Tongue, false, 0f), (Tongue, true, 0f), (Shadow, false, 0f));
            wave.SpawnPoints[2].Speed = SpeedType.Speed2;
            Game.Play(hero, wave);
            Game.Wait(0.5f);
            Game.Click("SpecialAttackBtn");
            Game.Wait(0.3f);
            Assert.Equal(3f, Camera.current.orthographicSize, 2);
            Assert.Null(Game.Find("SpecialReadyEff"));
            Game.Wait(2f);
            Assert.Equal("002", Game.Text("Score"));
            Assert.Null(Game.Find<TongueController>());
            Assert.Equal(2f, Game.Find<ShadowController>().skeletonAnimation.timeScale);
            Assert.NotEqual(3f, Camera.current.orthographicSize, 2);
            Game.Wait(AppSetting.Instance.CoolDown);
            Assert.NotNull(Game.Find("SpecialReadyEff"));
        }
    }

    [Fact]
    public void RevivalGoesDownOnceThenComesBackAndDiesOnTheSecondHit()
    {
        // A Revival goes down on the first hit (hp 1, die animation), ignores a hit while down,
        // rises about 1.2 s later, and only then dies to a third hit for one point.
        Game.Play(0, Game.Wave(100, (Revival, false, 0f)));
        var revival = Game.Find<RevivalController>();
        Game.Wait(1.4f);
        Game.Click("RightAttackBtn");
        Game.Wait(0.3f);
        Assert.Equal(1, revival.hp);
        Assert.Equal("die", revival.skeletonAnimation.AnimationName);
        Game.Wait(0.3f);
        Game.Click("RightAttackBtn");
        Game.Wait(0.3f);
        Assert.Equal(1, revival.hp);
        Game.Wait(1.2f);
        Assert.False(revival.isDead);
        Game.Click("RightAttackBtn");
        Game.Wait(0.3f);
        Assert.True(revival.isDead);
        Assert.Equal("001", Game.Text("Score"));
    }

    [Fact]
    public void RevivalBackFromTheDeadHitsOncePerAttack()
    {
        Game.Play(0, Game.Wave(100, (Revival, false, 0f)));
        Game.Wait(2f);
        Game.Click("RightAttackBtn");
        var frames = new System.Collections.Generic.List<int>();
        // Records the frame of each HitPlayerMsg for 3 s; if the list and its set have the same
        // count, no two hits landed in one frame.
        Action<HitPlayerMsg, object> hit = (m, s) => frames.Add(Engine.Frame);
        this.AddListener(hit);
        Game.Wait(3f);
        this.RemoveListener(hit);
        Assert.NotEmpty(frames);
        Assert.Equal(frames.Count, new System.Collections.Generic.HashSet<int>(frames).Count);
    }

    [Fact]
    public void FlyingLandsHitsOnceAndLeaves()
    {
        Game.Play(0, Game.Wave(100, (Flying, true, 0f)));
        Game.Wait(3f);
        // The flyer lands, costs one point of health (4 to 3) and leaves without being killed, so
        // the score stays zero.
        Assert.Null(Game.Find<FlyingController>());
        Assert.Equal(3f, Health);
        Assert.Equal("000", Game.Text("Score"));
    }

    [Fact]
    public void ShadowPassesUnharmedAndHarmless()
    {
        Game.Play(0, Game.Wave(100, (Shadow, false, 0f)));
        Game.Wait(3.5f);
        // At 3.5 s the Shadow is in reach, yet the attack leaves it alive, it leaves within a
        // second, and health and score are untouched.
        Game.Click("RightAttackBtn");
        Game.Wait(0.3f);
        Assert.NotNull(Game.Find<ShadowController>());
        Game.Wait(1f);
        Assert.Null(Game.Find<ShadowController>());
        Assert.Equal(4f, Health);
        Assert.Equal("000", Game.Text("Score"));
    }

    [Fact]
    public void MommyMayFallStandUpAndAttackWithHerSecondMoves()
    {
        Game.Play(0, Game.Wave(100, (Mommy, true, 0f)));
        var mommy = Game.Find<MommyController>();
        var seen = new System.Collections.Generic.List<string>();
        // Samples the animation once per frame for 120 frames and keeps only changes, so the list
        // is the order of distinct animations.
        for (int i = 0; i < 120; i++)
        {
            Game.Wait(Program.FrameTime);
            var anim = mommy.skeletonAnimation.AnimationName;
            if (seen.Count == 0 || seen[seen.Count - 1] != anim) seen.Add(anim);
        }
        Assert.Equal(new[] { "move", "fall", "stand_up", "move2", "attack2" }, seen);
        Assert.True(Health < 4f);
    }

    [Fact]
    public void BossRisesAttacksWithHandsAndDiesToTheSkill()
    {
        Game.Play(1, Game.Wave(100, (Boss, false, 0f)));
        var boss = Game.Find<BossController>();
        // With hero 1, the boss starts below y = -6 and by 4.2 s has risen to about -0.5 and is
        // idle with two hands out; by 2.5 s later the hands have cost one point of health.
        Assert.True(boss.transform.position.y < -6f);
        Game.Wait(4.2f);
        Assert.Equal(-0.5f, boss.transform.position.y, 1);
        Assert.Equal("idle", boss.skeletonAnimation.AnimationName);
        Assert.Equal(2, Game.Count<BossHandController>());
        Game.Wait(2.5f);
        Assert.Equal(3f, Health);

        // Lowering hp to 2 lets the special finish the boss: the hands are gone with an explosion
        // at 0.6 s, and the boss is gone 3.2 s later.
        boss.hp = 2;
        Game.Click("SpecialAttackBtn");
        Game.Wait(0.6f);
        Assert.Equal(0, Game.Count<BossHandController>());
        Assert.NotNull(Game.Find("HandExplosion"));
        Game.Wait(3.2f);
        Assert.Null(Game.Find<BossController>());
    }

    [Fact]
    public void HitsCostHpAndArmourUntilTheHeroFallsAndScoreIsKept()
    {
        // A second tongue from the left arrives 0.5 s later; the first is killed for one point,
        // and the hero is then left to be hit until game over, for at most 400 frames.
        Game.Play(1, Game.Wave(100, (Tongue, false, 0f), (Tongue, true, 0.5f)));
        var poppy = Game.Find<PoppyController>();
        Game.Wait(1.6f);
        Game.Click("RightAttackBtn");
        var skins = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 400 && Game.Find("GameOverDialogUI") == null; i++)
        {
            Game.Wait(Program.FrameTime);
            // Keeps each change of skin as hits land: default first, then three more in the
            // expected order as hp and armour drop.
            if (poppy != null && (skins.Count == 0 || skins[skins.Count - 1] != poppy.playerSkeleton.Skin.Name)) skins.Add(poppy.playerSkeleton.Skin.Name);
            if (AppSetting.Instance.checkImmortal && poppy != null) Assert.True(poppy.HP < 4);
        }
        Assert.Equal(new[] { "default", "skin4", "skin2", "skin3" }, skins);
        Assert.Equal(0f, Health);
        Assert.Equal("001", Game.Text("LastScore"));
        Assert.Equal("001", Game.Text("BestScore"));
        Assert.NotNull(Game.Find("NewBest"));
        // Game over stops time, and the new best of 1 must still be read back after Relaunch.
        Assert.Equal(0f, Time.timeScale);

        Game.Relaunch();
        Assert.Equal(1, garlavio.GameScore.Build("KvM").BestScore);
    }
}

public class AfterTheRoundTest
{
    /// <summary>
    /// Waits up to 600 steps of 0.1 s (60 simulated seconds) for the enemy to end the round.
    /// </summary>
    static void LoseRound()
    {
        for (int i = 0; i < 600 && Game.Find("GameOverDialogUI") == null; i++) Game.Wait(0.1f);
        Assert.NotNull(Game.Find("GameOverDialogUI"));
    }

    [Fact]
    public void ReplayAndHomeFromGameOver()
    {
        Game.Play(0, Game.Wave(100, (0, false, 0f)));
        LoseRound();
        // Replay restores time, full health on both the character and the bar, and a zero score.
        Game.Click("ReplayBtn");
        Game.Wait(0.1f);
        Assert.Null(Game.Find("GameOverDialogUI"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(4, Game.Find<HucCharacter>().HP);
        Assert.Equal(4f, Game.Find<UnityEngine.UI.Slider>().value);
        Assert.Equal("000", Game.Text("Score"));

        LoseRound();
        Game.Click("HomeBtn");
        Game.Wait(0.1f);
        Assert.NotNull(Game.Find("HomeDialogUI"));
        Assert.Null(Game.Find("GameUI"));
        Assert.Null(Game.Find<EnemyController>());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SurrenderThenReplayOrHome()
    {
        Game.Play(0, Game.Wave(100, (0, false, 0f)));
        // Escape during a round opens the surrender dialog, stops time and hides the weather;
        // Replay then puts a new hero in place of the old one.
        Game.Key(KeyCode.Escape);
        Game.Wait(0.1f);
        Assert.NotNull(Game.Find("SurrenderDialogUI"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Null(Game.Find("Rain") ?? Game.Find("Snow"));
        var hero = Game.Find<HucCharacter>();
        Game.Click("ReplayBtn");
        Game.Wait(0.1f);
        Assert.True(hero == null);
        Assert.NotNull(Game.Find<HucCharacter>());
        Assert.Null(Game.Find("SurrenderDialogUI"));
        Assert.Equal(1f, Time.timeScale);

        Game.Click("PauseBtn");
        Game.Wait(0.1f);
        Game.Click("HomeBtn");
        Game.Wait(0.1f);
        Assert.Null(Game.Find<HucCharacter>());
        Assert.NotNull(Game.Find("HomeDialogUI"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SwitchHeroTakesTheNextAndWraps()
    {
        // Hero 1 switches to Garen, then wraps to Huc, and the wrapped index 0 is what DataManager
        // holds.
        Game.Play(1);
        var character = Game.Find<GameManager>().CharacterTransform;
        Game.Click("SwitchBtn");
        Game.Wait(0.1f);
        Assert.Null(Game.Find("Poppy"));
        Assert.Same(character, Game.Find("Garen").transform.parent);
        Game.Click("SwitchBtn");
        Game.Wait(0.1f);
        Assert.Same(character, Game.Find("Huc").transform.parent);
        Assert.Equal(0, DataManager.Instance.SelectedCharacterIndex);
    }

    [Fact]
    public void CameraShakesOnAHitAndZoomsForTheSkill()
    {
        Game.Play(0, Game.Wave(100, (2, true, 0f)));
        var camera = Camera.current.transform;
        var home = camera.position;
        var size = Camera.current.orthographicSize;
        // 7 / 2 / (720 / 1280) = 3.5 / 0.5625 ≈ 6.222, the expected default orthographic size.
        Assert.Equal(7f / 2f / (720f / 1280f), size, 3);
        var moved = false;
        // Over 90 frames the flyer's hit must move the camera at least once, and the shake must
        // end exactly at the home position.
        for (int i = 0; i < 90; i++)
        {
            Game.Wait(Program.FrameTime);
            moved |= (camera.position - home).magnitude > 0f;
        }
        Assert.True(moved);
        Assert.Equal(home, camera.position);

        Game.Click("SpecialAttackBtn");
        Game.Wait(0.3f);
        Assert.Equal(3f, Camera.current.orthographicSize, 2);
        Game.Wait(2f);
        Assert.Equal(size, Camera.current.orthographicSize, 2);
    }

    [Fact]
    public void EscapeOnHomeQuits()
    {
        Game.Launch();
        Game.Key(KeyCode.Escape);
        // Escape on the home screen quits at once, with no wait.
        Assert.True(Application.isQuitting);
    }
}
