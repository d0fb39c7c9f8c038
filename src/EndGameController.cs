/*
 * Runs the end-of-round panel. Each time it is enabled, it reads the last round's results for the
 * current game mode from stored preferences, saves any new best round or score, and bumps the game
 * counters. It also schedules the coin award and the starter pack popup. Two flags gate the
 * buttons: _isLocked stays set until the coins arrive one second later, and _isMissionsLocked
 * holds while a completed mission group waits to be collected. Replay, home and shop each start a
 * menu exit, and PanelEndAnimFirstFrame later finishes whichever exit was chosen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class EndGameController : MonoBehaviour
{

	/// <summary>
	/// Set in OnEnable and cleared in OnDisable, so it is non-null only while this panel is active.
	/// </summary>
	public static EndGameController instance = null;
	public Text title;
	public Text subtitle;
	public Text scoreText;
	public Text bestScoreText;
	public GameObject bestIcon;
	public CoinsCounterController coinsCounter;
	public MissionsController missionsController;
	public MissionsController menuMissionsController;
	public GameObject buttonVideoGift;
	public AudioClip bestScoreSound;
	public GameObject shopNotif;
	public GameObject starterPack;
	public GameObject popupUnlock;
	public TransitionController panelTransition;
	public GameObject earningCoins;

	private MenuController _menu;
	private Animator _animator;
	private Rating _rating;
	private bool _isAnimClose;
	private bool _isReplay;
	/// <summary>
	/// Blocks replay, home, shop and share. It is set on enable and on every exit, and only
	/// WaitAndAddCoins clears it.
	/// </summary>
	private bool _isLocked;
	/// <summary>
	/// Set on open when every current mission is already completed; cleared by
	/// MissionsCompleteClicked.
	/// </summary>
	private bool _isMissionsLocked;
	/// <summary>
	/// One-shot pass that lets GoToShop run even while locked; GoToShop clears it again.
	/// </summary>
	private bool _isShopUnlocked;
	/// <summary>
	/// Tells PanelEndAnimFirstFrame to finish toward the shop rather than home.
	/// </summary>
	private bool _isShopClicked;

	public bool IsShopClicked
	{
		get {
			return this._isShopClicked;
		}
	}
		
	void Awake ()
	{
		this._animator = GetComponent<Animator>();
		this._rating = GameObject.Find ("_sdk_NPBinding").GetComponent<Rating>();
	}

	void Start ()
	{
		if (this.buttonVideoGift != null) {
			this.buttonVideoGift.gameObject.SetActive (false);
		}
		this._menu = GameObject.Find ("canvas_ui_menu").GetComponent<MenuController> ();
		// Notification changes raised elsewhere are both saved and reflected in the shop badge
		// through UpdateShopNotif.
		EventManager.OnMenuNotif += this.UpdateShopNotif;
	}

	void OnEnable ()
	{
		instance = this;
		// The buttons do nothing until WaitAndAddCoins unlocks them after its one-second delay.
		this._isLocked = true;
		this._isShopUnlocked = false;
		this._isMissionsLocked = false;
		this._isShopClicked = false;
		// Every per-round key is suffixed with the current game mode id, so records and counters
		// are kept per mode; for mode 2 this reads "ppKeyLastScore2".
		int currentScore = HelperPlayerPrefs.GetInt("ppKeyLastScore" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"));
		int currentRound = HelperPlayerPrefs.GetInt("ppKeyLastRound" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"));
		int coins = HelperPlayerPrefs.GetInt("ppKeyLastCoins" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"));
		int bestRound = HelperPlayerPrefs.GetInt("ppKeyBestRound" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"));
		// Strict comparison: equalling the stored best is not a record and saves nothing.
		bool isBestRound = currentRound > bestRound;
		if(isBestRound) {
			bestRound = currentRound;
			HelperPlayerPrefs.SetInt("ppKeyBestRound" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"), bestRound);
		}
		int bestScore = HelperPlayerPrefs.GetInt("ppKeyBestScore" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"));
		bool isBest = currentScore > bestScore;
		if(isBest) {
			bestScore = currentScore;
			HelperPlayerPrefs.SetInt("ppKeyBestScore" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"), bestScore);
		}
		// Mission progress is copied from the menu's controller before completion is checked, so
		// the check sees this round's results.
		missionsController.SetMissionsWinInTheGame(menuMissionsController.GetMissionsWinInTheGame());
		// Controls stay locked until the player collects the completed group through
		// MissionsCompleteClicked.
		if (missionsController.AreAllCurrentMissionsCompleted ())
			this._isMissionsLocked = true;
		missionsController.AnimOpenCompleted(true);
		// Coins
		StartCoroutine (WaitAndAddCoins(1f, coins, isBest));
		// Text
		this.title.text = Localization.GetText ("ui.endTitle").ToUpper ();
		this.subtitle.text = Localization.GetText ("ui.endCongratulations").ToUpper ();
		this.scoreText.text = Localization.GetText ("ui.endScore") + " : " + currentScore;
		// Best score
		this.bestIcon.SetActive (isBest);
		// If this round set a record, bestScore already holds the new value here.
		this.bestScoreText.text = Localization.GetText ("ui.homeBestScore") + " : " + bestScore;
		// Shop
		this.CheckShopNotif ();
		// GamesPlayed
		int games = HelperPlayerPrefs.GetInt("ppKeyGamesPlayed" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"));
		games++;
		HelperPlayerPrefs.SetInt("ppKeyGamesPlayed" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"), games);
		// The session counter has no mode suffix, so it counts rounds across all modes.
		int gamesInSession = HelperPlayerPrefs.GetInt("ppKeyGamesPlayedInSession");
		gamesInSession++;
		HelperPlayerPrefs.SetInt("ppKeyGamesPlayedInSession", gamesInSession);
		// StarterPack popup
		bool isStarterPackDisplayed = HelperPlayerPrefs.GetInt("ppKeyStarterPackDisplayed", 0) == 1;
		bool isVideoGift = false;
		// Example: the 10th round of a session for a non-premium player gives 10 % 5 == 0, so the
		// video gift case applies and the starter pack is held back this round.
		if(gamesInSession % 5 == 0 && HelperPlayerPrefs.GetInt("ppKeyIsPremium") == 0) {
			isVideoGift = true;
		}
		// The displayed flag is saved before the popup appears, so the pack is offered at most
		// once. int.Parse throws if the config value is not an integer, which would end OnEnable
		// before the open animation.
		if(!isStarterPackDisplayed && !isVideoGift && !_isMissionsLocked && games >= int.Parse(GameController.config["GAMES_BEFORE_STARTERPACK"])) {
			HelperPlayerPrefs.SetInt("ppKeyStarterPackDisplayed", 1);
			isStarterPackDisplayed = true;
			// Delayed by one second, matching the coin award.
			Invoke("DisplayStarterPackPopup", 1f);
		} else {
			isStarterPackDisplayed = false;
		}
		// Anim
		this._isAnimClose = false;
		this._animator.SetTrigger ("EndOpen");
	}

	void OnDisable ()
	{
        if (missionsController)
            missionsController.CheckContinousMissions();

        instance = null;
	}

	IEnumerator RateTheApp() {
		yield return new WaitForSeconds (1f);
		this._rating.AskToRateIfWeCan ();
	}

	void OnDestroy ()
	{
		EventManager.OnMenuNotif -= this.UpdateShopNotif;
	}

	public void ReplayClicked ()
	{
        // Both locks must be clear: the coins must already be awarded and no mission group may be
        // awaiting collection.
        if (!this._isLocked && !this._isMissionsLocked)
        {
            this._isAnimClose = true;
            this._isReplay = true;
            this._isLocked = true;
            GameObject.Find("canvas_game_2").GetComponent<GameController>().StartLoader();
            // Only starts the exit; PanelEndAnimFirstFrame later calls the matching finish because
            // _isReplay is set.
            this._menu.QuitEndToReplayGameStart();
			this._animator.SetTrigger ("EndClose");
			HelperGameAnalytics.NewDesignEvent("end:replayClicked");
        }
    }

	public void HomeClicked ()
	{
        if (!this._isLocked && !this._isMissionsLocked)
        {
            this._isAnimClose = true;
            this._isReplay = false;
            this._isLocked = true;
            this._animator.SetTrigger("EndClose");
            this._menu.QuitEndToHomeStart();
			HelperGameAnalytics.NewDesignEvent("end:homeClicked");
        }
	}

	public void ShopClicked(bool anim) {
		this.GoToShop (anim, 0);
	}

	public void GoToShop(bool anim, int page) {
        // _isShopUnlocked lets the unlock popup's shop buttons (GoToSkinShop, GoToUpgradeShop)
        // open the shop while _isLocked is still set.
        if (this._isShopUnlocked || (!this._isLocked && !this._isMissionsLocked)) {
			this._isAnimClose = true;
			this._isReplay = false;
			this._isLocked = true;
			this._isShopUnlocked = false;
			this._isShopClicked = true;
			// Without animation there is no close trigger, so the finish is called directly,
			// before the start. Page 0 is used for skins and page 1 for upgrades.
			if(anim) {
				this._animator.SetTrigger ("EndClose");
				this._menu.QuitEndToShopStart (page);
			} else {
				this._menu.QuitEndToShopFinish ();
				this._menu.QuitEndToShopStart (page);
			}
			HelperGameAnalytics.NewDesignEvent("end:shopClicked");
		}
	}
		

	public void ShareClicked ()
	{
		if (!this._isLocked && !this._isMissionsLocked) {
			HelperSharing.AttachScreenShot (true);
			HelperSharing.ShareClicked (false, true);
		}
	}

	public void MissionsCompleteClicked ()
	{
		this._isMissionsLocked = false;
		// Only levels 1 and 4 lead to a reward popup; for other levels, clearing the missions lock
		// is enough.
		int missionsLevel = HelperPlayerPrefs.GetInt ("ppKeyMissionsLevel");
		if (missionsLevel == 1) {
			// Stays locked, so the panel is left through the popup's shop buttons, unless a
			// pending coin award clears the lock first.
			this._isLocked = true;
			StartCoroutine (this.MissionsCompleteEndCollectSkin (4.5f));
		} else if (missionsLevel == 4) {
			this._isLocked = true;
			StartCoroutine (this.MissionsCompleteEndCollectUpgrade (4.5f));
		} else {
		}
		this.missionsController.ValidGroupMissions (true);
		this.menuMissionsController.ExternalUpdateMissions ();
	}

	/// <summary>
	/// The transition's midpoint opens the shop without a close animation, and its end hides the
	/// transition panel again.
	/// </summary>
	public IEnumerator MissionsCompleteEndCollectSkin (float delay, bool anim)
	{
		yield return new WaitForSeconds(delay);
		this.panelTransition.gameObject.SetActive (true);
		this.panelTransition.StartTransition (this.MiddleTransitionSkin, this.EndTransition);
	}

	public IEnumerator MissionsCompleteEndCollectUpgrade (float delay, bool anim)
	{
		yield return new WaitForSeconds(delay);
		this.panelTransition.gameObject.SetActive (true);
		this.panelTransition.StartTransition (this.MiddleTransitionUpgrade, this.EndTransition);
	}

	/// <summary>
	/// Overload used by MissionsCompleteClicked: after the delay it shows the unlock popup in
	/// customization mode.
	/// </summary>
	public IEnumerator MissionsCompleteEndCollectSkin (float delay)
	{
		yield return new WaitForSeconds(delay);
		this.popupUnlock.SetActive (true);
		this.popupUnlock.GetComponent<PopupUnlock> ().SetCustomizationMode ();
	}

	public IEnumerator MissionsCompleteEndCollectUpgrade (float delay)
	{
		yield return new WaitForSeconds(delay);
		this.popupUnlock.SetActive (true);
		this.popupUnlock.GetComponent<PopupUnlock> ().SetUpgradeMode ();
	}

	public void GoToSkinShop ()
	{
		// The popup is closed first; the flag then lets GoToShop pass the locks that
		// MissionsCompleteClicked left set.
		this.popupUnlock.GetComponent<PopupUnlock>().ClosePopup (true);
		this._isShopUnlocked = true;
		this.GoToShop (true, 0);
	}

	public void GoToUpgradeShop ()
	{
		this.popupUnlock.GetComponent<PopupUnlock>().ClosePopup (true);
		this._isShopUnlocked = true;
		this.GoToShop (true, 1);
	}

	// Shop

	private void MiddleTransitionSkin ()
	{
		// The transition covers the screen here, so the shop opens without the close animation.
		this.GoToShop (false, 0);
	}

	private void MiddleTransitionUpgrade ()
	{
		this.GoToShop (false, 1);
	}

	private void EndTransition ()
	{
		this.panelTransition.gameObject.SetActive (false);
	}

	// Shop Notif

	private void UpdateShopNotif (string notifId, bool state) {
		// Any notification id is stored, but only the shop and upgrades keys affect the badge.
		HelperPlayerPrefs.SetInt (notifId, state ? 1 : 0);
		this.CheckShopNotif ();
	}

	private void CheckShopNotif () {
		if(HelperPlayerPrefs.GetInt("ppKeyMenuShopNotif", 0) == 1 || HelperPlayerPrefs.GetInt("ppKeyMenuUpgradesNotif", 0) == 1) {
			this.shopNotif.SetActive (true);
		} else {
			this.shopNotif.SetActive (false);
		}
	}

	public void PanelEndAnimFirstFrame ()
	{
		// Does nothing unless an exit was started. Replay takes precedence over shop, and home is
		// the fallback.
		if (this._isAnimClose) {
			if(this._isReplay) {
				this._menu.QuitEndToReplayGameFinish ();
			} else if (this._isShopClicked) {
				this._menu.QuitEndToShopFinish();
			} else {
				this._menu.QuitEndToHomeFinish();
			}
		}
	}

	// Gift video

	public void GiftVideoClicked () { }

	private void didCloseRewardedVideo ()
	{
		// Grants a fixed 50 coins as a video reward, then unmutes the music if the music setting
		// is on.
		EventManager.UpdateCoin (50, true, UpdateCoinType.video);
		earningCoins.SetActive (true);
		if (HelperPlayerPrefs.GetInt ("ppKeyMusic") == 1)
			Singleton<SoundManager>.Instance.SetMusicMute (false);
	}

	IEnumerator WaitAndAddCoins(float delay, int coins, bool isBest) {
		yield return new WaitForSeconds (delay);
		EventManager.UpdateCoin (coins, true, UpdateCoinType.game);
		// This is the only place that clears _isLocked, so the buttons become active only after
		// the coins are credited.
		this._isLocked = false;
		if (isBest) {
			// The best-score animation lives on the Animator of the best icon's parent object.
			Animator anim = this.bestIcon.transform.parent.GetComponent<Animator> ();
			anim.SetTrigger ("BestOpen");
			Singleton<SoundManager>.Instance.PlaySound (this.bestScoreSound);
		}
	}

	// Popup

	private void DisplayStarterPackPopup() {
		if (this.starterPack != null) {
			this.starterPack.SetActive (true);
		}
	}
}
