/*
 * Checks the screen and dialog framework and the pooled world effects on a fully built game. Each
 * test boots it with Game.Launch or Game.Play, which give a fresh prefs file and seed 1, then
 * advances simulated time with Game.Wait and checks which objects are active by name, what buttons
 * do and what the game prints. The third argument of Launch goes to SceneBuilder.Build with the
 * canvas transform, so a test can add screens or place objects there for the framework to pick up.
 */
using System;
using garlavio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FrameworkTest
{
    /// <summary>
    /// Both hooks return 0.5, and the first test's waits fall around those half seconds: the
    /// loading screen covers home at 0.1 s, the target is beneath it by 0.7 s, and the loading
    /// screen is gone by 1.3 s.
    /// </summary>
    class SlowScreen : ScreenController
    {
        public override float OnStartScreen(GameScreen lastScreen) { return 0.5f; }
        public override float OnEndScreen(GameScreen currentScreen) { return 0.5f; }
    }

    [Fact]
    public void StartScreenWithLoadingScreenShowsTargetBeneathItThenDismissesIt()
    {
        Game.Launch(1, null, canvas =>
        {
            // The holder stays inactive, so the LoadingUI template is never activeInHierarchy, and
            // Game.Find sees only a shown copy.
            var holder = new GameObject("TestAssets");
            holder.SetActive(false);
            var loading = new GameObject("LoadingUI");
            loading.AddComponent<RectTransform>();
            loading.transform.SetParent(holder.transform, false);
            loading.AddComponent<SlowScreen>();
            SceneSetting.Instance.Screens.Add(new GameScreen { Name = "Loading", UIPrefab = loading });
        });

        SceneManager.Instance.StartScreen(ScreenParams.Build(R.Id.GameScreen).SetLoading("Loading"));
        Game.Wait(0.1f);
        Assert.NotNull(Game.Find("LoadingUI"));
        Assert.NotNull(Game.Find("HomeUI"));
        Game.Wait(0.6f);
        Assert.Null(Game.Find("HomeUI"));
        Assert.NotNull(Game.Find("GameUI"));
        Assert.NotNull(Game.Find("LoadingUI"));
        Game.Wait(0.6f);
        Assert.Null(Game.Find("LoadingUI"));
        Assert.NotNull(Game.Find("GameUI"));
    }

    [Fact]
    public void DismissDialogRunsTheCallbackAfterTheOutro()
    {
        Game.Launch();
        var called = false;
        SceneManager.Instance.DismissDialog(R.Id.HomeDialog, 7, () => called = true);
        Assert.False(called);
        Game.Wait(0.1f);
        Assert.True(called);
        Assert.Null(Game.Find("HomeDialogUI"));
        Assert.NotNull(Game.Find("HomeUI"));
    }

    [Fact]
    public void ScreenHunterReusesTheObjectLeftUnderTheCanvas()
    {
        GameObject hunted = null, huntedWorld = null;
        Game.Launch(1, null, canvas =>
        {
            huntedWorld = new GameObject(R.Id.GameScreen + "World");
            huntedWorld.AddComponent<ScreenController>();
            // The world object goes under the container named by SceneManager.TestWorldContainer;
            // the last assert expects it to be reused, with no GameWorld spawned.
            foreach (var go in Engine.Objects) if (go.name == SceneManager.TestWorldContainer) huntedWorld.transform.SetParent(go.transform, false);
            hunted = new GameObject(R.Id.SettingDialog);
            hunted.AddComponent<RectTransform>();
            hunted.transform.SetParent(canvas, false);
            var dialog = hunted.AddComponent<SettingDialog>();
            // SoundText is the Text on the hunted object itself, which is where the later assert
            // reads "Sound: On".
            dialog.SoundText = hunted.AddComponent<Text>();
            dialog.MusicText = new GameObject("MusicState").AddComponent<Text>();
        });
        Assert.False(hunted.activeSelf);

        Game.Click("SettingBtn");
        Game.Wait(0.1f);
        Assert.True(hunted.activeInHierarchy);
        Assert.Null(Game.Find("SettingDialogUI"));
        Assert.Equal("Sound: On", hunted.GetComponent<Text>().text);

        SceneManager.Instance.StartScreen(ScreenParams.Build(R.Id.GameScreen));
        Game.Wait(0.1f);
        Assert.True(huntedWorld.activeInHierarchy);
        Assert.Null(Game.Find("GameWorld"));
    }

    [Fact]
    public void UndefinedScreenOrDialogNameIsReported()
    {
        Game.Launch();
        var output = Game.Output(() =>
        {
            // Each call logs its error and then throws; the log is checked once Output has
            // restored the console.
            Assert.Throws<NullReferenceException>(() => SceneManager.Instance.ShowDialog(DialogParams.Build("Nope")));
            Assert.Throws<NullReferenceException>(() => SceneManager.Instance.StartScreen(ScreenParams.Build("Nowhere")));
        });
        Assert.Contains("[error] SceneManager: Nope dialog hasn't been defined", output);
        Assert.Contains("[error] SceneManager: Nowhere screen hasn't been defined", output);
    }

    [Fact]
    public void TestGameScoreLogsStrictBests()
    {
        Game.Launch();
        var output = Game.Output(() =>
        {
            new GameObject("Score").AddComponent<TestGameScore>();
            Game.Wait(Program.FrameTime);
        });
        // Output is trimmed and split into lines, so exactly these five lines must be printed in
        // one frame, in this order; the flag is True only for 14 and 63, the scores that set a new
        // best.
        Assert.Equal(new[]
        {
            "[log] Score 14\tBest 14\tTrue", "[log] Score 5\tBest 14\tFalse", "[log] Score 63\tBest 63\tTrue",
            "[log] Score 58\tBest 63\tFalse", "[log] Score 0\tBest 63\tFalse",
        }, output.Trim().Split(Environment.NewLine));
    }
}

