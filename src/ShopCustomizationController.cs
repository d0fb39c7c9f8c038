/*
 * Shows the hat customization grid and keeps the set of unlocked ids in the config list
 * playerPrefsKeyCustomizationsUnlocked, where id 0 is always added. Awake builds one item per
 * Constants.customizations entry, marks the saved current id as selected and sizes the scroll
 * content to fit the rows. While enabled, clicks arrive through EventManager.OnClickCustomization:
 * unlocked items are selected, and coin or pack items go through a confirmation prompt. Unlock and
 * select both write to the config, play item animations or change highlights, and level-based
 * unlocks are applied by CheckUnlockCustoByLevel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ShopCustomizationController : MonoBehaviour {
    public static ShopCustomizationController Instance;
    public GameObject popupNoCoin;
    public GameObject starterPack;
    public GameObject prefab;
    public GameObject contentContainer;
    public Image iconCustomization;
    public Text title;
    public AudioClip soundCustomizationUI;

    private List<CustomizationItemController> _items;
    void Awake() {
        // Guarantees that the list exists and always includes id 0, so the default item can always
        // be selected.
        if (Singleton<GameMain>.Instance.config.playerPrefsKeyCustomizationsUnlocked == null) {
            Singleton<GameMain>.Instance.config.playerPrefsKeyCustomizationsUnlocked = new List<int>();
            Singleton<GameMain>.Instance.config.playerPrefsKeyCustomizationsUnlocked.Add(0);
        }

        if (Singleton<GameMain>.Instance.config.playerPrefsKeyCustomizationsUnlocked != null &&
            !Singleton<GameMain>.Instance.config.playerPrefsKeyCustomizationsUnlocked.Contains(0)) {
            Singleton<GameMain>.Instance.config.playerPrefsKeyCustomizationsUnlocked.Add(0);
        }

        // _items is still null at this point, so this call changes no item.
        UpdateDisplay();
        
        Instance = this;
            
        GridLayoutGroup contentContainerLayout = contentContainer.GetComponent<GridLayoutGroup>();
        // ratio uses the inspector's column count before it is overwritten. With 4 there in
        // portrait, a 1080-wide screen gives cells 1080*0.75/4 = 202.5 pixels square.
        float ratio = 1f / contentContainerLayout.constraintCount;

        float itemSize;
        if (Constants.isVertical) {
            contentContainerLayout.constraintCount = 4;
            itemSize = Screen.width * 0.75f * ratio;
        } else {
            contentContainerLayout.constraintCount = 5;
            itemSize = Screen.width * 0.5f * ratio;
        }

        contentContainerLayout.cellSize = new Vector2(itemSize, itemSize);
        int oldLevel = Singleton<GameMain>.Instance.config.playerPrefsKeyMissionsLevel;
        bool isShopNotifOn = Singleton<GameMain>.Instance.config.playerPrefsKeyMenuShopNotif == 1;
        int currentCid = Singleton<GameMain>.Instance.config.playerPrefsKeyCurrentCustomizationID;
        _items = new List<CustomizationItemController>();
        foreach (CustomizationData datas in Constants.customizations) {
            GameObject gameobj = Instantiate(prefab);
            gameobj.transform.SetParent(contentContainer.transform);
            CustomizationItemController item = gameobj.GetComponent<CustomizationItemController>();
            // When the shop notice is on at mission level 2, item 35 starts locked whatever the
            // saved list says, so OnEnable can play its delayed unlock animation.
            if (datas.id == 35 && isShopNotifOn && oldLevel == 2) {
                item.InitWithDatas(datas, false);
            } else {
            item.InitWithDatas(datas, IsUnlockCustomizationId(datas.id));
                }
            _items.Add(item);
            if (currentCid == datas.id) {
                // Only items already added are updated by this call; the selected item itself is
                // in _items by now, but later items are left as InitWithDatas set them.
                SelectCustomizationById(datas);
            }
        }

        // rows = ceil(count / columns); with 22 items in 4 columns that is 6 rows, and with
        // 200-pixel cells and 10-pixel spacing the content is 6*210-10 = 1250 high.
        double rows =
            Math.Ceiling(Constants.customizations.Length / (float) contentContainerLayout.constraintCount);
        float itemSizeCell = contentContainerLayout.cellSize.y + contentContainerLayout.spacing.y;
        float contentHeight = (float) (rows * itemSizeCell) - contentContainerLayout.spacing.y;

        RectTransform scrollParentRect = contentContainer.transform.parent.GetComponent<RectTransform>();
        RectTransform rect = contentContainer.GetComponent<RectTransform>();
        // The height is set relative to the scroll parent, so with a parent 800 high the example
        // above gives 1250-800 = 450.
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, contentHeight - scrollParentRect.rect.height);
    }

    void Start() {
    }

    void OnEnable() {
        title.text = Localization.GetText("ui.shopCustomizationTitle").ToUpper();
        // Subscribing here and unsubscribing in OnDisable keeps one handler per active period, so
        // repeated openings do not deliver a click twice.
        EventManager.OnClickCustomization += ClickCustomization;
        UpdateDisplay();

        int oldLevel = Singleton<GameMain>.Instance.config.playerPrefsKeyMissionsLevel;
        bool isShopNotifOn = Singleton<GameMain>.Instance.config.playerPrefsKeyMenuShopNotif == 1;

        if (isShopNotifOn && oldLevel == 2) {
            foreach (CustomizationItemController item in _items) {
                if (item.Datas.id == 35) {
                    Animator ani = item.GetComponent<Animator>();
                    ani.enabled = true;
                    ani.SetTrigger("CustomizationUnlockedDelay");
                }
            }
        }
    }

    void OnDisable() {
        EventManager.OnClickCustomization -= ClickCustomization;
    }
    
    /// <summary>
    /// Locked items of level type do nothing when clicked; they unlock only through
    /// CheckUnlockCustoByLevel. Other locked types ask for confirmation first.
    /// </summary>
    private void ClickCustomization(CustomizationData datas) {
        if (IsUnlockCustomizationId(datas.id)) {
            SelectCustomizationById(datas);
        } else if (datas.unlockData.type != UnlockCustoType.level) {
            ProupPromptManager.Instance.Show(string.Format("是否花费{0}金币解锁该帽子？", datas.unlockData.value).ToUpper(),()=> {
                if (datas.unlockData.type == UnlockCustoType.coin) {
                    // CheckBuyItem runs the first callback when the coins are spent and the second
                    // when there are not enough.
                    GameMain.CheckBuyItem(datas.unlockData.value, Currency.Coin, () => {
                        UnlockCustomizationById(datas.id);
                        SelectCustomizationById(datas);
                        HelperPlayFab.instance.AddInventoryItem(datas.playfabID, datas.unlockData.value);   //backup decorate info
                        Singleton<SoundManager>.Instance.PlaySound(soundCustomizationUI, 0.5f);
                        HelperGameAnalytics.NewDesignEvent(string.Concat("shop:unlockCusto:", datas.playfabID));
                    }, () => {
                        ProupPromptManager.Instance.Show("金币不足！");
                    });
                }
                else if (datas.unlockData.type == UnlockCustoType.pack) {
                    // A pack item is unlocked but not selected, unlike a coin purchase.
                    UnlockCustomizationById(datas.id);
                }
                }, null);
        }
    }

    /// <summary>
    /// Adding is skipped when the id is already present or the list is null, but the matching item
    /// still has its z set to -6 and plays the unlock animation.
    /// </summary>
    public void UnlockCustomizationById(int id) {
        if (Singleton<GameMain>.Instance.config.playerPrefsKeyCustomizationsUnlocked != null &&
            !Singleton<GameMain>.Instance.config.playerPrefsKeyCustomizationsUnlocked.Contains(id)) {
            Singleton<GameMain>.Instance.config.playerPrefsKeyCustomizationsUnlocked.Add(id);
        }

        if (_items != null) {
            foreach (CustomizationItemController item in _items) {
                if (item.Datas.id == id) {
                    item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, -6);
                    Animator ani = item.GetComponent<Animator>();
                    ani.enabled = true;
                    ani.SetTrigger("CustomizationUnlocked");
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns false while the list is null, so every item then counts as locked.
    /// </summary>
    public bool IsUnlockCustomizationId(int id) {
        return Singleton<GameMain>.Instance.config.playerPrefsKeyCustomizationsUnlocked != null &&
               Singleton<GameMain>.Instance.config.playerPrefsKeyCustomizationsUnlocked.Contains(id);
    }

    /// <summary>
    /// Saves the id as current. If the atlas has no sprite under the preview key, TryGetValue
    /// leaves iconSprite null and the icon is cleared.
    /// </summary>
    public void SelectCustomizationById(CustomizationData datas) {
        Singleton<GameMain>.Instance.config.playerPrefsKeyCurrentCustomizationID = datas.id;
        
        Sprite iconSprite = null;
        HelperAtlas.instance.AllSprites.TryGetValue(datas.preview, out iconSprite);
        iconCustomization.sprite = iconSprite;

        foreach (CustomizationItemController item in _items) {
            if (item.Datas.id == datas.id) {
                item.SetSelected(true);
            } else {
                item.SetSelected(false);
            }
        }
    }

    /// <summary>
    /// Returns the id of the first entry whose playfabID matches, or -1 when none does.
    /// </summary>
    public static int GetSkinIdByPlayFabId(string skinPlayFabId) {
        foreach (CustomizationData item in Constants.customizations) {
            if (item.playfabID == skinPlayFabId) {
                return item.id;
            }
        }

        return -1;
    }

    public void CheckUnlockCustoByLevel() {
        // A saved level of 0 is raised to 1 and written back, so level checks treat a new player
        // as level 1.
        if (Singleton<GameMain>.Instance.config.playerPrefsKeyMissionsLevel == 0) {
            Singleton<GameMain>.Instance.config.playerPrefsKeyMissionsLevel = 1;
        }
        int level = Singleton<GameMain>.Instance.config.playerPrefsKeyMissionsLevel;

        foreach (CustomizationData item in Constants.customizations) {
            // Unlocks each level item whose required value is at most the current level; at level
            // 5, items needing 3 or 5 unlock and one needing 6 stays locked.
            if (item.unlockData.type == UnlockCustoType.level && level >= item.unlockData.value && !IsUnlockCustomizationId(item.id)) {
                UnlockCustomizationById(item.id);
            }
        }
    }

    /// <summary>
    /// Refreshes every item, then marks the unlocked ones; nothing here locks an item again.
    /// </summary>
    public void UpdateDisplay() {
        int level = Singleton<GameMain>.Instance.config.playerPrefsKeyMissionsLevel;
        bool isShopNotifOn = Singleton<GameMain>.Instance.config.playerPrefsKeyMenuShopNotif == 1;
        if (_items != null) {
            foreach (CustomizationItemController item in _items) {
                item.UpdateDisplay();
                if (IsUnlockCustomizationId(item.Datas.id))
                {
                    item.SetUnlocked();
                }
            }
        }
    }

    public void Refresh() {
        UpdateDisplay();
    }

    public void SetCustomizationsVisible() {
        UpdateDisplay();
    }

    private void DisplayStarterPackPopup() {
        if (starterPack != null) {
            starterPack.SetActive(true);
        }
    }
}
