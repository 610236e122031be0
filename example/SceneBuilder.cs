/*
 * Builds a playable scene in memory from code. Build makes an inactive Assets holder, registers
 * every settings asset with Resources, then creates the camera, the world container and the canvas
 * as inactive roots and turns them on last. The screen, dialog, hero and enemy builders put their
 * objects under the holder through Prefab and hand them to the settings, so game code reaches them
 * only through those settings. Each builder fills the public fields the game scripts read and
 * binds button listeners to methods of the component on the same prefab. Private fields are
 * written by name through Set.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;
using garlavio;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the start: builds the scene and the assets the way the editor would have
/// saved them (only the objects and fields the scripts read, blank sprites, skeleton placeholders)
/// and registers the settings for Resources.Load. Prefabs sit under an inactive holder and never run.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Build sets this before RegisterSettings, and every Prefab call parents to it; each Build
    /// replaces it with a new holder.
    /// </summary>
    static Transform assets;

    /// <summary>
    /// Resets the engine stand-in, builds everything and activates the scene; editCanvas may place
    /// objects under the canvas first, as one does in the editor to test a screen or dialog.
    /// </summary>
    public static void Build(Action<Transform> editCanvas = null)
    {
        Engine.Reset();
        var holder = new GameObject("Assets");
        // The holder is deactivated before anything is parented to it, so every prefab is inactive
        // in the hierarchy from the start and none of its components wakes.
        holder.SetActive(false);
        assets = holder.transform;

        // Settings are registered before any scene root exists, so scripts on the roots can load
        // them as soon as they activate.
        RegisterSettings();

        // The camera sits at z = -10, in front of the z = 0 plane.
        var camera = Root("Main Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollow>();
        camera.AddComponent<CameraZoom>();

        var worlds = Root(SceneManager.TestWorldContainer);

        var canvas = Root("Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<SceneManager>();
        var splash = UI("Splash", canvas.transform);
        splash.AddComponent<Image>();
        // dataGameObjects is private on SimpleSplash, so Set writes it by name; the name must
        // match exactly or Set throws.
        Set(splash.AddComponent<SimpleSplash>(), "dataGameObjects", new[] { SoundPrefab() });

        // editCanvas runs while all three roots are still inactive, so whatever it adds wakes
        // together with the canvas.
        if (editCanvas != null) editCanvas(canvas.transform);
        // Roots are activated in the order camera, world container, canvas; the canvas carries
        // SceneManager and the splash, so they start after the other two are active.
        camera.SetActive(true);
        worlds.SetActive(true);
        canvas.SetActive(true);
    }

    static void RegisterSettings()
    {
        var scene = ScriptableObject.CreateInstance<SceneSetting>();
        scene.FirstScreenIndex = 0;
        // FirstScreenIndex 0 selects the first entry, the home screen. Only the game screen has a
        // world prefab as well as a UI prefab.
        scene.Screens = new List<GameScreen>
        {
            new GameScreen { Name = R.Id.HomeScreen, UIPrefab = HomeScreenPrefab() },
            new GameScreen { Name = R.Id.GameScreen, UIPrefab = GameUIPrefab(), WorldPrefab = GameWorldPrefab() },
        };
        // Dialog names use the R.Id constants that the controllers pass when they ask SceneManager
        // for a dialog.
        scene.Dialogs = new List<GameDialog>
        {
            new GameDialog { Name = R.Id.HomeDialog, UIPrefab = HomeDialogPrefab() },
            new GameDialog { Name = R.Id.SettingDialog, UIPrefab = SettingDialogPrefab() },
            new GameDialog { Name = R.Id.GameOverDialog, UIPrefab = GameOverDialogPrefab() },
            new GameDialog { Name = R.Id.SurrenderDialog, UIPrefab = SurrenderDialogPrefab() },
        };
        // Each asset is registered under its own type name via nameof, so renaming a type keeps
        // its key in step.
        Resources.Register(nameof(SceneSetting), scene);

        var app = ScriptableObject.CreateInstance<AppSetting>();
        app.Backgrounds = new[]
        {
            new BackgroundConfig { Id = "Day", Background = new Sprite("DayBackground") },
            new BackgroundConfig { Id = "Night", Background = new Sprite("NightBackground") },
        };
        // Each map pairs a map sprite and a ground sprite with a weather effect built by Weather.
        app.Maps = new[]
        {
            new MapConfig { Map = new Sprite("ForestMap"), Ground = new Sprite("ForestGround"), weatherEff = Weather("Rain") },
            new MapConfig { Map = new Sprite("SnowMap"), Ground = new Sprite("SnowGround"), weatherEff = Weather("Snow") },
        };
        app.AnimPeriod = 0.1f;
        app.CoolDown = 5f;
        app.delayAttackTime = 0.5f;
        Resources.Register(nameof(AppSetting), app);

        var characters = ScriptableObject.CreateInstance<CharacterSetting>();
        // The characters are stored in the order Huc, Poppy, Garen.
        characters.Character = new[] { Huc(), Poppy(), Garen() };
        Resources.Register(nameof(CharacterSetting), characters);

        var enemies = ScriptableObject.CreateInstance<EnemySetting>();
        // Spawn points name enemies by their position in this array: 0 Tongue, 1 Revival, 2
        // Flying, 3 Mommy, 4 Shadow, 5 Boss.
        enemies.EnemyPrefabs = new[] { Tongue(), Revival(), Flying(), Mommy(), Shadow(), Boss() };
        Resources.Register(nameof(EnemySetting), enemies);

        var waves = ScriptableObject.CreateInstance<WaveSetting>();
        // Four waves. In the second, Point(4, false, Speed0, 0.5f) names EnemyPrefabs[4], the
        // Shadow, with FromLeft false and delay 0.5; the last wave holds only the Boss at index 5.
        waves.Waves = new List<Wave>
        {
            Wave(2f, Point(0, false, SpeedType.Speed1, 1f), Point(0, true, SpeedType.Speed2, 1f)),
            Wave(2f, Point(1, false, SpeedType.Speed1, 1f), Point(2, true, SpeedType.Speed1, 1f), Point(4, false, SpeedType.Speed0, 0.5f)),
            Wave(2f, Point(3, true, SpeedType.Speed1, 1f), Point(2, false, SpeedType.Speed2, 1f)),
            Wave(3f, Point(5, false, SpeedType.Speed0, 1f)),
        };
        Resources.Register(nameof(WaveSetting), waves);

        // CMSetting gets no fields here; a default instance is registered so that there is one to
        // load.
        Resources.Register(nameof(CMSetting), ScriptableObject.CreateInstance<CMSetting>());
    }

    // ---- screens and dialogs ------------------------------------------------------------------

    static GameObject HomeScreenPrefab()
    {
        var home = Prefab("HomeUI", true);
        home.AddComponent<HomeScreen>();
        return home;
    }

    static GameObject GameUIPrefab()
    {
        var ui = Prefab("GameUI", true);
        var screen = ui.AddComponent<GameUIScreen>();
        screen.PlayBtn = Btn("PlayBtn", ui.transform, screen.OnClickedPlay).gameObject;
        screen.HUD = UI("HUD", ui.transform);
        // The HUD starts inactive, so at first only PlayBtn is visible and show lists none of the
        // HUD's children.
        screen.HUD.SetActive(false);
        var hud = screen.HUD.transform;
        screen.LeftAttackBtn = Btn("LeftAttackBtn", hud, screen.OnClickedLeftAttack);
        screen.RightAttackBtn = Btn("RightAttackBtn", hud, screen.OnClickedRightAttack);
        var special = Btn("SpecialAttackBtn", hud, screen.OnClickedSpecialAttack);
        // The special attack button also carries the Image the screen uses for it, and show prints
        // its fill whenever that is below 1.
        screen.SpecialAttack = special.gameObject.AddComponent<Image>();
        screen.EffSpecialAttack1 = UI("SpecialReadyEff", special.transform);
        // Unlike the other effects here, this one is its own prefab under the holder, not a child
        // of the button.
        screen.EffSpecialAttack2 = Prefab("SpecialCooldownDoneEff", true);
        screen.cooldownEff = UI("CooldownParticles", special.transform).AddComponent<ParticleSystem>();
        screen.Score = Txt("Score", hud, "000");
        screen.PlayerHealth = UI("PlayerHealth", hud).AddComponent<Slider>();
        // Pause and switch are not stored on the screen; they are reached only by name, as with
        // 'click PauseBtn'.
        Btn("PauseBtn", hud, screen.OnClickedPauseBtn);
        Btn("SwitchBtn", hud, screen.OnClickedSwitchCharacter);
        return ui;
    }

    static GameObject GameWorldPrefab()
    {
        // The world gets no RectTransform and is not built under the canvas.
        var world = Prefab("GameWorld", false);
        var manager = world.AddComponent<GameManager>();
        manager.Map = Child("Map", world.transform);
        manager.Map.AddComponent<SpriteRenderer>();
        manager.Ground = Child("Ground", world.transform);
        manager.Ground.AddComponent<SpriteRenderer>();
        manager.CharacterTransform = Child("Character", world.transform).transform;
        Child("Spawner", world.transform).AddComponent<Spawner>();
        var moon = Child("Moon", world.transform);
        moon.transform.localPosition = new Vector3(3, 4, 0);
        moon.AddComponent<LookAtBehaviour>().Target = manager.CharacterTransform;
        var signpost = Child("Signpost", world.transform);
        signpost.transform.localPosition = new Vector3(-3, 0, 2);
        signpost.AddComponent<LookAtCameraBehaviour>();
        return world;
    }

    static GameObject HomeDialogPrefab()
    {
        var root = Prefab("HomeDialogUI", true);
        var dialog = root.AddComponent<HomeDialog>();
        // The RectTransform casts in UIRect succeed because UI adds a RectTransform, which takes
        // the place of the plain Transform on that object.
        dialog.KnightTextRT = UIRect("KnightText", root.transform);
        dialog.MonsterTextRT = UIRect("MonsterText", root.transform);
        dialog.VsTextRT = UIRect("VsText", root.transform);
        dialog.MonsterIconRT = UIRect("MonsterIcon", root.transform);
        dialog.UfoRT = UIRect("Ufo", root.transform);
        // The Ufo image starts at fill 0, so show prints 'fill 0.00' for any copy of it under its
        // containers.
        dialog.UfoRT.gameObject.AddComponent<Image>().fillAmount = 0f;
        dialog.UfoParticleShine = UI("UfoShine", root.transform).AddComponent<ParticleSystem>();
        dialog.UfoParticleShadow = UI("UfoShadow", root.transform).AddComponent<ParticleSystem>();
        dialog.SelectedCharacter = UI("SelectedCharacter", root.transform).transform;
        dialog.StartBtn = (RectTransform)Btn("StartBtn", root.transform, dialog.OnClickedStart).transform;
        dialog.UnlockBtn = Btn("UnlockBtn", root.transform, dialog.OnClickedUnlock);
        // currentRank is private on HomeDialog, hence Set; its label starts empty.
        Set(dialog, "currentRank", Txt("Rank", root.transform, ""));
        Btn("PreviousBtn", root.transform, dialog.OnClickedPreviousCharacter);
        Btn("NextBtn", root.transform, dialog.OnClickedNextCharacter);
        Btn("SettingBtn", root.transform, dialog.OnClickedSetting);
        Btn("RateBtn", root.transform, dialog.OnClickedRate);
        return root;
    }

    static GameObject SettingDialogPrefab()
    {
        var root = Prefab("SettingDialogUI", true);
        var dialog = root.AddComponent<SettingDialog>();
        dialog.SoundText = Txt("SoundState", root.transform, "");
        dialog.MusicText = Txt("MusicState", root.transform, "");
        Btn("SoundBtn", root.transform, dialog.OnClickedSound);
        Btn("MusicBtn", root.transform, dialog.OnClickedMusic);
        Btn("CloseBtn", root.transform, dialog.OnClickedClose);
        return root;
    }

    static GameObject GameOverDialogPrefab()
    {
        var root = Prefab("GameOverDialogUI", true);
        var dialog = root.AddComponent<GameOverDialog>();
        dialog.LastScore = Txt("LastScore", root.transform, "");
        dialog.BestScore = Txt("BestScore", root.transform, "");
        // NewBest is kept as the label's GameObject, so the dialog switches it on and off rather
        // than changing its text.
        dialog.NewBest = Txt("NewBest", root.transform, "New best!").gameObject;
        Btn("ReplayBtn", root.transform, dialog.OnClickedReplay);
        Btn("HomeBtn", root.transform, dialog.OnClickedHome);
        return root;
    }

    static GameObject SurrenderDialogPrefab()
    {
        var root = Prefab("SurrenderDialogUI", true);
        var dialog = root.AddComponent<SurrenderDialog>();
        // The title label is not stored on the dialog and only shows up in show output.
        Txt("Title", root.transform, "Surrender?");
        Btn("ReplayBtn", root.transform, dialog.OnClickedReplay);
        Btn("HomeBtn", root.transform, dialog.OnClickedHome);
        return root;
    }

    static GameObject SoundPrefab()
    {
        var go = Prefab("SoundController", false);
        var sound = go.AddComponent<SoundController>();
        // There are two separate AudioSources, the first for music and the second for effects, so
        // muting one leaves the other audible.
        sound.musicSource = go.AddComponent<AudioSource>();
        sound.effectSource = go.AddComponent<AudioSource>();
        // Every public AudioClip field, found by reflection, gets a blank clip named after the
        // field; for example, clickBtn gets a clip named 'clickBtn'. A clip field added later is
        // filled without changes here, and the static Instance field is not an AudioClip, so it is
        // passed over.
        foreach (var field in typeof(SoundController).GetFields())
        {
            if (field.FieldType == typeof(AudioClip)) field.SetValue(sound, new AudioClip(field.Name));
        }
        return go;
    }

    // ---- heroes ---------------------------------------------------------------------------------

    static SkeletonDataAsset HeroData(string name, params string[] skins)
    {
        var data = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        data.name = name;
        // The 'default' skin always comes first, ahead of any extra skins passed in.
        data.Skins.Add("default");
        data.Skins.AddRange(skins);
        // Add returns the asset, so calls chain; every hero gets the same idle and attack
        // animations, whose names Hero assigns.
        return data.Add("idle1", 1f).Add("idle2", 1f)
            .Add("attack1", 0.5f, "attack", 0.2f, "delay attack", 0.3f)
            .Add("attack2", 0.5f, "attack", 0.2f, "delay attack", 0.3f);
    }

    /// <summary>
    /// These stats are the same for every hero except HP: Huc and Poppy get 4, Garen 3. The
    /// animation names must match those HeroData added.
    /// </summary>
    static T Hero<T>(string name, SkeletonDataAsset data, int hp) where T : PlayerController
    {
        var go = Prefab(name, false);
        go.AddComponent<SkeletonAnimation>().skeletonDataAsset = data;
        var hero = go.AddComponent<T>();
        hero.HP = hp;
        hero.Damage = 1;
        hero.Range = 2.5f;
        hero.Idle1Animation = "idle1";
        hero.Idle2Animation = "idle2";
        hero.Attack1Animation = "attack1";
        hero.Attack2Animation = "attack2";
        return hero;
    }

    static CharacterConfig Character(string id, PlayerController hero, SkeletonDataAsset data)
    {
        // The menu copy is a separate canvas prefab named id + 'UI', for example 'PoppyUI'. It
        // shares the hero's skeleton data and loops idle1.
        var ui = Prefab(id + "UI", true);
        var skeleton = ui.AddComponent<SkeletonAnimation>();
        skeleton.skeletonDataAsset = data;
        skeleton.loop = true;
        skeleton.AnimationName = "idle1";
        return new CharacterConfig { Id = id, CharacterPrefab = hero.gameObject, CharacterUIPrefab = ui };
    }

    static CharacterConfig Huc()
    {
        // Huc's skill animations are added to the shared set before Hero is called, so one asset
        // carries all of them.
        var data = HeroData("HucSkeleton").Add("skill_up", 0.5f).Add("xoay", 0.6f).Add("skill_down", 0.5f, "left skill", 0.25f);
        var huc = Hero<HucCharacter>("Huc", data, 4);
        huc.skillUpAnimation = "skill_up";
        huc.xoayAnimation = "xoay";
        huc.skillDownAnimation = "skill_down";
        return Character("Huc", huc, data);
    }

    static CharacterConfig Poppy()
    {
        var data = HeroData("PoppySkeleton", "skin2", "skin3", "skin4").Add("skill_up", 0.5f).Add("skill_down", 0.5f);
        var poppy = Hero<PoppyController>("Poppy", data, 4);
        poppy.skillUpAnimation = "skill_up";
        poppy.skillDownAnimation = "skill_down";
        poppy.thunderEffect = Effect("Thunder");
        poppy.thunderEffect.AddComponent<SelfDestruct>().selfdestruct_in = 0.5f;
        poppy.armorPart1 = Effect("PoppyArmorFoot");
        poppy.armorPart2 = Effect("PoppyArmorBody");
        poppy.armorPart3 = Effect("PoppyArmorLeg");
        poppy.shield = Effect("PoppyShield");
        return Character("Poppy", poppy, data);
    }

    static CharacterConfig Garen()
    {
        var data = HeroData("GarenSkeleton", "skins2", "skins3").Add("skill", 1f, "skill", 0.6f);
        var garen = Hero<GarenCharacter>("Garen", data, 3);
        garen.SkillAnimation = "skill";
        garen.SkillEff = Effect("Storm");
        garen.SkillEff.AddComponent<RotateBehaviour>().RotationAmount = new Vector3(0, 0, 360);
        garen.SkillEff.AddComponent<AutoDestroyEffect>();
        garen.armorPart1 = Effect("GarenArmorPlate");
        garen.armorPart2 = Effect("GarenArmorShard");
        return Character("Garen", garen, data);
    }

    // ---- enemies --------------------------------------------------------------------------------

    static T Enemy<T>(string name, int hp, SkeletonDataAsset data, bool hittable = true) where T : EnemyController
    {
        // The asset passed in is renamed, so each enemy needs its own; EnemyData makes a fresh one
        // per call, and the Boss asset ends up named 'BossSkeleton'.
        data.name = name + "Skeleton";
        var go = Prefab(name, false);
        var skeleton = go.AddComponent<SkeletonAnimation>();
        skeleton.skeletonDataAsset = data;
        skeleton.loop = true;
        // The skeleton loops 'move' from the start, so every enemy's data must contain a move
        // animation; the Boss data adds one for this.
        skeleton.AnimationName = "move";
        // Only hittable enemies go on layer 12 with a 1 by 2 box raised half a unit. Shadow and
        // Boss get neither, and the Boss's hands carry their own layer-12 boxes.
        if (hittable)
        {
            go.layer = 12;
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(1, 2);
            box.offset = new Vector2(0, 0.5f);
        }
        var enemy = go.AddComponent<T>();
        enemy.hPDefaul = hp;
        enemy.damage = 1;
        enemy.destinationDefault = 1.5f;
        enemy.moveTime = 2f;
        enemy.moveAnimation = "move";
        enemy.attackAnimation = "attack";
        enemy.dieAnimation = "die";
        // Each enemy gets its own hit effect named name + 'Hit', for example 'TongueHit'.
        enemy.HitEff = Effect(name + "Hit");
        enemy.HitEff.AddComponent<AutoDestroyEffect>();
        return enemy;
    }

    static SkeletonDataAsset EnemyData()
    {
        // Each call returns a new asset holding move, attack and die, the three animation names
        // Enemy assigns; callers can add more before passing it on.
        return ScriptableObject.CreateInstance<SkeletonDataAsset>()
            .Add("move", 0.6f).Add("attack", 1f, "attack", 0.5f).Add("die", 0.5f);
    }

    static GameObject Tongue()
    {
        var tongue = Enemy<TongueController>("Tongue", 1, EnemyData());
        tongue.animDie1 = Effect("TongueHead");
        tongue.animDie2 = Effect("TongueBody");
        return tongue.gameObject;
    }

    static GameObject Revival()
    {
        var revival = Enemy<RevivalController>("Revival", 2, EnemyData().Add("born", 0.3f));
        revival.bornAnimation = "born";
        revival.normalSpeed = 1f;
        revival.fastSpeed = 1.5f;
        revival.veryFastSpeed = 2f;
        return revival.gameObject;
    }

    static GameObject Flying()
    {
        var flying = Enemy<FlyingController>("Flying", 1, EnemyData());
        flying.animDie1 = Effect("FlyingWing");
        flying.animDie2 = Effect("FlyingBody");
        return flying.gameObject;
    }

    static GameObject Mommy()
    {
        // Mommy extends the base set with a second move and attack plus fall and stand_up.
        var mommy = Enemy<MommyController>("Mommy", 2, EnemyData()
            .Add("move2", 0.6f).Add("attack2", 1f, "attack", 0.5f).Add("fall", 0.8f).Add("stand_up", 0.8f));
        mommy.moveAnimation2 = "move2";
        mommy.attackAnimation2 = "attack2";
        mommy.fallAnimation = "fall";
        mommy.standUpAnimation = "stand_up";
        mommy.HeadPrefab = Effect("MommyHead");
        mommy.HeadPrefab.AddComponent<DieAnimation>();
        return mommy.gameObject;
    }

    static GameObject Shadow()
    {
        // With hittable false, Shadow has no collider and keeps the default layer.
        return Enemy<ShadowController>("Shadow", 1, EnemyData(), false).gameObject;
    }

    static GameObject Boss()
    {
        var data = ScriptableObject.CreateInstance<SkeletonDataAsset>()
            .Add("start", 1f).Add("start1", 1f, "rung", 0.5f).Add("start2", 1f).Add("idle", 1f).Add("move", 1f);
        // The Boss has 3 hp and no collider of its own; its two hands are separate prefabs.
        var boss = Enemy<BossController>("Boss", 3, data, false);
        boss.startAnimation = "start";
        boss.start1Animation = "start1";
        boss.start2Animation = "start2";
        boss.idleAnimation = "idle";
        boss.leftHand = Hand("BossLeftHand", -1);
        boss.rightHand = Hand("BossRightHand", 1);
        boss.HandExplosion = Effect("HandExplosion");
        boss.HandExplosion.AddComponent<AutoDestroyEffect>();
        return boss.gameObject;
    }

    static GameObject Hand(string name, int side)
    {
        var go = Prefab(name, false);
        go.layer = 12;
        go.AddComponent<SpriteRenderer>();
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(1, 2);
        box.offset = new Vector2(0, 0.5f);
        var hand = go.AddComponent<BossHandController>();
        hand.speed = 0.5f;
        // side is -1 for the left hand and 1 for the right and mirrors every position: the left
        // hand gets startPos -4.7, destination -1.5, posCanAttack -3 and posCantAttack -5.5.
        hand.startPos = side * 4.7f;
        hand.destination = side * 1.5f;
        hand.posCanAttack = side * 3f;
        hand.posCantAttack = side * 5.5f;
        return go;
    }

    static GameObject Weather(string name)
    {
        var go = Effect(name);
        // The weather sprite gets one material named after the weather, for example
        // 'RainMaterial', plus a scroll rate of -1 on the second axis.
        go.GetComponent<SpriteRenderer>().materials = new[] { new Material(name + "Material") };
        go.AddComponent<ScrollBehaviour>().uvAnimationRate = new Vector2(0f, -1f);
        return go;
    }

    static Wave Wave(float rest, params SpawnPoint[] points)
    {
        // RestTime is set first, then the spawn points are appended in the order given.
        var wave = new Wave { RestTime = rest };
        wave.SpawnPoints.AddRange(points);
        return wave;
    }

    static SpawnPoint Point(int enemy, bool fromLeft, SpeedType speed, float delay)
    {
        return new SpawnPoint { EnemyIndex = enemy, FromLeft = fromLeft, Speed = speed, Delay = delay };
    }

    // ---- helpers --------------------------------------------------------------------------------

    static GameObject Root(string name)
    {
        // Roots have no parent and start inactive; Build activates them once everything is wired.
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static GameObject Prefab(string name, bool ui)
    {
        var go = new GameObject(name);
        if (ui) go.AddComponent<RectTransform>();
        // Passing false keeps the local position, rotation and scale as they are instead of
        // adjusting them to hold the world pose; under the inactive holder the object never runs.
        go.transform.SetParent(assets, false);
        return go;
    }

    static GameObject Effect(string name)
    {
        var go = Prefab(name, false);
        // Each effect shows a blank sprite named after it, which show prints as 'sprite NAME' for
        // any copy under its containers.
        go.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
        return go;
    }

    static GameObject Child(string name, Transform parent)
    {
        var go = new GameObject(name);
        // Unlike Prefab, this attaches to the given parent, whose state decides whether the object
        // is active.
        go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject UI(string name, Transform parent)
    {
        var go = Child(name, parent);
        go.AddComponent<RectTransform>();
        return go;
    }

    static RectTransform UIRect(string name, Transform parent)
    {
        return (RectTransform)UI(name, parent).transform;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        var button = UI(name, parent).AddComponent<Button>();
        // The listener is added at build time, and Program.Click invokes these listeners.
        button.onClick.AddListener(onClick);
        return button;
    }

    static Text Txt(string name, Transform parent, string text)
    {
        var label = UI(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static void Set(object target, string field, object value)
    {
        // Only non-public instance fields visible on the runtime type are searched, so a public
        // field, a private field of a base class or a misspelled name makes GetField return null,
        // and SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
