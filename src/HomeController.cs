/*
 * Drives the home screen: on each activation it fills in default save data, shows the best score,
 * best round and games played for the current game mode, and hides or shows the right-side
 * buttons. Awake registers for package-purchase events, and OnDestroy removes that registration.
 * Start wires the button clicks. Update pulses the tap-to-play text's alpha every frame, and a
 * one-second coroutine started from OnEnable runs the free-reward check.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using BrineVoGames;

/// <summary>
/// Home screen controller.
/// </summary>
public class HomeController : MonoBehaviour 
{
	/// <summary>
	/// A static reference to the current instance of the home controller.
	/// </summary>
	public static HomeController Instance;
	/// <summary>
	/// The starter pack GameObject.
	/// </summary>
	public GameObject starterPack;

    public Button btnNewplayer;
    public Button btnOnsale;
    public Button btnWatchAD;

	public Text bestScore;
	public Text gamesPlayed;
	public Text tapToPlay;

	private MenuController _menu;
	private float _time;

	public AdsPanelController adsPanelController;

    private void Awake()
    {
        // The most recently awakened controller becomes the shared instance.
        Instance = this;
        _menu = GetComponentInParent<MenuController>();
        if (Singleton<GameMain>.Instance.config.playerPrefsKeyIsFirstLaunch == 0)
        {
            Singleton<GameMain>.Instance.config.playerPrefsKeyIsFirstLaunch = 1;
        }
        
        // Because this subscribes to a static event, the matching removal in OnDestroy stops it
        // from calling into a destroyed controller.
        GameMain.WhichPackageBuy += GameMain_WhichPackageBuy;
    }

    void GameMain_WhichPackageBuy(PackageType obj)
    {
        // A reported purchase hides the matching button, but only while that button is active in
        // the hierarchy.
        if (obj== PackageType.OnSale&& btnOnsale.gameObject.activeInHierarchy)
        {
            btnOnsale.gameObject.SetActive(false);
        }

        if (obj == PackageType.NewPlayer && btnNewplayer.gameObject.activeInHierarchy)
        {
            btnNewplayer.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        GameMain.WhichPackageBuy -= GameMain_WhichPackageBuy;
    }

	private void Start()
	{
        btnNewplayer.onClick.AddListener(() =>
        {
            SDKManager.OpenPackage(PackageType.NewPlayer);
        });

        btnOnsale.onClick.AddListener(() =>
        {
            SDKManager.OpenPackage(PackageType.OnSale);
        });
        btnNewplayer.gameObject.SetActive(false);
        btnOnsale.gameObject.SetActive(false);

        btnWatchAD.onClick.AddListener(() => 
        {
            adsPanelController.OpenAdsPanel();
        });

        // OnEnable already ran this check before Start on first activation, so this repeats the
        // same result.
        if(!Singleton<SDKManager>.Instance.IsCan())
        {
            btnWatchAD.gameObject.SetActive(false);
        }
	}


	#region Main Methods
	private void OnEnable()
    {
        btnNewplayer.gameObject.SetActive(false);
        btnOnsale.gameObject.SetActive(false);
        // Mode 1 is the default, so the key lookups below always have a mode id to append.
        if(!PlayerPrefs.HasKey ("ppKeyCurrentGameModeId")) HelperPlayerPrefs.SetInt ("ppKeyCurrentGameModeId", 1);
        if (Singleton<GameMain>.Instance.config.playerPrefsKeyUpgradesValues == null)
        {
            Singleton<GameMain>.Instance.config.playerPrefsKeyUpgradesValues = ShopUpgradesController.GetDefaultUpgradesValues();
        }
		// Every mode in Constants.gameModes gets a BestRoundData, with RoundID set to its modeID,
		// so later reads find a stored entry.
		foreach (GameModeData gameMode in Constants.gameModes) 
		{
			BestRoundData bestData = Singleton<GameMain>.Instance.GetBestRoundData (gameMode.modeID);
			if(bestData == null)
			{
				bestData = new BestRoundData ();
				bestData.RoundID = gameMode.modeID;
				Singleton<GameMain>.Instance.SetBestRoundData (bestData);
			}
		}
		tapToPlay.text = Localization.GetText ("ui.homeTapToPlay").ToUpper ();
		// Keys are built by appending the mode id: for mode 1, the score comes from
		// "ppKeyBestScore1" and the round from "ppKeyBestRound1".
		bestScore.text = Localization.GetText ("ui.homeBestScore") + " : " + HelperPlayerPrefs.GetInt ("ppKeyBestScore" + HelperPlayerPrefs.GetInt ("ppKeyCurrentGameModeId")) + " (" + Localization.GetText("game.round") + " " + HelperPlayerPrefs.GetInt ("ppKeyBestRound" + HelperPlayerPrefs.GetInt ("ppKeyCurrentGameModeId")) + ")";
		gamesPlayed.text = Localization.GetText ("ui.homeGamesPlayed") + " : " + HelperPlayerPrefs.GetInt("ppKeyGamesPlayed" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"));
		bool starterPackDisplayed = Singleton<GameMain>.Instance.config.playerPrefsKeyStarterPackDisplayed == 1;
		int gamesPlayedCount = HelperPlayerPrefs.GetInt ("ppKeyGamesPlayed"+HelperPlayerPrefs.GetInt ("ppKeyCurrentGameModeId"));
		// The starter-pack flag is written once five or more games have been played in the current
		// mode.
		if (!starterPackDisplayed && gamesPlayedCount >= 5) 
		{
			HelperPlayerPrefs.SetInt ("ppKeyStarterPackDisplayed", 1);
		}

		// If the GameObject is deactivated within that second, Unity stops the coroutine and the
		// check does not run.
		StartCoroutine (CheckFreeReward (1f));

        // Both package buttons were already hidden above; these checks hide them again when
        // ifPackageExit reports the package.
        if (!Singleton<GameMain>.Instance.ifPackageExit(PackageType.OnSale))
        {
        }
        else
        {
            btnOnsale.gameObject.SetActive(false);
        }
        if(!Singleton<GameMain>.Instance.ifPackageExit(PackageType.NewPlayer))
        {
        }
        else
        {
            btnNewplayer.gameObject.SetActive(false);
        }

        if(!Singleton<SDKManager>.Instance.IsCan())
        {
            btnWatchAD.gameObject.SetActive(false);
        }
        else
        {
            btnWatchAD.gameObject.SetActive(true);
        }
    }

	private void Update()
	{
		_time += .015f;

		if (_time % 1 == 0) 
		{
			_time = 0;
		}
		if (tapToPlay.enabled) 
		{
			// The sine result is mapped from the range -1 to 1 onto 0 to 1; at _time 0.25,
			// sin(1.5) is about 0.997, giving an alpha of about 0.999.
			float alphaValue = (Mathf.Sin (_time * 6) + 1) / 2;
			tapToPlay.color = new Color (tapToPlay.color.r, tapToPlay.color.g, tapToPlay.color.b, alphaValue);
		}
	}
	#endregion

	#region Events Methods
	/// <summary>
	/// Called when the player tap to play.
	/// </summary>
	public void TapToPlayClicked()
	{
		// GameObject.Find only returns active objects, so canvas_game_2 must be active when the
		// player taps.
		GameObject.Find ("canvas_game_2").GetComponent<GameController> ().StartLoader ();
		_menu.DisplayGame ();
	}
    #endregion

    #region Right Buttons
    private void DisplayStarterPackPopup()
	{
		if (starterPack != null) 
		{
			starterPack.SetActive (false);
		}
	}
	#endregion

	private void OnDisable()
	{
        // All three buttons start hidden on the next activation until OnEnable decides again; only
        // the watch-ad button can be shown there.
        btnOnsale.gameObject.SetActive(false);
        btnNewplayer.gameObject.SetActive(false);
        btnWatchAD.gameObject.SetActive(false);
	}

	IEnumerator CheckFreeReward (float delay)
	{
		yield return new WaitForSeconds(delay);
		ShopFreeCoinsController.CheckFreeReward ();
	}
}
