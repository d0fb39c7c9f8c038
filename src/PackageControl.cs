/*
 * Shows a gift-package popup and runs its purchase. Awake stores the component in the static
 * Instance, caches child widgets through Init, and hides the panel. Show fills in the name, the
 * price from SDKManager, the description and one grid cell per item, freezes time during a running
 * round, applies SDKManager's button-layout flags, and then activates the panel. Closing and
 * buying both restore timeScale to 1. A successful purchase hides the panel, saves the package and
 * broadcasts its type on GameMain.WhichPackageBuy, which MissionsEarningController listens for.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackageControl : MonoBehaviour
{
    /// <summary>
    /// Set on the first Init call so later calls from Show do not repeat the child lookups.
    /// </summary>
    private bool isInit;
    private Text packagename, price, count;
    private Text describe;
    private Button buy,buyCheat, closeCheat, close;
    private Text buydesc;
    private Image icon;
    private GridLayoutGroup grid, gridone, gridtwo;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null when no popup exists.
    /// </summary>
    public static PackageControl Instance;
    Package pack;
    private Text btnText;
    

    /// <summary>
    /// 根据SDK给过来的数据设置UI变化样式
    /// </summary>
    /// <param name="buttonType">购买类型</param>
    /// <param name="ischeatBuy">打秘籍解锁</param>
    /// <param name="ischeatClose">打秘籍关闭</param>
    /// <param name="priceOpacity">价格的透明度</param>
    void SetSDK(ButtonType buttonType,bool ischeatBuy,bool ischeatClose,int priceOpacity)
    {
        // When ischeatBuy is true, the cheat buy and cheat close buttons appear and the normal
        // close button hides; when false, only the normal close button shows.
        buyCheat.gameObject.SetActive(ischeatBuy);
        close.gameObject.SetActive(!ischeatBuy);
        closeCheat.gameObject.SetActive(ischeatBuy);
        price.color = GlobalTools.GetColor(255,255,255,255);
        switch (buttonType)
        {
            // None and LJGM give the same label; enum values not listed leave the label text
            // unchanged.
            case ButtonType.None:
                btnText.text = "立即购买";
                break;
            case ButtonType.LJGM:
                btnText.text = "立即购买";
                break;
            case ButtonType.LJHD:
                btnText.text = "立即获得";
                break;
            case ButtonType.LJLQ:
                btnText.text = "立即领取";
                break;
        }
    }

    /// <summary>
    /// 初始化物品信息
    /// </summary>
    void Awake()
    {
        Instance = this;
        Init();
        // Init has already cached the children, so the panel can start hidden and still be filled
        // later by Show.
        this.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void Init()
    {
        if (isInit)
        {
            return;
        }

        isInit = true;

        packagename = GlobalTools.FindChild<Text>(transform, "back_txt_gifttitle");
        price = GlobalTools.FindChild<Text>(transform, "back_txt_newCost");
        buy = GlobalTools.FindChild<Button>(transform, "back_panel_buy");
        close = GlobalTools.FindChild<Button>(transform, "back_btn_quit");
        grid = GlobalTools.FindChild<GridLayoutGroup>(this.transform, "Grid");
        describe = GlobalTools.FindChild<Text>(transform, "giftDes");
        btnText = GlobalTools.FindChild<Text>(transform, "back_txt_button");
        this.buyCheat = GlobalTools.FindChild<Button>(transform, "buyCheat");
        this.closeCheat = GlobalTools.FindChild<Button>(transform, "closeCheat");
    }

    /// <summary>
    /// 打开礼包界面
    /// </summary>
    /// <param name="package"></param>
    public void Show(Package package)
    {
        Init();
        Sprite sprite = null;
        // Listeners are cleared before they are added, so repeated Show calls do not stack
        // handlers that would run BuyPackage or ClosePanel more than once per click.
        buy.onClick.RemoveAllListeners();
        close.onClick.RemoveAllListeners();
        close.onClick.AddListener(ClosePanel);
        buy.onClick.AddListener(BuyPackage);

        this.closeCheat.onClick.RemoveAllListeners();
        this.closeCheat.onClick.AddListener(ClosePanel);

        this.buyCheat.onClick.RemoveAllListeners();
        this.buyCheat.onClick.AddListener(BuyPackage);

        packagename.text = package.name;
        // The price comes from SDKManager.GetPrice, the same call BuyPackage charges with.
        price.text = Singleton<SDKManager>.Instance.GetPrice(package)+"元";
        // The opacity is scaled from 0–255 down to 0–1; a value of 128 gives an alpha of about
        // 0.5.
        price.color = new Color(price.color.r, price.color.g, price.color.b, (float)Singleton<SDKManager>.Instance.PriceOpactiy / 255f);
        price.gameObject.SetActive(true);
        describe.text = Singleton<GameMain>.Instance.GetPackage((int)package.PackageID).Describe.ToString();
        // Every existing grid cell is hidden first, so cells from an earlier package with more
        // items do not stay visible.
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            grid.transform.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < package.ItemContent.Count; i++)
        {
            Transform Item = GlobalTools.GetChildInstantiate(i, grid.transform);
            icon = GlobalTools.FindChild<Image>(Item, "Iconimg");
            count = GlobalTools.FindChild<Text>(Item, "count");

            GlobalTools.AddChild(Item.gameObject, grid.transform, 1);
            Item.gameObject.SetActive(true);
            // Hat icons come from hat data. Other items try the atlas by resname and fall back to
            // GameMain.GetSprite if the atlas lookup fails.
            if (package.ItemContent[i].itemType == PackItemType.Hat)
            {
                HelperAtlas.instance.AllSprites.TryGetValue(Singleton<GameMain>.Instance.GetHatDataByID(package.ItemContent[i].ItemID).icon, out sprite);
                icon.sprite = sprite;
            }
            else
            {
                if (HelperAtlas.instance.AllSprites.TryGetValue(Singleton<GameMain>.Instance.GetItem(package.ItemContent[i].ItemID).resname, out sprite))
                {
                    icon.sprite = sprite;
                }
                else
                {
                    string resname = Singleton<GameMain>.Instance.GetItem(package.ItemContent[i].ItemID).resname;
                    icon.sprite = Singleton<GameMain>.Instance.GetSprite(resname);
                }
            }
            // An item count of 3 shows as "X3".
            count.text = "X" + package.ItemContent[i].ItemCount.ToString();
        }
        // Stored so BuyPackage can read the price, currency and type after Show returns.
        pack = package;
        packagename.text = pack.name;
        if (GameController.Instance.IsStarted)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
        SetSDK( Singleton<SDKManager>.Instance.MButtonType,  Singleton<SDKManager>.Instance.IsCheatBuy,  Singleton<SDKManager>.Instance.IsCheatClose,  Singleton<SDKManager>.Instance.PriceOpactiy);

        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// 购买包
    /// </summary>
    void BuyPackage()
    {
        if (Time.timeScale != 1)
        {
            Time.timeScale = 1;
        }
        GameMain.CheckBuyItem(Singleton<SDKManager>.Instance.GetPrice(pack), pack.currency,
            delegate
            {
                // On success the panel hides before the package is saved and its type is
                // broadcast; the shop display refreshes only when a shop controller instance
                // exists.
                this.gameObject.SetActive(false);
                Singleton<GameMain>.Instance.SavePackage(pack.Packtype);
                GameMain.DisPatchWhichPackageBuy(pack.Packtype);
                if (ShopCustomizationController.Instance != null)
                {
                    ShopCustomizationController.Instance.UpdateDisplay();
                }
            },
            () => {
                DebugHelper.LogError("购买失败");
            });
    }

    /// <summary>
    /// 关闭礼包界面
    /// </summary>
    public void ClosePanel()
    {
        if (Time.timeScale != 1)
        {
            Time.timeScale = 1;
        }
        this.gameObject.SetActive(false);
    }
}
