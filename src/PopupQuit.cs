/*
 * Shows a localized yes/no quit confirmation with a popup sound. ClosePopup(false) hides it at
 * once. ClosePopup(true) fires the close trigger and leaves deactivation to PopupQuitFirstFrame.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupQuit : MonoBehaviour
{
	public Text title;
	public Text message;
	public Text yesButton;
	public Text noButton;

	public AudioClip popupSound;

	private Animator _animator;
	private bool _isAnimClose;

	void Awake()
	{
		_animator = GetComponent<Animator> ();
	}

	void OnEnable()
	{
		title.text = Localization.GetText("ui.popupQuitTitle").ToUpper();
		message.text = Localization.GetText("ui.popupQuitMessage");
		yesButton.text = Localization.GetText("ui.popupButtonYes").ToUpper();
		noButton.text = Localization.GetText("ui.popupButtonNo").ToUpper();

		_isAnimClose = false;
		_animator.SetTrigger ("PopupQuitConfirmOpen");

		SoundManager.Instance.PlaySound (popupSound);
	}

	public void ClosePopup(bool isAnimated)
	{
		if (isAnimated) {
			_isAnimClose = true;
			_animator.SetTrigger ("PopupQuitConfirmClose");
		} else {
			gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Only acts once an animated close has set the flag, so the open animation is not cut short.
	/// </summary>
	public void PopupQuitFirstFrame()
	{
		if(_isAnimClose)
		{
			gameObject.SetActive (false);
		}
	}
}
