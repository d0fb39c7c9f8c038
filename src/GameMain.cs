/*
 * Persistent singleton that owns the player's saved data and the static item and package catalogs.
 * Awake loads the sprite atlas and keeps the object across scene loads. Start loads the saved
 * PlayerInforConfig, deserializes the item and package lists from JSON under Resources, and fades
 * the transition canvas in and out before showing the intro. Rewards and purchases flow through
 * CheckBuyItem, SavePackage, SaveProp and SaveHat, which change config; SaveDataManager writes
 * config back on quit and in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

public class GameMain : Singleton<GameMain>
{
    AtlasData atlasdata = null;//图集

    public PackageData packdataList;   //主界面的数据列表

    public ItemBase itembaseList;   //道具的相关信息列表。
    public PlayerInforConfig config;  //数据
    PlayerInforConfig _config;

    CanvasGroup healthTxt;

    public GameObject intro;
    public GameObject loadBird;

    void Awake()
    {

        Debug.Log(Application.persistentDataPath);
        //获取资源文字
        atlasdata = Resources.Load<AtlasData>("AssetConfig/AtlasData");
        DontDestroyOnLoad(this);
        // GameObject.Find only finds active objects, so Awake throws if there is no active object
        // named CanvasTransition or if that object has no CanvasGroup.
        healthTxt = GameObject.Find("CanvasTransition").GetComponent<CanvasGroup>();
    }

    public Sprite GetSprite(string spritename)
    {
        // Returns null both when the atlas asset or its list is missing and when no sprite has the
        // requested name.
        if(atlasdata != null && atlasdata.atlasList != null)
        {
           return atlasdata.atlasList.Find(p => p.name == spritename);
        }
        return null;
    }

    void Start()
    {
        InitializedConfig();
        InitItemBaseList();
        InitPackageBaseList();
        StartCoroutine(DisapperHealth());
    }

    IEnumerator DisapperHealth()
    {
        yield return new WaitForEndOfFrame();
        // Alpha rises by Time.deltaTime each frame, so going from 0 to 1 takes about one second
        // whatever the frame rate. It then holds for one second and falls back over about another
        // second.
        while(healthTxt.alpha <1)
        {
            healthTxt.alpha += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(1f);

        while(healthTxt.alpha>0)
        {
            healthTxt.alpha -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        if(healthTxt.alpha <= 0)
        {
            intro.SetActive(true);
            loadBird.SetActive(true);
            // StopAllCoroutines stops every coroutine running on this behaviour, not only this
            // one.
            StopAllCoroutines();
        }
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            SDKManager.Instance.PlayAds("YOUR_AD_PLACEMENT_ID", null);
            ProupPromptManager.Instance.Show("真的要离开了吗？", () =>
            {
                SaveDataManager.Instance.Save<PlayerInforConfig>(config);
                SDKManager.Instance.QuitGame();
            }, () => {
                Application.CancelQuit();
            });
        }
    }

    string ReadJson<T>()
    {
       // The resource path is built from the type's full name, for example Json/ItemBase for
       // ItemBase in the global namespace. Returns null when no such text asset exists.
       TextAsset jsonTxt = Resources.Load<TextAsset>("Json/" + typeof(T).FullName);
       if (jsonTxt != null) 
       {
            return jsonTxt.text;
       }
        return null;
    }

    void InitItemBaseList()
    {
        // Deserializes only while the field is still null, so a list assigned in the Inspector is
        // kept.
        if(itembaseList == null)
        {
            string jsJson = this.ReadJson<ItemBase>();
           itembaseList = JsonConvert.DeserializeObject<ItemBase>(jsJson);
        }
    }

    void InitPackageBaseList()
    {
        if (packdataList == null)
        {
            string jsJson = this.ReadJson<PackageData>();
            packdataList = JsonConvert.DeserializeObject<PackageData>(jsJson);
        }
    }

    public Item GetItem(int itemID)
    {
        if (itembaseList != null)
        {
            return itembaseList.itemList.Find(p => p.id == itemID);
        }
        return null;
    }
    public Package GetPackage(int packageID)
    {
        if (packdataList != null)
        {
            return packdataList.Data.Find(p => p.PackageID == packageID);
        }
        return null;
    }


    /// <summary>
    /// Reads the singleton instance's config rather than this object's field. Returns true only
    /// when packageList exists and holds an entry of the given PackageType.
    /// </summary>
    public bool ifPackageExit(PackageType packagetype)
    {
        if(Singleton<GameMain>.Instance.config.packageList != null)
        {
            if(Singleton<GameMain>.Instance.config.packageList.Find(p=>p.Packtype == packagetype) != null)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    void InitializedConfig()
    {
        // _config caches the loaded object, so repeated calls reuse the same instance instead of
        // loading again from SaveDataManager.
        if (_config == null)
        {
            _config = SingleTonNoMono<SaveDataManager>.Instance.Get<PlayerInforConfig>();
        }
        config = _config;

        // Guarantees a non-null propList after loading, even when the saved data had none.
        if (config.propList == null)
        {
            config.propList = new List<PropItem>();
        }
    }

    void OnDestroy()
    {
        base.OnDestroy();
        SingleTonNoMono<SaveDataManager>.Instance.Save<PlayerInforConfig>(config);
    }

    public PropItem GetPropData(int ItemID)
    {
        if (config == null || config.propList == null)
        {
            return null;
        }
        return config.propList.Find(p => p.propID == ItemID);
    }
    public BestRoundData GetBestRoundData(int roundID)
    {
        if (config == null || config.playerPrefsKeyBestRound == null)
        {
            return null;
        }
        return config.playerPrefsKeyBestRound.Find(p => p.RoundID == roundID);
    }

    public SkillData GetSkillByID(int skillID)
    {
        // Searches the list twice. A missing skill logs an error and yields null, while a null
        // playerPrefsKeyUpgradesValues list throws.
        if(Singleton<GameMain>.Instance.config.playerPrefsKeyUpgradesValues.Find(p => p.skillID == skillID)!= null)
        {
            return Singleton<GameMain>.Instance.config.playerPrefsKeyUpgradesValues.Find(p => p.skillID == skillID);
        }
        else
        {
            DebugHelper.LogError("索引越界！！"+skillID);
            return null;
        }
    }

    /// <summary>
    /// Keeps at most one entry per RoundID. Any existing entry for data.RoundID is removed and the
    /// new one is appended, so saving round 3 twice leaves a single round 3 entry, at the end of
    /// the list.
    /// </summary>
    public void SetBestRoundData(BestRoundData data)
    {
        if (config == null)
        {
            config = new PlayerInforConfig();
        }

        if (config.playerPrefsKeyBestRound == null)
        {
            config.playerPrefsKeyBestRound = new List<BestRoundData>();
        }

        var find = config.playerPrefsKeyBestRound.Find(p => p.RoundID == data.RoundID);
        if (find != null)
        {
            config.playerPrefsKeyBestRound.Remove(find);
        }

        config.playerPrefsKeyBestRound.Add(data);
    }

    static public void CheckBuyItem(float price, Currency curreny, Action successCall = null,Action failedCall=null,int shopPoint=0)
    {
        switch (curreny)
        {
            case Currency.Coin:
                // The purchase is affordable when price is at most the coin balance. The deduction
                // casts -price to int, so a price of 9.7 removes 9 coins.
                if (price <= Singleton<GameMain>.Instance.config.playerPrefsKeyCoins)
                {
                    EventManager.UpdateCoin((int)-price,false, UpdateCoinType.customization);
                    if (successCall != null)
                    {
                        successCall();
                    }
                }
                else
                {
                    if (failedCall != null)
                    {
                        failedCall();
                    }
                }
                break;
            // The RMB case performs no balance check and invokes successCall directly.
            case Currency.RMB:
                if (successCall != null)
                {
                    successCall();
                }
                break;


        }


        

    }

    
    public void SavePackage(PackageType package)
    {
        // The package is looked up before the None check, so if no package has that id, reading
        // ItemContent throws.
        Package packageData = GetPackage((int)package);
        if(package == PackageType.None)
        {
            return;
        }
        List<GiftItemContent> items = packageData.ItemContent;

        if (config.packageList == null)
        {
            config.packageList = new List<Package>();
        }

        // A package type already recorded in packageList is never granted again.
        if (config.packageList.Find(p => p.Packtype == package) != null)
        {
            return;
        }

        // Only non-repeatable packages are recorded. Repeatable ones pass the check above on every
        // call and can be granted again.
        if (!packageData.IsRepeat)
        {
            config.packageList.Add(packageData);
        }

        foreach (var item in items)
        {
            // Item contents go to SaveProp and Hat contents go to SaveHat; other content types are
            // ignored.
            if (item.itemType == PackItemType.Item)
            {
                SaveProp(item.ItemID, item.ItemCount);
            }

            if(item.itemType == PackItemType.Hat)
            {
                SaveHat(item.ItemID);
            }

        }


    }


    /// <summary>
    /// Adds itemCount to the existing entry for itemID, or creates one, so repeated grants
    /// accumulate. Item 20001 also credits itemCount through EventManager.UpdateCoin: granting
    /// 20001 with a count of 500 adds 500 to that prop entry and passes 500 to UpdateCoin.
    /// </summary>
    public void SaveProp(int itemID,int itemCount)
    {
        int money = config.playerPrefsKeyCoins;
        if (config.propList == null)
        {
            config.propList = new List<PropItem>();
            config.propList.Add(new PropItem() { propID = itemID, propCount = itemCount });

            if(itemID == 20001)
            {
                money = itemCount;
                EventManager.UpdateCoin(money, false, UpdateCoinType.customization);
            }
        }
        else
        {
            if (config.propList.Exists(p => p.propID == itemID))
            {
                config.propList.Find(p => p.propID == itemID).propCount += itemCount;
            }
            else
            {
                config.propList.Add(new PropItem() { propID = itemID, propCount = itemCount });

            }

            if (itemID == 20001)
            {
                money = itemCount;
                EventManager.UpdateCoin(money, false, UpdateCoinType.customization);
            }
        }
    }

    /// <summary>
    /// Does nothing if the hat is already unlocked. Otherwise it unlocks the hat, makes it the
    /// current customization, selects it in the shop when a ShopCustomizationController exists, and
    /// refreshes the shop display.
    /// </summary>
    public void SaveHat(int hatID)
    {
        if (config.playerPrefsKeyCustomizationsUnlocked != null)
        {
            if( config.playerPrefsKeyCustomizationsUnlocked.Contains(hatID))
            {
                return;
            }
        }

        if (config.playerPrefsKeyCustomizationsUnlocked == null)
        {
            config.playerPrefsKeyCustomizationsUnlocked = new List<int>();
            config.playerPrefsKeyCustomizationsUnlocked.Add(hatID);
            config.playerPrefsKeyCurrentCustomizationID = hatID;
            if (ShopCustomizationController.Instance != null)
            {
                ShopCustomizationController.Instance.SelectCustomizationById(GetHatDataByID(hatID));
            }
        }
        else
        {
            config.playerPrefsKeyCustomizationsUnlocked.Add(hatID);
            config.playerPrefsKeyCurrentCustomizationID = hatID;
            if (ShopCustomizationController.Instance != null)
            {
                ShopCustomizationController.Instance.SelectCustomizationById(GetHatDataByID(hatID));
            }
        }

        if (ShopCustomizationController.Instance != null)
        {
            ShopCustomizationController.Instance.UpdateDisplay();
        }

        
    }

    /// <summary>
    /// Returns the default value when Constants.customizations holds no entry with that id.
    /// </summary>
    public CustomizationData GetHatDataByID(int hatID)
    {
        return Array.Find(Constants.customizations,p=>p.id == hatID);

    }

    /// <summary>
    /// These static events live for the whole app, so subscribers must unsubscribe when destroyed.
    /// Each dispatch method checks for null because raising an event with no subscribers would
    /// throw.
    /// </summary>
    public static event Action<bool> DisappearIcon;
    public static void DisPatchDisappearIcon(bool value)
    {
        if(DisappearIcon != null)
        {
            DisappearIcon(value);
        }
    }

    public static event Action<PackageType> WhichPackageBuy;//购买哪种礼包
    public static void DisPatchWhichPackageBuy(PackageType value)
    {
        if(WhichPackageBuy != null)
        {
            WhichPackageBuy(value);
        }
    }

    public static event Action<bool> OverTutorial;
    public static void DisPatchOverTutorial(bool value)
    {
        if(OverTutorial != null)
        {
            OverTutorial(value);
        }
    }

    public class Globant
    {
        public static event Action RefreshData;
        public static void DispatchRefreshData()
        {
            if(RefreshData != null)
            {
                RefreshData();
            }
        }

    }



}
