/*
 * Describes one screen built from an optional UI prefab and an optional world prefab, and moves
 * their instances between the pools and the active containers of ObjPoolManager. Load creates the
 * instances, or reuses objects that SceneManager indexed when ScreenHunter is on, and parks them
 * in the pools. StartShowing moves them into the active containers and calls each controller's
 * OnStartScreen. OnDismissing runs a half's outro, and Dismiss then destroys that half or returns
 * it to its pool. Dialogs are parented under this screen's DialogContainer while attached, and
 * every Dismiss call detaches them.
 */
using UnityEngine;

namespace garlavio
{
    [System.Serializable]
    public class GameScreen
    {
        public string Name = "New Screen";
        /// <summary>
        /// Sử dụng prefab để giảm thiểu tối đa thời gian load scene đầu tiên
        /// </summary>
        [Tooltip("Sử dụng prefab để giảm thiểu tối đa thời gian load scene đầu tiên")]
        public GameObject UIPrefab;
        /// <summary>
        /// Sử dụng prefab để giảm thiểu tối đa thời gian load scene đầu tiên
        /// </summary>
        [Tooltip("Sử dụng prefab để giảm thiểu tối đa thời gian load scene đầu tiên")]
        public GameObject WorldPrefab;
        /// <summary>
        /// SceneManager loads screens that have this set while it registers them after the splash
        /// intro, instead of on their first start.
        /// </summary>
        public bool IsPreLoad;
        /// <summary>
        /// When set, Dismiss destroys the half's objects and clears the references, so the next
        /// start loads it again from the prefab; otherwise the instances go back to the pools.
        /// </summary>
        public bool AutoDestroy;

        /// <summary>
        /// Full-size wrapper under the canvas that holds the UI instance and the dialog container;
        /// the pools move this wrapper, not the UI instance itself.
        /// </summary>
        GameObject ParentUI;
        GameObject DialogContainer;

        GameObject UIGameObj;
        ScreenController UIController;
        GameObject WorldGameObj;
        ScreenController WorldController;

        /// <summary>
        /// Kept in attach order; DetachAllDialogs removes from the end.
        /// </summary>
        readonly System.Collections.Generic.List<GameDialog> Dialogs = new System.Collections.Generic.List<GameDialog>();

        /// <summary>
        /// Loaded once either half exists: ParentUI for a UI prefab, the world object for a world
        /// prefab.
        /// </summary>
        public bool IsLoaded
        {
            get { return ParentUI != null || WorldGameObj != null; }
        }

        public bool HasUI
        {
            get { return UIPrefab != null; }
        }

        public bool HasWorld
        {
            get { return WorldPrefab != null; }
        }

        public void Load()
        {
            if (UIPrefab != null)
            {
                // The wrapper is created under the canvas and stays there only until it is parked
                // in the UI pool at the end of this branch.
                ParentUI = SceneUtil.CreateFullRectTransform(Name).gameObject;

                if (SceneSetting.Instance.ScreenHunter)
                {
                    // Hunted UI objects are keyed by the screen name, and world objects by the
                    // name plus "World". A missing key leaves the out value null, so the prefab is
                    // instantiated instead.
                    SceneManager.Instance.ExistedGameObjectDict.TryGetValue(Name, out UIGameObj);
                }

                if (UIGameObj == null)
                {
                    UIGameObj = GameObject.Instantiate(UIPrefab);
                }

                // DoScreenHunter deactivated hunted objects, so they are re-enabled here; whether
                // they are visible then depends only on the parent pool or container.
                UIGameObj.SetActive(true);
                UIGameObj.transform.SetParent(ParentUI.transform, false);
                UIController = UIGameObj.GetComponent<ScreenController>();
                if (UIController == null)
                {
                    CLog.Err(this, "Please add controller to UI screen " + Name);
                }

                // Created after the UI instance, so it is a later sibling and the dialogs inside
                // it draw over the screen's UI. Only screens with a UI prefab get one, which
                // AttachDialog and DetachDialog need.
                DialogContainer = SceneUtil.CreateFullRectTransform("DialogContainer").gameObject;
                DialogContainer.transform.SetParent(ParentUI.transform, false);

                // The wrapper waits in the inactive UI pool until StartShowing moves it into the
                // screen container.
                ObjPoolManager.Instance.AddUIObject(ParentUI);
            }

            if (WorldPrefab != null)
            {
                if (SceneSetting.Instance.ScreenHunter)
                {
                    SceneManager.Instance.ExistedGameObjectDict.TryGetValue(Name + "World", out WorldGameObj);
                }

                if (WorldGameObj == null)
                {
                    WorldGameObj = GameObject.Instantiate(WorldPrefab);
                }

                WorldGameObj.SetActive(true);
                WorldController = WorldGameObj.GetComponent<ScreenController>();
                if (WorldController == null)
                {
                    CLog.Err(this, "Please add controller to world screen " + Name);
                }

                ObjPoolManager.Instance.AddWorldObject(WorldGameObj);
            }
        }

