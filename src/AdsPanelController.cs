/*
 * Runs the popup that offers coins for watching an ad. Awake caches the watch and skip buttons by
 * their full scene paths and hides the panel. Each OnEnable plays the open animation and sound and
 * adds the button listeners, and OnDisable removes them, so each showing holds exactly one pair.
 * Watching requests an ad with a coin callback, closes the popup and hides the outside watch
 * button. Skipping just closes the popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AdsPanelController : MonoBehaviour
{

    #region Attributes

    //GUI
    private Button watchVideoBT;
    private Button skipBT;

    //Sound
    public AudioClip popupSound;

    //Sale
    private Animator _animator;
    public Button btnWatchAD;

    private bool _isAnimClose = false;
    #endregion

    #region Callbacks

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        watchVideoBT = GameObject.Find("canvas_ui_menu/popup_panel_freeCoinsOfAds/popup_img_back/back_btn_watchVideo").transform.GetComponent<Button>();
        skipBT = GameObject.Find("canvas_ui_menu/popup_panel_freeCoinsOfAds/popup_img_back/back_btn_skip").transform.GetComponent<Button>();
        // Awake has already run by the time the panel is hidden, so the cached buttons stay valid
        // for later OnEnable calls.
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        _isAnimClose = false;
        _animator.SetTrigger("PopupNotEnoughCoinsOpen");

        Singleton<SoundManager>.Instance.PlaySound(popupSound);

        watchVideoBT.onClick.AddListener(WatchVideo);
        skipBT.onClick.AddListener(SkipWatchVideo);
    }

    private void SkipWatchVideo()
    {
        StartCoroutine(ClosePopup(false));
    }

    void WatchVideo()
    {
        // The callback passes a negative amount of 1500 coins to GameMain.CheckBuyItem.
        Singleton<SDKManager>.Instance.PlayAds("YOUR_AD_UNIT_ID", () => { GameMain.CheckBuyItem(-1500f, Currency.Coin, null, null); });
        CloseAdsPanel();
        btnWatchAD.gameObject.SetActive(false);
    }

    public void PopupNoCoinFirstFrame()
    {
        // Hides the panel only when called after the animated close path has set _isAnimClose.
        if (_isAnimClose)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        watchVideoBT.onClick.RemoveListener(WatchVideo);
        skipBT.onClick.RemoveListener(SkipWatchVideo);
    }
    #endregion

    private IEnumerator ClosePopup(bool isAnimated)
    {
        if (isAnimated)
        {
            _isAnimClose = true;
            _animator.SetTrigger("PopupNotEnoughCoinsOpen");
        }
        else
        {
            _animator.SetTrigger("PopupNotEnoughCoinsClose");
            // Yielding a bool only waits one frame. The next line then waits for the length of
            // whatever state layer 0 is in by then, and only after that is the panel hidden.
            yield return _animator.GetCurrentAnimatorStateInfo(0).IsName("popup_panel_notEnoughCoins_close");
            yield return new WaitForSeconds(_animator.GetCurrentAnimatorStateInfo(0).length);
            gameObject.SetActive(false);
        }
    }

    public void OpenAdsPanel()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        else
        {
            // When the panel is already shown, calling open again takes the animated close path
            // instead.
            StartCoroutine(ClosePopup(true));
        }
    }

    public void CloseAdsPanel()
    {
        StartCoroutine(ClosePopup(false));
    }
}
