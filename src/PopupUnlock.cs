/*
 * Shows a localized unlock notice whose content and button target are switched by
 * SetCustomizationMode or SetUpgradeMode. OnEnable always resets the title and message to the
 * generic text. A mode method called before the popup is enabled therefore loses its text, though
 * its image and button listener remain. Closing follows the same flag-then-deactivate pattern as
 * the other popups.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupUnlock : MonoBehaviour
{
	public Text title;
	public Text message;
	public Text buttonLabel;
	public Image image;
	public Button button;

	public AudioClip popupSound;
	public EndGameController endGameController;

	private Animator _animator;
	private bool _isAnimClose;

	void Awake()
	{
		_animator = GetComponent<Animator> ();
	}

	void OnEnable()
	{
		title.text = Localization.GetText("ui.popupUnlockTitle").ToUpper();
		message.text = Localization.GetText("ui.popupUnlockMessage");
		buttonLabel.text = Localization.GetText("ui.popupButtonOk").ToUpper();

		_isAnimClose = false;
		_animator.SetTrigger ("PopupUnlockOpen");

		SoundManager.Instance.PlaySound (popupSound);
	}

	public void ClosePopup(bool isAnimated)
	{
		if (isAnimated) {
			_isAnimClose = true;
			_animator.SetTrigger ("PopupUnlockClose");
		} else {
			gameObject.SetActive (false);
		}
	}

	public void PopupUnlockFirstFrame()
	{
		if(_isAnimClose)
		{
			gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Points the popup at the skin shop with the octopus icon and matching title and message.
	/// </summary>
	public void SetCustomizationMode()
	{
		title.text = Localization.GetText("ui.popupUnlockTitleCusto").ToUpper();
		message.text = Localization.GetText("ui.popupUnlockMessageCusto");

		Sprite sprite = null;
		// If the key is missing, TryGetValue leaves sprite null and the image is cleared.
		HelperAtlas.instance.AllSprites.TryGetValue ("octopus-ico", out sprite);
		image.sprite = sprite;

		// Clearing first keeps repeated mode switches from stacking several shop handlers on one
		// click.
		button.onClick.RemoveAllListeners ();
		button.onClick.AddListener (() => 
		{
			// Invoke with a zero delay calls GoToSkinShop by name on the end-game controller, so
			// renaming that method breaks this silently.
			endGameController.Invoke ("GoToSkinShop",0);
		});
	}

	/// <summary>
	/// Same setup as SetCustomizationMode, but with the upgrade icon, text and upgrade shop target.
	/// </summary>
	public void SetUpgradeMode()
	{
		title.text = Localization.GetText("ui.popupUnlockTitleUpgrade").ToUpper();
		message.text = Localization.GetText("ui.popupUnlockMessageUpgrade");

		Sprite sprite = null;
		HelperAtlas.instance.AllSprites.TryGetValue ("upgrade-icon-2", out sprite);
		image.sprite = sprite;

		button.onClick.RemoveAllListeners ();
		button.onClick.AddListener (() => 
		{
			endGameController.Invoke ("GoToUpgradeShop",0);
		});
	}
}
