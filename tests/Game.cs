using System;
using System.IO;
using System.Reflection;
using garlavio;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the game as the start does: the start's own scene builder, frames, clicks and keys.
/// </summary>
static class Game
{
    public static string PrefsFile;

    /// <summary>A first launch with fresh saved values, then the splash's two seconds.</summary>
    public static void Launch(int seed = 1, Action beforeBuild = null, Action<Transform> editCanvas = null)
    {
        PrefsFile = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".txt");
        Relaunch(seed, beforeBuild, editCanvas);
    }

    /// <summary>A new run of the game that keeps the saved values.</summary>
    public static void Relaunch(int seed = 1, Action beforeBuild = null, Action<Transform> editCanvas = null)
    {
        PlayerPrefs.FilePath = PrefsFile;
        Static(typeof(DataManager), "_Instance", null);
        Static(typeof(DispatcherEvent), "_instance", null);
        UnityEngine.Random.InitState(seed);
        if (beforeBuild != null) beforeBuild();
        SceneBuilder.Build(editCanvas);
        Wait(2f);
    }

    /// <summary>Launch, Start and Play with the given hero unlocked and selected, and these waves.</summary>
    public static void Play(int hero = 0, params Wave[] waves)
    {
        Launch(1, () =>
        {
            DataManager.Instance.SelectedCharacterIndex = hero;
            DataManager.Instance.checkUnlockHammerCharacter = true;
            DataManager.Instance.checkUnlockSwordCharacter = true;
        });
        Click("StartBtn");
        Wait(0.5f);
        if (waves.Length > 0) WaveSetting.Instance.Waves = new System.Collections.Generic.List<Wave>(waves);
        Click("PlayBtn");
        Wait(0.1f);
    }

    public static Wave Wave(float rest, params (int enemy, bool fromLeft, float delay)[] points)
    {
        var wave = new Wave { RestTime = rest };
        foreach (var p in points) wave.SpawnPoints.Add(new SpawnPoint { EnemyIndex = p.enemy, FromLeft = p.fromLeft, Speed = SpeedType.Speed1, Delay = p.delay });
        return wave;
    }

    public static void Wait(float seconds) { Program.Wait(seconds); }

    public static void Click(string name)
    {
        if (!Program.Click(name)) throw new InvalidOperationException("no active, interactable button " + name);
    }

    public static void Key(KeyCode key) { Program.Key(key); }

    /// <summary>The active object of that name, or null.</summary>
    public static GameObject Find(string name)
    {
        foreach (var go in Engine.Objects) if (go.name == name && go.activeInHierarchy) return go;
        return null;
    }

    public static T Find<T>() where T : Component
    {
        foreach (var go in Engine.Objects)
        {
            var c = go.GetComponent<T>();
            if (c != null && go.activeInHierarchy) return c;
        }
        return null;
    }

    public static int Count<T>() where T : Component
    {
        int n = 0;
        foreach (var go in Engine.Objects) if (go.activeInHierarchy && go.GetComponent<T>() != null) n++;
        return n;
    }

    public static string Text(string name) { return Find(name).GetComponent<Text>().text; }

    public static bool On(string name) { return Find(name).GetComponent<Button>().interactable; }

    /// <summary>What the game prints while the action runs.</summary>
    public static string Output(Action action)
    {
        var old = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try { action(); }
        finally { Console.SetOut(old); }
        return writer.ToString();
    }

    static void Static(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
    }
}
