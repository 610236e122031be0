/*
 * Runs the game from text input. Main can point PlayerPrefs at a file, then builds the scene with
 * SceneBuilder.Build and loops over standard input, echoing each command before running it. Time
 * moves only when a command asks for it: wait and key call Engine.Step with the fixed frame
 * length, while click calls a button's listeners at once and show prints the live hierarchy
 * without stepping. All commands share the engine's global state, so each one sees what the
 * previous ones changed.
 */
using System;
using System.Globalization;
using System.Text;
using garlavio;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scene, then runs frames and reads one command a line from standard input
/// (click NAME, key NAME, wait SECONDS, show) until the input ends or the game quits.
/// </summary>
public static class Program
{
    /// <summary>
    /// Each frame lasts a thirtieth of a second and every step this driver makes uses that length,
    /// so one second of waiting runs 30 frames.
    /// </summary>
    public const float FrameTime = 1f / 30f;

    public static int Main(string[] args)
    {
        // The loop stops at the second-to-last argument, so a value always follows --prefs when it
        // is read; a later --prefs overrides an earlier one.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--prefs") PlayerPrefs.FilePath = args[i + 1];
        }
        Console.WriteLine("[start] saved values in " + PlayerPrefs.FilePath);
        SceneBuilder.Build();
        string line;
        // isQuitting is checked before each read, so a quit raised during a command ends the loop
        // without consuming another line.
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are dropped before the echo, so comments in a
            // command script never appear in the output.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // The line splits into the command word and at most one rest; the rest keeps its inner
            // spaces, and Trim removes any spaces left before it.
            var parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            // Command words match case-sensitively; any other word prints the usage line.
            switch (parts[0])
            {
                case "wait":
                    // The invariant culture makes the dot the decimal separator whatever the
                    // machine's locale, so 'wait 0.5' runs 15 frames.
                    Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "click":
                    if (!Click(arg)) Console.WriteLine("no active, interactable button " + arg);
                    break;
                case "key":
                    // Key names are parsed ignoring case, so 'key space' and 'key Space' give the
                    // same KeyCode.
                    Key((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                    break;
                case "show":
                    Console.Write(Show());
                    break;
                default:
                    Console.WriteLine("commands: click NAME, key NAME, wait SECONDS, show");
                    break;
            }
        }
        return 0;
    }

    /// <summary>Runs frames of real time until the seconds have passed or the game quits.</summary>
    public static void Wait(float seconds)
    {
        // Seconds are rounded to whole frames: 1 gives 30 frames, while 0.01 gives 0.3, which
        // rounds to 0 and runs none, and a negative value also runs none. The quit check before
        // each frame stops the wait early once a frame has ended the game.
        for (int frames = (int)Math.Round(seconds / FrameTime); frames > 0 && !Application.isQuitting; frames--)
        {
            Engine.Step(FrameTime);
        }
    }

    /// <summary>Presses a key for one frame.</summary>
    public static void Key(KeyCode key)
    {
        // The press is registered before the step so that the single frame which follows can read
        // it.
        Engine.PressKey(key);
        Engine.Step(FrameTime);
    }

    /// <summary>Clicks the active, interactable button with that name, as a player would.</summary>
    public static bool Click(string name)
    {
        // The first match in Engine.Objects wins, so of two buttons with the same name the
        // engine's order decides. Inactive, disabled and non-interactable buttons are passed over,
        // and false comes back when nothing qualifies.
        foreach (var go in Engine.Objects)
        {
            var button = go.GetComponent<Button>();
            if (go.name == name && go.activeInHierarchy && button != null && button.enabled && button.interactable)
            {
                // The listeners run directly with no frame step, so the next command already sees
                // their effects.
                button.onClick.Invoke();
                return true;
            }
        }
        return false;
    }

    /// <summary>What the screen shows: every active object under the screen and world containers.</summary>
    public static string Show()
    {
        var text = new StringBuilder();
        text.AppendFormat(CultureInfo.InvariantCulture, "time scale {0}, camera size {1:0.00}\n", Time.timeScale,
            Camera.current == null ? 0f : Camera.current.orthographicSize);
        foreach (var root in new[] { "ScreenContainer", "WorldContainer" })
        {
            var container = GameObject.Find(root);
            // A missing container is skipped, so with neither present show prints only the header
            // line.
            if (container != null) Describe(container.transform, 0, text);
        }
        return text.ToString();
    }

    /// <summary>
    /// Writes one line for each active object, indented two spaces per depth, then recurses into
    /// the children in order. An inactive object returns before its children, which are inactive in
    /// the hierarchy as well. For example, an interactable button at depth 2 prints as '    PlayBtn
    /// [on]'.
    /// </summary>
    static void Describe(Transform t, int depth, StringBuilder text)
    {
        var go = t.gameObject;
        if (!go.activeInHierarchy) return;
        text.Append(' ', depth * 2).Append(go.name);
        var label = go.GetComponent<Text>();
        if (label != null) text.Append(" \"").Append(label.text).Append('"');
        var button = go.GetComponent<Button>();
        if (button != null) text.Append(button.interactable ? " [on]" : " [off]");
        var slider = go.GetComponent<Slider>();
        if (slider != null) text.AppendFormat(CultureInfo.InvariantCulture, " {0}/{1}", slider.value, slider.maxValue);
        var image = go.GetComponent<Image>();
        // Fill is printed only below 1, so full images add nothing and an image at 0 shows 'fill
        // 0.00'.
        if (image != null && image.fillAmount < 1f) text.AppendFormat(CultureInfo.InvariantCulture, " fill {0:0.00}", image.fillAmount);
        var skeleton = go.GetComponent<SkeletonAnimation>();
        var sprite = go.GetComponent<SpriteRenderer>();
        // Sprite names are printed only for objects without a skeleton; skeleton objects print
        // their animation and skin instead.
        if (sprite != null && sprite.sprite != null && skeleton == null) text.Append(" sprite ").Append(sprite.sprite.name);
        if (skeleton != null) text.Append(" anim ").Append(skeleton.AnimationName).Append(" skin ").Append(skeleton.skeleton.Skin.Name);
        var hero = go.GetComponent<PlayerController>();
        if (hero != null) text.Append(" hp ").Append(hero.HP);
        var enemy = go.GetComponent<EnemyController>();
        if (enemy != null) text.Append(" hp ").Append(enemy.hp).Append(enemy.isDead ? " dead" : "");
        // Position is printed only for heroes, enemies and boss hands.
        if (hero != null || enemy != null || go.GetComponent<BossHandController>() != null) text.Append(" at ").Append(t.position);
        text.Append('\n');
        for (int i = 0; i < t.childCount; i++) Describe(t.GetChild(i), depth + 1, text);
    }
}
