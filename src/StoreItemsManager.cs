/*
 * Manages the coin shop. It keeps the list of store packs, builds the product identifier array for
 * the platform store, copies pack names, types, promos and prices onto their shop controllers, and
 * handles purchase prompts and completed purchases. InitStore must run before ItemsInitialization,
 * because prices are read from productIdentifiers at the same index as items. Purchase goes
 * through GameMain.CheckBuyItem and EventManager for coin grants, while CompletePurchase sends
 * receipts to HelperPlayFab for validation.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

public class StoreItemsManager : MonoBehaviour
{

    public enum ItemType
    {
        coins, doubler
    }
    [Serializable]
    public class Pack
    {
        public string name;
        public int idPbg;
        public bool isConsumable;
        public string idStore;
        public int count;
        public int promo;
        public bool isBestOffer;
        public bool isBestBuy;
        /// <summary>
        /// The getter resolves the shop controller by using idPbg as an index into
        /// ShopCoinsController's instances, so idPbg must be a valid index there.
        /// </summary>
        public CoinsItemController item { get { return ShopCoinsController.instance.coinsControllerInstances[idPbg]; } set { item = value; } }
        public ItemType type;
    }

    PurchaseData _datas;
    public static StoreItemsManager instance = null;
    static StorePlatformManager storeManager = null;

    [HideInInspector]
    public List<Pack> items;
    [HideInInspector]
    public string[] productIdentifiers;
    public string currencyCodeISO = string.Empty;
    public bool isStoreInited = false;
    public GameObject loader;
    [HideInInspector]
    public GameObject loaderAnim;
    public GameObject noInternetPopup;
    public GameObject animCoins;
    public AudioClip soundCollectCoins;
    public StarterPackManager starterpackManager;

    void Awake()
    {
        instance = this;
        storeManager = GetComponent<StorePlatformManager>();
        // Subscribing to the static event here is paired with unsubscribing in OnDestroy, so the
        // event does not keep calling a destroyed object.
        GameMain.DisappearIcon += GameMain_DisappearIcon;
    }

    void OnDestroy()
    {
        GameMain.DisappearIcon -= GameMain_DisappearIcon;
    }

    void GameMain_DisappearIcon(bool obj)
    {
        
        if (obj)
        {
            if (_datas.id == 6)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }
        else
            gameObject.SetActive(true);
    }

    public void InitStore(int nbOfProducts)
    {
        // One extra slot is reserved for the starter pack. With nbOfProducts 5, the array has 6
        // entries, the items fill indices 0 to 4, and the starter pack id goes to index 5.
        // items.Count must not exceed nbOfProducts; otherwise the starter pack id overwrites an
        // item or the loop writes past the array.
        int nbPackId = nbOfProducts + 1;
        productIdentifiers = new string[nbPackId];
        ProductIDInitialization(nbPackId);
    }

    public static string GetPrice(string productID)
    {
        return storeManager.GetFormattedPrice(productID);
    }

    public static long GetMicroPrice(string productID)
    {
        return storeManager.GetMicroPrice(productID);
    }

    public void ItemsInitialization()
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].item.itemId = items[i].idStore;
            items[i].item.coinsValue.text = items[i].name;
            items[i].type = ItemType.coins;
            // Any store id containing "coinsdoubler" marks the pack as a doubler; all other packs
            // are coin packs.
            if (items[i].item.itemId.Contains("coinsdoubler"))
                items[i].type = ItemType.doubler;

            if (items[i].promo > 0)
            {
                items[i].item.DisplayPromo(items[i].promo);
            }
            // Each price lookup is guarded separately, so one unknown product does not stop the
            // remaining packs from being set up.
            try
            {
                items[i].item.priceValue.text = GetPrice(productIdentifiers[i]);
            }
            catch
            {
                DebugHelper.LogError("Problem happens with store prices :: " + productIdentifiers[i]);
            }

            if ((items[i].isBestOffer || items[i].isBestBuy))
            {
                items[i].item.DisplayOffer(items[i].isBestOffer, items[i].isBestBuy);
            }
        }
    }

    void ProductIDInitialization(int nbOfProducts)
    {
        for (int i = 0; i < items.Count; i++)
        {
            productIdentifiers[i] = items[i].idStore;
        }
        productIdentifiers[nbOfProducts - 1] = HelperPlayFab.instance.starterPackInstance.starterPackId;
    }

    public void Purchase(string iDStore)
    {
        
        // Matches the identifier against the numeric id, the Android id or the iOS id of each
        // entry in Constants.purchases.
        var data = Array.Find(Constants.purchases, p => p.id.ToString() == iDStore || p.androidId == iDStore || p.iosId == iDStore);
        // Identifier "6" takes a separate path. Time is paused if GameController reports
        // IsStarted, and a confirmed purchase sets isDoubleCoins and dispatches DisappearIcon with
        // that value.
        if (iDStore == "6")
        {
            if (GameController.Instance.IsStarted)
            {
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = 1;
            }

            ProupPromptManager.Instance.Show(string.Format("是否花费{0}元购买双倍金币增益？购买后永久享受特权，在游戏结算时得到双倍金币收益~~", 10), () =>
            {

                GameMain.CheckBuyItem(10, Currency.RMB, () =>
                {

                    Singleton<GameMain>.Instance.config.isDoubleCoins = true;
                    GameMain.DisPatchDisappearIcon(Singleton<GameMain>.Instance.config.isDoubleCoins);

                }, () =>
                {
                    Time.timeScale = 1;
                    DebugHelper.LogError("支付失败！！");
                },0);
            }, null);

        }
        else
        {
            ProupPromptManager.Instance.Show(string.Format("是否花费{0}元购买{1}金币？", data.price, data.value), () => {

                // The identifier is checked again inside the confirm callback, and nothing is
                // granted when no purchase matches.
                bool isExist = Array.Exists(Constants.purchases, p => p.id.ToString() == iDStore || p.androidId == iDStore || p.iosId == iDStore);
                if (!isExist)
                {
                    return;
                }
                GameMain.CheckBuyItem(data.price, Currency.RMB, () =>
                {
                    int number = 0;
                    // A value containing "x" passes the current coin balance to UpdateCoin. Any
                    // other value must parse as an int, or int.Parse throws.
                    if (data.value.Contains("x"))
                    {
                        number = Singleton<GameMain>.Instance.config.playerPrefsKeyCoins;
                    }
                    else
                    {
                        number = int.Parse(data.value);
                    }
                    EventManager.UpdateCoin(number, false, UpdateCoinType.customization);
                }, null);
            }, null);

        }
    }

    public IEnumerator ActiveLoader()
    {
        DebugHelper.Log("active loader");
        loader.SetActive(true);
        yield return new WaitForSeconds(15f);
        loader.SetActive(false);
    }

    public IEnumerator UnactiveLoader()
    {
        loader.SetActive(false);
        yield return null;
    }

    public void CompletePurchase(string productId, bool isRestored = false, string receipt = "", string signature = "")
    {
        int priceMicro = 0;
        long priceMicroLong = GetMicroPrice(productId);
        // Store prices are in micro-units, so dividing by 10000 gives hundredths: 4,990,000 micros
        // becomes 499.
        priceMicro = (int)(priceMicroLong / 10000);

        DebugHelper.Log(">> Complete purchase " + productId + " **#" + priceMicro + "##"+ currencyCodeISO+"#");

        if (productId.Contains("starterpack1"))
        {
            if (!isRestored)
            {
                HelperPlayFab.instance.ValidatePurchase(receipt, signature, currencyCodeISO, priceMicro, productId, "StarterPack", "StarterPackStore");
            }
            else
            {
                HelperPlayFab.instance.RestorePack(productId);
            }
        }
        else
        {
            Pack currentCoinsPack = new Pack();
            // If several packs share the id, the last one wins. If none matches, the fresh Pack
            // keeps the enum default, coins, and is treated as a coin pack.
            foreach (Pack pack in items)
            {
                if (pack.idStore == productId)
                {
                    currentCoinsPack = pack;
                }
            }

            if (currentCoinsPack.type == ItemType.coins)
            {
                animCoins.SetActive(true);
                animCoins.GetComponent<Animator>().SetTrigger("WinCoin");
                Singleton<SoundManager>.Instance.PlaySound(soundCollectCoins);
                HelperPlayFab.instance.ValidatePurchase(receipt, signature, currencyCodeISO, priceMicro, productId, "CoinsPack", "BranotroStore");
            }
            else if (currentCoinsPack.type == ItemType.doubler)
            {
                HelperPlayerPrefs.SetInt("ppKeyCoinsDoubler", 2);
                HelperPlayFab.instance.ValidatePurchase(receipt, signature, currencyCodeISO, priceMicro, productId, "DoublerPack", "BranotroStore");
            }
        }
    }
}
