using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One hat tile of the shop: its icon, a lock with the price (coins) or level while locked, and a
/// frame when worn. A click goes to ShopCustomizationController through EventManager.
/// </summary>
public class CustomizationItemController : MonoBehaviour
{
    public Image icon;
    public GameObject lockIcon;
    public GameObject selectedFrame;
    public Text priceText;

    private CustomizationData _datas;
    private bool _isUnlocked;

    public CustomizationData Datas
    {
        get { return _datas; }
    }

    public void InitWithDatas(CustomizationData datas, bool isUnlocked)
    {
        _datas = datas;
        _isUnlocked = isUnlocked;
        SetSelected(false);
        UpdateDisplay();
    }

    public void SetSelected(bool selected)
    {
        selectedFrame.SetActive(selected);
    }

    public void SetUnlocked()
    {
        _isUnlocked = true;
        UpdateDisplay();
    }

    public void UpdateDisplay()
    {
        Sprite sprite = null;
        HelperAtlas.instance.AllSprites.TryGetValue(_datas.icon, out sprite);
        icon.sprite = sprite;

        lockIcon.SetActive(!_isUnlocked);
        priceText.gameObject.SetActive(!_isUnlocked && _datas.unlockData.type != UnlockCustoType.pack);
        if (_datas.unlockData.type == UnlockCustoType.level)
            priceText.text = Localization.GetText("ui.homeMissionsLevel").ToUpper() + " " + _datas.unlockData.value;
        else
            priceText.text = _datas.unlockData.value.ToString();
    }

    public void ItemClicked()
    {
        EventManager.ClickCustomization(_datas);
    }
}
