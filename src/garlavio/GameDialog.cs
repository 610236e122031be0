/*
 * Load builds a full-rect parent that holds a black shadow image and the dialog's UI object, then
 * hands the parent to the scene manager's UI pool. Show and the dismiss hooks rely on the Shadow
 * and Controller that Load sets, so Load must run first. Show sets the shadow's alpha from the
 * params, attaches the dialog to the screen and activates it before it calls the controller's
 * start hook. OnDismissing returns the controller's end-hook seconds, and OnDismissed detaches the
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;

namespace garlavio
{
    /// <summary>
    /// One configured dialog: a UI prefab loaded into a wrapper with a shadow behind it, parked in
    /// the UI pool while hidden and attached to the current screen when shown.
    /// </summary>
    [System.Serializable]
    public class GameDialog
    {
        public string Name = "New Dialog";
        public GameObject UIPrefab;
        public bool IsPreLoad;

        public GameObject ParentObj { get; private set; }

        Image Shadow;
        GameObject UIGameObj;
        DialogController Controller;

        public bool IsLoaded
        {
            get { return ParentObj != null; }
        }

        public void Load()
        {
            ParentObj = SceneUtil.CreateFullRectTransform(Name).gameObject;

            // The shadow is created first so it draws beneath the dialog.
            var shadow = SceneUtil.CreateFullRectTransform("Shadow");
            shadow.SetParent(ParentObj.transform, false);
            Shadow = shadow.gameObject.AddComponent<Image>();
            Shadow.color = Color.black;

            if (SceneSetting.Instance.ScreenHunter)
            {
                // With ScreenHunter on, a UI object already registered under this dialog's name is
                // reused; when there is none, TryGetValue leaves UIGameObj null and a new instance
                // is made below.
                SceneManager.Instance.ExistedGameObjectDict.TryGetValue(Name, out UIGameObj);
            }

            if (UIGameObj == null)
            {
                UIGameObj = GameObject.Instantiate(UIPrefab);
            }

            UIGameObj.SetActive(true);
            UIGameObj.transform.SetParent(ParentObj.transform, false);
            Controller = UIGameObj.GetComponent<DialogController>();
            if (Controller == null)
            {
                CLog.Err(this, "Please add controller to dialog " + Name);
            }
            else
            {
                Controller.DialogName = Name;
            }

            SceneManager.Instance.AddToUIPool(ParentObj);
        }

        public void Show(GameScreen screen, DialogParams data)
        {
            // Only the alpha is replaced, so the black colour set in Load is kept.
            var color = Shadow.color;
            color.a = data.AlphaShadow;
            Shadow.color = color;

            screen.AttachDialog(this);
            ParentObj.SetActive(true);
            Controller.OnStartDialog(screen, data.Arg);
        }

        public float OnDismissing(GameScreen screen)
        {
            return Controller.OnEndDialog(screen);
        }

        public void OnDismissed(GameScreen screen, object result)
        {
            screen.DetachDialog(this);
        }
    }
}
