/*
 * Controls the shop screen, whose pages are laid out one screen width apart and moved by a
 * ScrollRectSnap on the scroll panel. The arrow buttons read the current page back from the
 * snapper, step it within range, update arrow visibility and the title, and report the page to the
 * menu. A 0.25 s lock matches the snapper's auto mode so quick clicks cannot stack moves. The
 * video button gets a 20 s cooldown of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopController : MonoBehaviour {
    public Text title;
    public GameObject scrollPanel;
    public GameObject[] components;
    public Image arrowPrev;
    public Image arrowNext;

    private MenuController _menu;
    private bool _lock;
    private bool _lockVideo;
    public Button btnVideo;
    public GameObject earningCoins;
    
    private ScrollRectSnap _scrollSnap;
    private int _currentComponentId;

    void Awake() {
        _menu = GameObject.Find("canvas_ui_menu").GetComponent<MenuController>();
        
        int i = 0;
        // Page i sits at x = Screen.width * i, so the spacing that InitWithComponents measures
        // equals one screen width; this must happen before that call.
        foreach (GameObject component in components) {
            RectTransform rectTransform = component.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector3(Screen.width * i, 0.0f, 0.0f);
            i++;
        }
        
        _scrollSnap = scrollPanel.GetComponent<ScrollRectSnap>();
        _scrollSnap.InitWithComponents(components);
    }

    void OnEnable() {
        if (_scrollSnap) {
            // Jumps without animation to the page last chosen, so the shop reopens where it was
            // left or where SetOpenShopId pointed.
            _scrollSnap.GoToComponentId(_currentComponentId);
        }
        UpdateTexts();
        _lockVideo = false;
        btnVideo.interactable = true;
    }

    public void PreviousArrowClicked() {
        if (!_lock) {
            _lock = true;
            Invoke("Unlock", 0.25f);
            // The page is read from the snapper because a drag may have changed it since the last
            // arrow click.
            _currentComponentId = _scrollSnap.GetCurrentComponentId();
            // From page 2 this moves to page 1 with both arrows shown; from page 0 the index
            // becomes -1, is reset to 0, no move happens and the previous arrow is hidden.
            if (--_currentComponentId >= 0) {
                _scrollSnap.MoveToComponentId(_currentComponentId);
                arrowNext.enabled = true;
                arrowPrev.enabled = true;
            }else {
                _currentComponentId = 0;
            }
            if (_currentComponentId == 0) {
                arrowNext.enabled = true;
                arrowPrev.enabled = false;
            }

            UpdateTitle();
            _menu.UpdateCurrentMenu(_currentComponentId);
        }
    }
    
    public void NextArrowClicked() {
        if (!_lock) {
            _lock = true;
            Invoke("Unlock", 0.25f);
            _currentComponentId = _scrollSnap.GetCurrentComponentId();
            // From the last page the index goes past the end, is pulled back to the last page with
            // no move, and the next arrow is hidden.
            if (++_currentComponentId < components.Length) {
                _scrollSnap.MoveToComponentId(_currentComponentId);
                arrowNext.enabled = true;
                arrowPrev.enabled = true;
            } else {
                _currentComponentId = components.Length - 1;
            }
            if (_currentComponentId == components.Length - 1) {
                arrowNext.enabled = false;
                arrowPrev.enabled = true;
            }

            UpdateTitle();
            _menu.UpdateCurrentMenu(_currentComponentId);
        }
    }
    
    public void Unlock() {
        _lock = false;
    }

    /// <summary>
    /// shop_id is not used; every free-coins button opens the gifts menu.
    /// </summary>
    public void FreeCoinsClicked(int shop_id) {
        _menu.GiftsClicked();
    }

    /// <summary>
    /// Disables the video button and re-enables it through VideoCoinsUnlock after 20 s; clicks
    /// during that time do nothing.
    /// </summary>
    public void VideoCoinsClicked() {
        if (!_lockVideo) {
            btnVideo.interactable = false;
            _lockVideo = true;
            Invoke("VideoCoinsUnlock", 20.0f);
        }
    }
    
    public void VideoCoinsUnlock() {
        _lockVideo = false;
        btnVideo.interactable = true;
    }
    
    /// <summary>
    /// Grants a fixed 50 coins tagged as a video reward and shows the coin animation.
    /// </summary>
    private void didCloseRewardedVideo() {
        EventManager.UpdateCoin(50, true, UpdateCoinType.video);
        earningCoins.SetActive(true);
    }

    public void SetOpenShopId(int shopId) {
        SetOpenShopId(shopId, false);
    }

    /// <summary>
    /// Without isGoto only the index, arrows and title change; the panel moves on the next OnEnable
    /// through GoToComponentId. Both arrows are shown first, then the one at an edge is hidden;
    /// with a single page only the previous arrow is hidden.
    /// </summary>
    public void SetOpenShopId(int shopId, bool isGoto) {
        _currentComponentId = shopId;
        if (isGoto) {
            _scrollSnap.MoveToComponentId(_currentComponentId);
        }
        arrowNext.enabled = true;
        arrowPrev.enabled = true;
        if (_currentComponentId == 0) {
            arrowPrev.enabled = false;
        } else if (_currentComponentId == components.Length - 1) {
            arrowNext.enabled = false;
        }

        UpdateTitle();
    }

    /// <summary>
    /// Only pages 0 to 3 have titles; any other index leaves the current text as it is.
    /// </summary>
    private void UpdateTitle() {
        switch (_currentComponentId) {
            case 0:
                title.text = Localization.GetText("ui.shopCustomizationTitle").ToUpper();
                break;
            case 1:
                title.text = Localization.GetText("ui.shopUpgradesTitle").ToUpper();
                break;
            case 2:
                title.text = Localization.GetText("ui.shopCoinsTitle").ToUpper();
                break;
            case 3:
                title.text = Localization.GetText("ui.shopFreeCoinsTitle").ToUpper();
                break;
        }
    }

    private void UpdateTexts() {
        UpdateTitle();
    }
}
