using UnityEngine;

/// <summary>
/// Tracking events; like the game's other analytics, nothing is sent for a player holding 500000
/// coins or more.
/// </summary>
public static class HelperTune
{
    public static void OpenShop()
    {
        Measure("open_shop");
    }

    public static void SpentCredits(int value, string storeItem)
    {
        Measure("spent_credits " + value + " " + storeItem);
    }

    static void Measure(string eventName)
    {
        if (Singleton<GameMain>.Instance.config.playerPrefsKeyCoins < 500000)
        {
            Debug.Log("Tune event: " + eventName);
        }
    }
}
