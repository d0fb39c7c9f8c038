/*
 * Shows the coin shop: a grid of purchase items built from Constants.purchases, plus package
 * buttons that open a package through SDKManager. Awake looks up the buttons by child name and
 * subscribes to two static GameMain events, and OnDestroy removes both subscriptions. A package
 * button is hidden when GameMain reports that package as bought, or when ifPackageExit returns
 * true on enable. Start builds the grid once and publishes the static instance, so both wait until
 * the panel is first active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopCoinsController : MonoBehaviour
{
    public static ShopCoinsController instance = null;
    public static StorePlatformManager billingManager;

    public GameObject prefab;
    public GameObject contentContainer;
    public Text title;

    private string[] productIdentifiers;

    private Button btnOnsale;
    private Button btnNewPlayer;
    private Button btnConfirm;

    private Button btnMagichat;
    private Button btnSuperpanda;

    private PurchaseData doubleCoinIcon;
    private GameObject gameobj;

    public List<CoinsItemController> coinsControllerInstances;

    /// <summary>
    /// Valid only after Start has filled the list, and only for indices below
    /// Constants.purchases.Length.
    /// </summary>
    public CoinsItemController GetCoinsControllerInstance(int idPbg)
    {
        return coinsControllerInstances[idPbg];
    }
    void Awake()
    {
        btnConfirm = GlobalTools.FindChild<Button>(transform, "confirmPackage");
        btnOnsale = GlobalTools.FindChild<Button>(transform, "onsalePackage");
        btnMagichat = GlobalTools.FindChild<Button>(transform, "magichatPackage");
        btnSuperpanda = GlobalTools.FindChild<Button>(transform, "superpandaPackage");
        btnNewPlayer = GlobalTools.FindChild<Button>(transform, "newplayerPackage");

        GameMain.WhichPackageBuy += GameMain_WhichPackageBuy;
        GameMain.DisappearIcon += GameMain_DisappearIcon;

        // The panel named shop_panel_coins hides itself right away, so its Start runs only when
        // something activates it later.
        if (transform.name.Equals("shop_panel_coins"))
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// doubleCoinIcon and gameobj hold the last purchase data and the last item created in Start,
    /// so this can only hide that final item, and only when its id is 6 and the flag is true.
    /// </summary>
    private void GameMain_DisappearIcon(bool obj)
    {
        if (doubleCoinIcon.id == 6 && obj)
        {
            gameobj.SetActive(false);
        }
    }

    /// <summary>
    /// Each purchased package hides its own button; buttons already inactive in the hierarchy are
    /// left alone.
    /// </summary>
    private void GameMain_WhichPackageBuy(PackageType obj)
    {
        if (obj == PackageType.OnSale && btnOnsale.gameObject.activeInHierarchy)
        {
            btnOnsale.gameObject.SetActive(false);
        }
        if (obj == PackageType.MagicHat && btnMagichat.gameObject.activeInHierarchy)
        {
            btnMagichat.gameObject.SetActive(false);
        }

        if (obj == PackageType.SuperPanda && btnSuperpanda.gameObject.activeInHierarchy)
        {
            btnSuperpanda.gameObject.SetActive(false);
        }

        if (obj == PackageType.NewPlayer && btnNewPlayer.gameObject.activeInHierarchy)
        {
            btnNewPlayer.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        GameMain.WhichPackageBuy -= GameMain_WhichPackageBuy;
        GameMain.DisappearIcon -= GameMain_DisappearIcon;
    }

    void Start()
    {
        instance = this;
 
        btnConfirm.onClick.AddListener(() =>
        {
            SDKManager.OpenPackage(PackageType.Confirm);
        });

        btnOnsale.onClick.AddListener(() =>
        {
            SDKManager.OpenPackage(PackageType.OnSale);
        });
        btnMagichat.onClick.AddListener(() =>
        {
            SDKManager.OpenPackage(PackageType.MagicHat);
        });
        btnSuperpanda.onClick.AddListener(() =>
        {

            SDKManager.OpenPackage(PackageType.SuperPanda);
        });
        btnNewPlayer.onClick.AddListener(() =>
        {
            SDKManager.OpenPackage(PackageType.NewPlayer);
        });


        // ratio is read before constraintCount is set to 3, so cell size follows the count set in
        // the inspector. With 3 there, a 1920-wide landscape screen gives cells 1920*0.47/3 =
        // 300.8 wide and 240.64 high.
        GridLayoutGroup contentContainerLayout = contentContainer.GetComponent<GridLayoutGroup>();
        float ratio = 1f / contentContainerLayout.constraintCount;

        float itemWidth, itemHeight;

        if (Constants.isVertical)
        {
            contentContainerLayout.constraintCount = 3;
            itemWidth = Screen.width * ratio;
            itemHeight = Screen.height * ratio;
        }
        else
        {
            contentContainerLayout.constraintCount = 3;
            itemWidth = Screen.width * 0.47f * ratio;
            itemHeight = itemWidth * 0.80f;
        }

        contentContainerLayout.cellSize = new Vector2(itemWidth, itemHeight);

        int index = 0;

        foreach (PurchaseData datas in Constants.purchases)
        {
            gameobj = Instantiate(prefab);
            gameobj.transform.SetParent(contentContainer.transform);
            CoinsItemController coinsController = gameobj.GetComponent<CoinsItemController>();
            coinsController.InitWithDatas(datas);
            coinsControllerInstances.Add(coinsController);

            // Only the first StoreItemsManager.items.Count items get an itemId, numbered from "1";
            // any later item keeps the prefab's value.
            if (index < StoreItemsManager.instance.items.Count)
            {
                coinsController.itemId = (index + 1).ToString();
            }

            index++;
            doubleCoinIcon = datas;

        }
        // Called after the loop so that doubleCoinIcon and gameobj already point at the last item
        // when the current isDoubleCoins flag is passed on.
        GameMain.DisPatchDisappearIcon(Singleton<GameMain>.Instance.config.isDoubleCoins);
        if (GameLoader.instance.CheckInternetConnection())
        {
        }

    }
    void GameMain_DisappearIcon()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Runs on every activation, so packages bought while the panel was closed are hidden again
    /// before it is shown.
    /// </summary>
    void OnEnable()
    {
        if (Singleton<GameMain>.Instance.ifPackageExit(PackageType.NewPlayer))
        {
            btnNewPlayer.gameObject.SetActive(false);
        }

        if (Singleton<GameMain>.Instance.ifPackageExit(PackageType.OnSale))
        {
            btnOnsale.gameObject.SetActive(false);
        }

        if (Singleton<GameMain>.Instance.ifPackageExit(PackageType.MagicHat))
        {
            btnMagichat.gameObject.SetActive(false);
        }

        if (Singleton<GameMain>.Instance.ifPackageExit(PackageType.SuperPanda))
        {
            btnSuperpanda.gameObject.SetActive(false);
        }

        title.text = Localization.GetText("ui.shopCoinsTitle").ToUpper();

        HelperTune.OpenShop();
    }
}
