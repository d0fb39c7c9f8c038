using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The PlayFab link of the game. The service is not rebuilt: the game config comes from the default
/// one in Resources Config/DefaultGameConfig (a JSON object of key: value), and the calls that would
/// reach the server are only logged.
/// </summary>
public class HelperPlayFab : Singleton<HelperPlayFab>
{
    public static HelperPlayFab instance
    {
        get { return Instance; }
    }

    public StarterPackManager starterPackInstance
    {
        get { return StarterPackManager.instance; }
    }

    public void LoadDefaultConfig()
    {
        TextAsset asset = Resources.Load<TextAsset>("Config/DefaultGameConfig");
        GameController.config = JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
    }

    public void Initialize()
    {
        Debug.Log("HelperPlayFab: no PlayFab service");
    }

    public void AddInventoryItem(string itemId, int price)
    {
        Debug.Log("HelperPlayFab: AddInventoryItem " + itemId + " " + price + " (no PlayFab service)");
    }

    public void RestorePack(string productId)
    {
        Debug.Log("HelperPlayFab: RestorePack " + productId + " (no PlayFab service)");
    }

    public void ValidatePurchase(string receipt, string signature, string currencyCode, int priceMicro, string productId, string catalogVersion, string storeId)
    {
        Debug.Log("HelperPlayFab: ValidatePurchase " + productId + " (no PlayFab service)");
    }
}