        public float StartShowing(GameScreen lastScene, ScreenParams data)
        {
            float UIDelay = 0, WorldDelay = 0;
            if (UIGameObj != null)
            {
                ObjPoolManager.Instance.ActiveScreen(ParentUI);
                if (!data.Overlay)
                {
                    // SetParent appends the wrapper as the last child. Non-overlay screens move to
                    // index 0 so they draw beneath whatever is already shown, such as the outgoing
                    // screen during its outro; overlay screens stay on top.
                    ParentUI.transform.SetSiblingIndex(0);
                }

                UIController.Arg = data.Arg;
                UIDelay = UIController.OnStartScreen(lastScene);
            }

            if (WorldGameObj != null)
            {
                ObjPoolManager.Instance.ActiveWorld(WorldGameObj);
                // World objects are only reordered when there is a previous screen.
                if (lastScene != null && !data.Overlay)
                {
                    WorldGameObj.transform.SetSiblingIndex(0);
                }

                WorldController.Arg = data.Arg;
                WorldDelay = WorldController.OnStartScreen(lastScene);
            }

            // Both halves start together, so the caller waits for the longer intro. A UI intro of
            // 0.5 and a world intro of 1.2 return 1.2.
            return Mathf.Max(UIDelay, WorldDelay);
        }

        public void Dismiss(bool isUI)
        {
            // Runs on every call, so when the UI half is dismissed and then the world half, the
            // second call finds the list already empty.
            DetachAllDialogs();
            if (AutoDestroy)
            {
                if (isUI)
                {
                    if (HasUI)
                    {
                        if (SceneSetting.Instance.ScreenHunter)
                        {
                            // Dropping the hunted entry means a later Load instantiates the prefab
                            // instead of finding the destroyed object.
                            SceneManager.Instance.ExistedGameObjectDict.Remove(Name);
                        }

                        // Destroying the wrapper also removes the UI instance and the dialog
                        // container. The dialogs survive because DetachAllDialogs has already
                        // moved them to the UI pool.
                        GameObject.Destroy(ParentUI);
                        UIController.Arg = null;
                        UIController = null;
                        UIGameObj = null;
                    }
                }
                else
                {
                    if (HasWorld)
                    {
                        if (SceneSetting.Instance.ScreenHunter)
                        {
                            SceneManager.Instance.ExistedGameObjectDict.Remove(Name + "World");
                        }

                        GameObject.Destroy(WorldGameObj);
                        WorldController.Arg = null;
                        WorldController = null;
                        WorldGameObj = null;
                    }
                }
            }
            else
            {
                if (isUI)
                {
                    if (HasUI)
                    {
                        // The instances are kept and hidden under the inactive pool, ready for the
                        // next StartShowing.
                        ObjPoolManager.Instance.AddUIObject(ParentUI);
                    }
                }
                else
                {
                    if (HasWorld)
                    {
                        ObjPoolManager.Instance.AddWorldObject(WorldGameObj);
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 when the requested half has no controller, for example when it was never
        /// loaded or was destroyed.
        /// </summary>
        public float OnDismissing(GameScreen currScene, bool isUI)
        {
            float delay = 0;
            if (isUI && UIController != null)
            {
                delay = UIController.OnEndScreen(currScene);
            }
            else if (!isUI && WorldController != null)
            {
                delay = WorldController.OnEndScreen(currScene);
            }

            return delay;
        }


        public void AttachDialog(GameDialog gameDialog)
        {
            Dialogs.Add(gameDialog);
            // The container is active only while at least one dialog is attached.
            DialogContainer.SetActive(Dialogs.Count > 0);

            ObjPoolManager.Instance.ActiveDialog(gameDialog.ParentObj, DialogContainer.transform);
        }

        public void DetachDialog(GameDialog gameDialog)
        {
            // Removing a dialog that is not in the list changes nothing in the list, but its
            // object is still moved to the UI pool.
            Dialogs.Remove(gameDialog);
            DialogContainer.SetActive(Dialogs.Count > 0);
            ObjPoolManager.Instance.AddUIObject(gameDialog.ParentObj);
        }

        void DetachAllDialogs()
        {
            // Walks backwards because DetachDialog removes entries from the list being walked.
            for (var i = Dialogs.Count - 1; i >= 0; i--)
            {
                var dialog = Dialogs[i];
                DetachDialog(dialog);
            }
        }

        /// <summary>
        /// string.Equals is ordinal and case-sensitive, and it returns false for null.
        /// </summary>
        public bool Equals(string name)
        {
            return Name.Equals(name);
        }

    }
}
