/*
 * Shows a popup offering two ways to get coins when the player has too few. Enabling it fills the
 * localized labels, clears the close flag, fires the open animation trigger and plays a sound. An
 * animated close sets the flag and fires the close trigger. A later call to PopupNoCoinFirstFrame
 * then deactivates the object only if that flag is set. Buy closes the popup and opens the menu
 * shop with argument 2.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PopupNoCoin : MonoBehaviour
{
	public Text title;
	public Text message;
	public Text buyLabelButton;
	public Text buyValueButton;
	public Text videoLabelButton;
	public Text videoValueButton;
	public Text laterButton;

	public MenuController menuController;
	public AudioClip popupSound;
	public GameObject earningCoins;

	private Animator _animator;
	private bool _isAnimClose;

	void Awake()
	{
		_animator = GetComponent<Animator> ();
	}

	void OnEnable()
	{
		title.text = Localization.GetText("ui.popupNoCoinTitle").ToUpper();
		message.text = Localization.GetText("ui.popupNoCoinMessage");
		buyLabelButton.text = Localization.GetText ("ui.popupButtonBuy").ToUpper ();
		buyValueButton.text = "+200";
		videoLabelButton.text = Localization.GetText("ui.popupButtonVideo").ToUpper(); ;

		// The "+50" shown here matches the 50 coins granted in didCloseRewardedVideo, so change
		// both together.
		videoValueButton.text = "+" + 50;

		laterButton.text = Localization.GetText("ui.popupButtonLater").ToUpper();

		_isAnimClose = false;
		_animator.SetTrigger ("PopupNotEnoughCoinsOpen");

		SoundManager.Instance.PlaySound (popupSound);
	}

	void OnDisable()
	{
	}

	public void ClosePopup(bool isAnimated)
	{
		if (isAnimated) {
			_isAnimClose = true;
			_animator.SetTrigger ("PopupNotEnoughCoinsClose");
		} else {
			gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Does nothing unless an animated close is pending, so a call during the open animation leaves
	/// the popup visible.
	/// </summary>
	public void PopupNoCoinFirstFrame()
	{
		if(_isAnimClose)
		{
			gameObject.SetActive (false);
		}
	}

	public void LaterClicked()
	{
		ClosePopup (true);
	}

	public void BuyClicked()
	{
		ClosePopup (true);
		menuController.ShopClicked (2);

	}

	public void VideoClicked()
	{

	}

	/// <summary>
	/// Grants 50 coins tagged as a video reward, then starts the animated close.
	/// </summary>
	void didCloseRewardedVideo()
	{
		// Grant the user their reward.
		EventManager.UpdateCoin(50,true,UpdateCoinType.video);
		ClosePopup(true);
	}

}
