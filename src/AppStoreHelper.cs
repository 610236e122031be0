/*
 * Creates one shared instance lazily on first use and asks the platform to open the store page
 * built from the running app's identifier.
 */
using UnityEngine;

public class AppStoreHelper
{
    static AppStoreHelper _Instance;

    public static AppStoreHelper Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new AppStoreHelper();
            }
            return _Instance;
        }
    }

    /// <summary>
    /// Opens this app's page on the store.
    /// </summary>
    public void OpenAppOnStore()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }
}
