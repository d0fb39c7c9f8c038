/*
 * Drives one shop entry: a coin pack bought with real money, or an item bought with coins.
 * InitWithDatas fills the price, coin amount, icon, discount tag and best-offer badge from a
 * PurchaseData. ItemClicked and PopUpItemClicked hand a product id to StoreItemsManager, while
 * NewItemClicked asks for confirmation and pays 500 coins. The entry with data id 6 follows
 * GameMain.DisappearIcon and is hidden while double coins is on; other entries ignore the event.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class CoinsItemController : MonoBehaviour
{

    #region Attributes

    //GUI
    public Image icon;
    public string itemId;
    public Text priceValue;
    public Text coinsValue;
    public Image priceTag;
    public Text priceTagValue;
    public Image bestOffer;
    public Text bestOfferLabel;

    private PurchaseData _datas;

    #endregion

    private void OnEnable()
    {
        // The dispatch runs before this entry subscribes just below, so it reaches other
        // DisappearIcon listeners, not this one.
        if (_datas.id == 6)
        {
            GameMain.DisPatchDisappearIcon(Singleton<GameMain>.Instance.config.isDoubleCoins);
        }
        GameMain.DisappearIcon += GameMain_DisappearIcon;
    }

    private void OnDisable()
    {
        GameMain.DisappearIcon -= GameMain_DisappearIcon;
    }

    private void GameMain_DisappearIcon(bool obj)
    {
        if (_datas.id != 6)
            return;
        // true hides the id 6 entry and false shows it again.
        if (obj && _datas.id == 6)
        {
            this.gameObject.SetActive(false);
        }
        else
            this.gameObject.SetActive(true);
    }

    public void InitWithDatas(PurchaseData datas)
    {
        this._datas = datas;

        if (_datas.id == 6)
        {
            GameMain.DisPatchDisappearIcon(Singleton<GameMain>.Instance.config.isDoubleCoins);
        }

        CultureInfo locale = CultureInfo.CurrentCulture;
        priceValue.text = _datas.price + "元";
        // A value of x2 shows a fixed label instead of an amount. Any other value shows as
        // +amount, e.g. 500 shows +500.
        if (_datas.value == "x2")
        {
            coinsValue.text = "双倍金币";
        }
        else
        {
            coinsValue.text = "+" + _datas.value;
        }

        Sprite sprite = null;

        HelperAtlas.instance.AllSprites.TryGetValue(
                    "shop-itemCoins-icon-" + _datas.name, out sprite);

        // If the sprite name is missing, sprite stays null and the icon is cleared.
        icon.sprite = sprite;

        if (_datas.offer > 0)
        {
            // For example, an offer of 20 shows -20%. Zero or less hides the tag and its text.
            priceTagValue.text = "-" + _datas.offer + "%";
            priceTag.enabled = priceTagValue.enabled = true;
        }
        else
        {
            priceTag.enabled = priceTagValue.enabled = false;
        }

        DisplayOffer(_datas.isBestOffer, _datas.isBestBuy);

    }

    public void ItemClicked()
    {
        DebugHelper.Log("Item Clicked " + _datas.id);
        StoreItemsManager.instance.Purchase(itemId);
    }
    public void NewItemClicked()
    {
        // This 500-coin check only decides whether the prompt appears. The payment itself goes
        // through GameMain.CheckBuyItem.
        if (Singleton<GameMain>.Instance.config.playerPrefsKeyCoins >= 500)
        {
            ProupPromptManager.Instance.Show("是否花费500金币购买" + Singleton<GameMain>.Instance.GetItem(int.Parse(itemId)).name + "可" + Singleton<GameMain>.Instance.GetItem(int.Parse(itemId)).describe,
                () =>
                {
                    GameMain.CheckBuyItem(500, Currency.Coin, () =>
                    {
                        // SaveProp adds to the stored count: a stored count of 2 saves 3.
                        Singleton<GameMain>.Instance.SaveProp(int.Parse(itemId), 1);
                        ClosePanel();
                    }, () =>
                    {
                        // The success and failure paths both hide the prompt.
                        DebugHelper.LogError("支付失败！！");
                        ClosePanel();
                    });
                });
        }
        else
        {
            ProupPromptManager.Instance.Show("金币不足！");
        }
    }
    void ClosePanel()
    {
        ProupPromptManager.Instance.gameObject.SetActive(false);
    }

    public void PopUpItemClicked()
    {
        StoreItemsManager.instance.Purchase("0");
    }

    public void DisplayPromo(int reductionPercentage)
    {
        // Overrides the stored discount and shows the tag even if InitWithDatas hid it.
        this._datas.offer = reductionPercentage;
        priceTagValue.text = "-" + _datas.offer + "%";
        priceTagValue.enabled = priceTag.enabled = true;
    }

    public void DisplayOffer(bool isBestOffer, bool isBestBuy)
    {
        _datas.isBestOffer = isBestOffer;
        _datas.isBestBuy = isBestBuy;
        if (_datas.isBestOffer || _datas.isBestBuy)
        {
            bestOffer.gameObject.SetActive(true);
            // Best offer wins when both flags are set. k picks both the sprite key, e.g.
            // shop-item-best-offer, and the localization key, e.g. ui.shopCoinsBestOffer.
            string k = _datas.isBestOffer ? "Offer" : "Buy";
            Sprite s = null;
            HelperAtlas.instance.AllSprites.TryGetValue("shop-item-best-" + k.ToLower(), out s);
            bestOfferLabel.text = Singleton<Localization>.Instance.GetTextByKey("ui.shopCoinsBest" + k).ToUpper();
            bestOffer.sprite = s;
        }
        else
        {
            bestOffer.gameObject.SetActive(false);
        }
    }
}
