/*
 * Shows a localized no-internet message with an OK label. It reuses the PopupQuitConfirm open and
 * close triggers and the same flag-then-deactivate close pattern as the other popups.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupNoInternet : MonoBehaviour
{
	public Text title;
	public Text message;
	public Text okButton;

	public AudioClip popupSound;

	private Animator _animator;
	private bool _isAnimClose;

	void Awake()
	{
		_animator = GetComponent<Animator> ();
	}

	void OnEnable()
	{
		title.text = Localization.GetText("ui.popupNoInternetTitle").ToUpper();
		message.text = Localization.GetText("ui.popupNoInternetMessage");
		okButton.text = Localization.GetText("ui.popupButtonOk").ToUpper();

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
	/// Deactivates only after ClosePopup(true) has set the flag; otherwise the call is ignored.
	/// </summary>
	public void PopupQuitFirstFrame()
	{
		if(_isAnimClose)
		{
			gameObject.SetActive (false);
		}
	}
}
