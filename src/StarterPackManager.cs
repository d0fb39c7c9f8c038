/*
 * Controls the starter pack popup. It deactivates itself in Awake. On enable it fetches the store
 * price, fills the localized texts, plays the opening animation and sound, and schedules an offer
 * animation after one second and a treasure sound after 2.5 seconds. The treasure sound then
 * repeats every ten seconds until ClosePopup cancels it. Buying hands starterPackId to
 * StoreItemsManager.Purchase and closes the popup with its animation.
 */
using UnityEngine;
using PlayFab.ClientModels;

using UnityEngine.UI;

public class StarterPackManager : MonoBehaviour
{
    public Text title;
    public Text pack1;
    public Text pack2;
    public Text pack3;
    public Text pack4;
    public Text buyOldCost;
    public Text buyNewCost;
    public Text buyMessageButton;
    public Text buyOffer;

    public AudioClip popupSound;
    public AudioClip badgeOfferSound;
    public AudioClip treasureSound;

    Animator _animator;
    bool _isAnimClose;
    [HideInInspector]
    public string starterPackId;
    [HideInInspector]
    public string coinsCount;

    public static StarterPackManager instance;

    bool _isNewCostUpdated = false;
    

    void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
        _animator = GetComponent<Animator>();
    }

    void OnEnable()
    {
        gameObject.SetActive(false);
        // If the price lookup fails, the error is logged and the default prices set in UpdateTexts
        // remain.
        try
        {
            UpdateNewCost(StoreItemsManager.GetPrice(HelperPlayFab.instance.starterPackInstance.starterPackId));
        }
        catch
        {
            Debug.LogError("Error starter pack get price");
        }
        UpdateTexts();
        _isAnimClose = false;
        _animator.SetTrigger("PopupStarterPackOpen");
        Singleton<SoundManager>.Instance.PlaySound(popupSound);
        if (HelperPlayerPrefs.GetInt("ppKeyIsPremium") == 0)
        {
        }

        Invoke("PlayOfferAnim", 1);
        Invoke("PlayTreasureSound", 2.5f);
    }

    public void UpdateTexts()
    {
        buyOldCost.text = "4,99 €";

        // _isNewCostUpdated keeps a real store price from being replaced by the default new-cost
        // text.
        if (!_isNewCostUpdated)
        {
            buyNewCost.text = "3,99 €";
        }

        title.text = Localization.GetText("ui.popupStarterPackTitle").ToUpper();
        pack1.text = Localization.GetText("ui.popupStarterPackValue1");
        pack2.text = Localization.GetText("ui.popupStarterPackValue2");
        pack3.text = Localization.GetText("ui.popupStarterPackValue3");
        pack4.text = Localization.GetTextWithValues("ui.popupStarterPackValue4", coinsCount);
        buyMessageButton.text = Localization.GetText("ui.popupStarterPackMessage").ToUpper();
        buyOffer.text = Localization.GetText("ui.popupStarterPackOffer").ToUpper();
    }

    public void UpdateNewCost(string newCost)
    {
        _isNewCostUpdated = true;
        buyNewCost.text = newCost;
        // The store string is split at the no-break space. The number before it is scaled by 0.01,
        // doubled and truncated, then ",99" and the suffix are appended, so "500" followed by a
        // no-break space and "X" becomes "10,99X". float.Parse uses the current culture and throws
        // if the first part is not a number.
        string[] splitTexts = buyNewCost.text.Split('\u00A0');
        if (splitTexts.Length >= 2)
        {
            float old = float.Parse(splitTexts[0]) * 0.01f;
            old *= 2.0f;
            buyOldCost.text = ((int)old).ToString() + ",99" + splitTexts[1];
        }
        else
        {
            buyOldCost.text = "-,--";
        }
    }

    public void UpdateOldCost(string oldCost)
    {
        buyOldCost.text = oldCost;
    }

    public void ClosePopup(bool isAnimated)
    {
        // The repeating treasure sound is cancelled on every close path.
        CancelInvoke("PlayTreasureSound");
        if(isAnimated)
        {
            _isAnimClose = true;
            _animator.SetTrigger("PopupStarterPackClose");
        }
        else
        {
            gameObject.SetActive(false);
        }

        if (HelperPlayerPrefs.GetInt("ppKeyIsPremium") == 0)
        {
        }
    }

    public void PopupQuitFirstFrame()
    {
        // Deactivates only after an animated close, so calls made during other animation states
        // leave the popup open.
        if(_isAnimClose)
        {
            gameObject.SetActive(false);
        }
    }

    void PlayOfferAnim()
    {
        _animator.SetTrigger("PopupStarterPackOffer");
        Singleton<SoundManager>.Instance.PlaySound(badgeOfferSound);
    }

    void PlayTreasureSound()
    {
       Singleton<SoundManager>.Instance.PlaySound(treasureSound);
       Invoke("PlayTreasureSound", 10.0f);
    }

    public void GetStarterPack()
    {
        gameObject.SetActive(false);
        GetStoreItemsRequest store = new GetStoreItemsRequest();
        store.CatalogVersion = "Customizations";
        store.StoreId = "StarterPackStore";
    }

    public void PurchaseStarterPackOnClick()
    {
        StoreItemsManager.instance.Purchase(starterPackId);
        ClosePopup(true);
    }
}