public class EffectsTest
{
    [Fact]
    public void WorldPropsScrollAndLookAtTheirTargets()
    {
        Game.Play();
        Game.Wait(0.5f);
        var weather = Game.Find("Rain") ?? Game.Find("Snow");
        // The third argument of xUnit's float Equal is a count of decimal places, so both values
        // are rounded to one decimal before they are compared.
        Assert.Equal(-0.6f, weather.GetComponent<Renderer>().materials[0].GetTextureOffset("_MainTex").y, 1);
        var moon = Game.Find("Moon").transform.eulerAngles;
        Assert.Equal(53.13f, moon.x, 1);
        Assert.Equal(270f, moon.y, 1);
        Assert.Equal(165.96f, Game.Find("Signpost").transform.eulerAngles.y, 1);
    }

    [Fact]
    public void PooledEffectsDoTheirWorkAndReturnThemselves()
    {
        // Index 3 is the enemy that RoundTest names Mommy; the storm's z angle must change within
        // 0.1 s, and a second later the storm and the pooled head are inactive, with the head back
        // at its reset pose.
        Game.Play(2, Game.Wave(100, (3, true, 0f)));
        Game.Wait(0.5f);
        Game.Click("SpecialAttackBtn");
        Game.Wait(0.7f);
        var storm = Game.Find("Storm");
        var angle = storm.transform.eulerAngles.z;
        Game.Wait(0.1f);
        Assert.NotEqual(angle, storm.transform.eulerAngles.z);
        var head = Game.Find("MommyHead").transform;
        Game.Wait(1f);
        Assert.False(storm.activeSelf);
        Assert.False(head.gameObject.activeSelf);
        Assert.Equal(new Vector3(0f, 0.438f, 0f), head.position);
        Assert.Equal(0f, head.eulerAngles.magnitude, 3);

        // Hero 1 this time, with enemy 0: eight SelfDestruct objects are active 0.6 s after the
        // special, and none are left 0.5 s later.
        Game.Play(1, Game.Wave(100, (0, true, 0f)));
        Game.Click("SpecialAttackBtn");
        Game.Wait(0.6f);
        Assert.Equal(8, Game.Count<SelfDestruct>());
        Game.Wait(0.5f);
        Assert.Equal(0, Game.Count<SelfDestruct>());
    }
}
