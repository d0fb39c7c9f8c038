/*
 * Package panel whose close button, registered in Start, deactivates it. BuyGift looks up package
 * 10007 in the game's package data and starts an RMB purchase with the price column that matches
 * the current operator.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProupOnsalePackageControl : MonoBehaviour {
    public Button closePanel;
    /// <summary>
    /// Key into packdataList.Data; a missing entry would make every price lookup in BuyGift throw.
    /// </summary>
    const int packageID = 10007;
	// Use this for initialization
	void Start () {
        closePanel.onClick.AddListener(ClosePanel);
	}

    void ClosePanel()
    {
        this.gameObject.SetActive(false);
    }

    void BuyGift()
    {
        // CM, CU and CT each read their own price field. Any other operator type falls back to the
        // CM price. The trailing argument passed to each call is 0.
        switch (SDKManager.Instance.Operate)
        {
            case OperateType.CM:
                GameMain.CheckBuyItem(Singleton<GameMain>.Instance.packdataList.Data[packageID].CMPrice, Currency.RMB, () =>
                {

                }, () => {
                    // Only the CM branch logs a failed purchase; the other branches ignore both
                    // success and failure.
                    DebugHelper.Log("购买失败!!");
                }, 0);
                break;
            case OperateType.CU:
                GameMain.CheckBuyItem(Singleton<GameMain>.Instance.packdataList.Data[packageID].CUPrice, Currency.RMB, () =>
                {

                }, () =>
                {

                }, 0);
                break;
            case OperateType.CT:
                GameMain.CheckBuyItem(Singleton<GameMain>.Instance.packdataList.Data[packageID].CTPrice, Currency.RMB, () =>
                {

                }, () =>
                {

                }, 0);
                break;
            default:
                GameMain.CheckBuyItem(Singleton<GameMain>.Instance.packdataList.Data[packageID].CMPrice, Currency.RMB, () =>
                {

                }, () =>
                {

                }, 0);
                break;
        }
    }
}
