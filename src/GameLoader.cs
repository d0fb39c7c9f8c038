/*
 * Drives the startup loading screen. Start records the singleton and checks connectivity, then
 * LoadGame waits until both the billing and config flags are true before swapping the loader
 * canvases for the menu and game canvases. Online, billing initialization and a timeout race to
 * set the flags. Offline, the default PlayFab config is loaded and both flags are set at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameLoader : MonoBehaviour {

    public static GameLoader instance = null;
    public GameObject noInternetPopup;
    public GameObject canvasLoader;
    public GameObject animLoader;

    public GameObject uiCanvasMenu;
    public GameObject uiCanvasGame;
    public GameObject canvasGame;
    public GameObject canvasGame2;
    public GameObject sdkNotifications;

    #region ToLoad

    public bool isConnectedToInternet;
    public bool isBillingLoaded = false;
    
    public bool isConfigPlayFabLoaded = false;
    public bool isConfigurationLoaded = true;

    float durationTimeout = 20.0f;
    #endregion

    // Use this for initialization
    void Start () {
        // Assigned before LoadGame starts, so code reached from it can already use
        // GameLoader.instance.
        instance = this;
        CheckInternetConnection();
        StartCoroutine(LoadGame());
	}

    public void GameLoaded()
    {
        canvasLoader.SetActive(false);
        animLoader.SetActive(false);
        uiCanvasMenu.SetActive(true);
        uiCanvasGame.SetActive(true);
        canvasGame.SetActive(true);
        canvasGame2.SetActive(true);
        sdkNotifications.SetActive(true);
    }

    #region Loading
    public IEnumerator LoadGame()
    {
        if (isConnectedToInternet)
        {
            StartCoroutine(InitializeBilling());
            StartCoroutine(TimeOut(durationTimeout));
        }
        else {
            DebugHelper.Log("      _Polar Beard GAMELOADER >>> No internet connexion, load default config");
            HelperPlayFab.instance.LoadDefaultConfig();
            isBillingLoaded = true;
            isConfigPlayFabLoaded = true;
        }

        // Polls once per frame. The flags are public fields, so anything that sets both of them
        // releases the loop, and in the online branch the timeout sets them after durationTimeout
        // seconds.
        while (!isBillingLoaded || !isConfigPlayFabLoaded){
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
        GameLoaded();
	}

    public IEnumerator InitializeBilling()
    {
        DebugHelper.Log("      _Polar Beard GAMELOADER >>> InitializeBilling");
        HelperPlayFab.instance.Initialize();
        yield return new WaitForEndOfFrame();
    }

    public IEnumerator TimeOut(float timer)
    {
        yield return new WaitForSeconds(durationTimeout);
        // Flags already set by a normal completion are left alone; only a config that is still
        // missing triggers the default-config fallback.
        if (!isBillingLoaded)
        {
            isBillingLoaded = true;
            DebugHelper.LogWarning("TimeOut billing");
        }

        if (!isConfigPlayFabLoaded)
        {
            isConfigPlayFabLoaded = true;
            HelperPlayFab.instance.LoadDefaultConfig();
            DebugHelper.LogWarning("TimeOut config");
        }
        
    }

    /// <summary>
    /// Always sets and returns false, so the LoadGame started from Start takes the offline
    /// default-config branch.
    /// </summary>
    public bool CheckInternetConnection()
    {
        isConnectedToInternet = false;
        return isConnectedToInternet;
    }

    #endregion


}
