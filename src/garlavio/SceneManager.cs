/*
 * Drives the screen flow from the canvas. On its first Awake it sets up the pools, indexes objects
 * already placed in the scene when ScreenHunter is on, then plays the splash, registers the
 * screens and dialogs from SceneSetting and starts the first screen. A start either swaps
 * directly, showing the new screen while the old screen's outros run in coroutines, or goes
 * through a loading screen that covers the old one, shows the target, then plays its own outro.
 * ActiveDismissingTask counts these coroutines, and new starts are refused while it is above zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace garlavio
{
    public class SceneManager : MonoBehaviour, ISceneManager
    {
        static SceneManager _Instance = null;

        void Awake()
        {
            // Only the first instance initializes. A later instance stays in the scene but does
            // nothing, and Instance keeps the first.
            if (_Instance == null)
            {
                _Instance = this;
                OnInitialize();
            }
        }

        public static SceneManager Instance
        {
            get { return _Instance; }
        }

        public Canvas Canvas { get; private set; }
        public RectTransform UIPool { get; private set; }


        readonly Dictionary<string, GameScreen> ScreenDict = new Dictionary<string, GameScreen>();
        readonly Dictionary<string, GameDialog> DialogDict = new Dictionary<string, GameDialog>();
        public const string TestWorldContainer = "Worlds - Drag here to test";

        /// <summary>
        /// Null unless ScreenHunter is on; maps object names to screen and dialog objects placed in
        /// the scene, for GameScreen.Load to reuse.
        /// </summary>
        public Dictionary<string, GameObject> ExistedGameObjectDict;

        void OnInitialize()
        {
            Canvas = GetComponent<Canvas>();
            if (Canvas == null)
            {
                CLog.Err(this, "Please attack me into a Canvas");
            }

            // Order matters: Canvas must be set before the pools are created under it, and the
            // hunt walks the canvas children before the splash starts.
            ObjPoolManager.Instance.Initialize();
            UIPool = ObjPoolManager.Instance.UIPool;
            DoScreenHunter();

            StartCoroutine(DoSplash());
        }

        void DoScreenHunter()
        {
            if (SceneSetting.Instance.ScreenHunter)
            {
                ExistedGameObjectDict = new Dictionary<string, GameObject>();
                // Only direct children of the canvas are checked. The containers made by
                // Initialize are children too, but they carry no controller and are skipped.
                for (int i = 0; i < Canvas.transform.childCount; i++)
                {
                    var child = Canvas.transform.GetChild(i);
                    if (child.GetComponent<ScreenController>() != null ||
                        child.GetComponent<DialogController>() != null)
                    {
                        child.gameObject.SetActive(false);
                        // Dictionary.Add throws on a duplicate key, and UI, dialog and world
                        // entries share this one dictionary, so every hunted object needs a
                        // distinct name.
                        ExistedGameObjectDict.Add(child.name, child.gameObject);
                    }
                }

                // World test objects must sit under an object with this exact name; they are indexed
                // and moved to the world pool, then the container is destroyed.
                GameObject worldParent = GameObject.Find(TestWorldContainer);
                // GameObject.Find only returns an active object, and worldParent.transform is read
                // here, so an active container with this name must exist whenever ScreenHunter is
                // on. The loop runs backwards because AddWorldObject moves each child out of
                // worldParent.
                for (int i = worldParent.transform.childCount - 1; i >= 0; i--)
                {
                    var child = worldParent.transform.GetChild(i);
                    if (child.GetComponent<ScreenController>() != null)
                    {
                        child.gameObject.SetActive(false);
                        ExistedGameObjectDict.Add(child.name, child.gameObject);
                        ObjPoolManager.Instance.AddWorldObject(child.gameObject);
                    }
                }

                // Destroy takes effect at the end of the frame. The hunted children have already
                // been moved out, so only the container and any children without a controller go.
                Destroy(worldParent);
            }
        }

        IEnumerator DoSplash()
        {
            // Returns the first active SplashScreen found, so the scene must contain one.
            var splashScreen = FindObjectOfType<SplashScreen>();
            var duration = splashScreen.OnAnimationIn();

            yield return new WaitForSeconds(duration);

            // Registration and preloading happen after the intro wait, while the splash is already
            // on screen.
            OnLoadingScreens();

            splashScreen.OnLoading();
            StartScreen(ScreenParams.Build(SceneSetting.Instance.FirstScreen));
            // The splash joins the screen container after the first screen. Index 1 puts it just
            // above that screen's UI, which is index 0 when the container was empty, so it covers
            // the screen during the out animation.
            ObjPoolManager.Instance.ActiveScreen(splashScreen.gameObject);
            splashScreen.transform.SetSiblingIndex(1);

            duration = splashScreen.OnAnimationOut();
            yield return new WaitForSeconds(duration);
            Destroy(splashScreen.gameObject);
        }

        void OnLoadingScreens()
        {
            foreach (var screen in SceneSetting.Instance.Screens)
            {
                // Screens with neither prefab are skipped with a warning. Add throws on a
                // duplicate name, so screen names must be unique, and dialog names too.
                if (screen.UIPrefab == null && screen.WorldPrefab == null)
                {
                    CLog.Warn(this, "Can't not add empty screen - " + screen.Name);
                    continue;
                }

                ScreenDict.Add(screen.Name, screen);
                if (screen.IsPreLoad && !screen.IsLoaded)
                {
                    screen.Load();
                }
            }

            foreach (var dialog in SceneSetting.Instance.Dialogs)
            {
                DialogDict.Add(dialog.Name, dialog);
                if (dialog.IsPreLoad)
                {
                    dialog.Load();
                }
            }
        }

        /// <summary>
        /// A refused start is dropped with a warning, not queued.
        /// </summary>
        bool IsValidToStart(string name)
        {
            if (CurrentScreen != null && CurrentScreen.Name.Equals(name))
            {
                CLog.Warn(this, name + "has been already shown");
                return false;
            }

            // Blocks new starts while any old screen's outro or a loading-screen transition is
            // still running, since both dismiss the screen they replace.
            if (ActiveDismissingTask > 0)
            {
                CLog.Warn(this, "Could not start screen while dismissing");
                return false;
            }
            return true;
        }

        [System.Obsolete("This is deprecated, please use StartScreen with ScreenParams instead.")]
        public void StartScreen(string screen, string loadingScreen)
        {
            StartScreen(ScreenParams.Build(screen).SetLoading(loadingScreen));
        }

        [System.Obsolete("This is deprecated, please use StartScreen with ScreenParams instead.")]
        public void StartScreen(string screen, bool overlay = true)
        {
            StartScreen(ScreenParams.Build(screen).SetOverlay(overlay));
        }

        public void StartScreen(ScreenParams data)
        {
            if (!IsValidToStart(data.TargetScreen))
            {
                return;
            }

            // Any non-null LoadingScreen takes the loading path; a request without SetLoading
            // swaps directly.
            if (data.LoadingScreen != null)
            {
                StartCoroutine(StartHeavyScreenTask(data));
            }
            else
            {
                StartSingleScreen(data);
            }
        }

        IEnumerator StartHeavyScreenTask(ScreenParams data)
        {
            // Incremented first, so IsValidToStart refuses other starts for the whole transition,
            // waits included.
            ActiveDismissingTask++;
            var loadingScreen = FindScreen(data.LoadingScreen);
            if (!loadingScreen.IsLoaded)
            {
                loadingScreen.Load();
            }

            // SetOverlay changes the caller's object and returns it. The loading screen is shown
            // as an overlay, and then the same object is switched to non-overlay for the target,
            // so it ends with Overlay false. WaitForSecondsRealtime keeps the transition running
            // when Time.timeScale is 0.
            var duration = loadingScreen.StartShowing(CurrentScreen, data.SetOverlay(true));
            yield return new WaitForSecondsRealtime(duration);

            // CurrentScreen is still the old screen here. Both its halves are dismissed without
            // their outros while the loading screen covers them, so a loading transition needs a
            // current screen.
            CurrentScreen.Dismiss(true);
            CurrentScreen.Dismiss(false);

            var heavyScreen = FindScreen(data.TargetScreen);
            if (!heavyScreen.IsLoaded)
            {
                heavyScreen.Load();
            }
            // Shown as non-overlay with the old screen as lastScene, so the target's UI goes to
            // index 0, beneath the loading screen, which hides it until the outro below ends.
            duration = heavyScreen.StartShowing(CurrentScreen, data.SetOverlay(false));
            yield return new WaitForSecondsRealtime(duration);

            float UIDelay = 0, WorldDelay = 0;
            if (loadingScreen.HasUI)
            {
                // The loading screen's controllers receive null as the current screen.
                UIDelay = loadingScreen.OnDismissing(null, true);
            }

            if (loadingScreen.HasWorld)
            {
                WorldDelay = loadingScreen.OnDismissing(null, false);
            }

            // Waits for the longer outro: 0.3 for the UI and 0.8 for the world wait 0.8.
            yield return new WaitForSecondsRealtime(Mathf.Max(UIDelay, WorldDelay));

            loadingScreen.Dismiss(true);
            loadingScreen.Dismiss(false);

            // The screen fields change only here. During the transition CurrentScreen still refers
            // to the old, already dismissed screen, and dialogs shown then use it.
            LastScreen = CurrentScreen;
            CurrentScreen = heavyScreen;
            ActiveDismissingTask--;
        }

        void StartSingleScreen(ScreenParams data)
        {
            var screen = FindScreen(data.TargetScreen);
            if (!screen.IsLoaded)
            {
                screen.Load();
            }

            LastScreen = CurrentScreen;
            CurrentScreen = screen;

            // The returned delay is not waited on, so the new screen's intro and the old screen's
            // outros run at the same time.
            CurrentScreen.StartShowing(LastScreen, data);
            if (LastScreen != null)
            {
                if (LastScreen.HasUI)
                {
                    // One coroutine per half, so a previous screen with both UI and world adds 2
                    // to ActiveDismissingTask.
                    StartCoroutine(EndSceneTask(LastScreen, CurrentScreen, true));
                }

                if (LastScreen.HasWorld)
                {
                    StartCoroutine(EndSceneTask(LastScreen, CurrentScreen, false));
                }
            }
        }

        int ActiveDismissingTask;
        /// <summary>
        /// Counts running outros, one task per half of the previous screen, and loading-screen
        /// transitions.
        /// </summary>
        IEnumerator EndSceneTask(GameScreen lastScene, GameScreen currScene, bool isUI)
        {
            ActiveDismissingTask++;
            // The outro starts before the wait and Dismiss comes after it, so the outgoing half
            // stays in its container while the outro plays.
            var delay = lastScene.OnDismissing(currScene, isUI);

            yield return new WaitForSecondsRealtime(delay);
            lastScene.Dismiss(isUI);
            ActiveDismissingTask--;
        }

        GameScreen FindScreen(string name)
        {
            GameScreen screen = null;

            // On a miss TryGetValue leaves screen null, and the error is logged before null is
            // returned.
            if (!ScreenDict.TryGetValue(name, out screen))
            {
                CLog.Err(this, name + " screen hasn't been defined");
            }

            return screen;
        }

        public void ShowDialog(DialogParams data)
        {
            if (CurrentScreen == null)
            {
                CLog.Err(this, "Can't show dialog out of a scene");
            }

            var dialog = FindDialog(data.Name);
            if (!dialog.IsLoaded)
            {
                dialog.Load();
            }

            dialog.Show(CurrentScreen, data);
        }

        GameDialog FindDialog(string name)
        {
            GameDialog dialog = null;

            if (!DialogDict.TryGetValue(name, out dialog))
            {
                CLog.Err(this, name + " dialog hasn't been defined");
            }

            return dialog;
        }

        GameScreen CurrentScreen, LastScreen;

        /// <summary>
        /// Unlike ObjPoolManager.AddUIObject, this also deactivates the object itself, so a caller
        /// taking it back must reactivate it. UIPool is the same RectTransform that ObjPoolManager
        /// created.
        /// </summary>
        public void AddToUIPool(GameObject obj)
        {
            obj.SetActive(false);
            obj.transform.SetParent(UIPool, false);
        }

        public void DismissDialog(string name, object result = null, System.Action callback = null)
        {
            if (CurrentScreen == null)
            {
                CLog.Err(this, "Can't show dialog out of a scene");
            }

            var dialog = FindDialog(name);
            // The callback runs only after the dialog's outro wait and OnDismissed.
            StartCoroutine(DismissDialogTask(dialog, result, callback));
        }

        IEnumerator DismissDialogTask(GameDialog dialog, object result, System.Action callback = null)
        {
            // CurrentScreen is read again after the wait, so if the screen changes during the
            // outro, OnDismissed receives the new screen.
            var duration = dialog.OnDismissing(CurrentScreen);
            yield return new WaitForSecondsRealtime(duration);

            dialog.OnDismissed(CurrentScreen, result);
            if(callback != null) callback();
        }
    }
}
