using UnityEngine;

public class HelperGameAnalytics : MonoBehaviour
{
    /// <summary>
    /// Coin balance at or above which no events are sent to GameAnalytics.
    /// </summary>
    static int coinsLimit = 500000; 

    #region GA

    /// <summary>
    /// Buy item
    /// </summary>
    /// <param name="currency">USD.</param>
    /// <param name="amount">Price of the item.</param>
    /// <param name="itemType">Store item.</param>
    /// <param name="itemId">Item coins.</param>
    /// <param name="cartType">Coins shop or level shop.</param>
    /// <param name="receipt">Receip.</param>
    /// <param name="signature">Signature.</param>
    public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
    {
        // Every event method here is skipped for a player holding 500000 coins or more, so those
        // players never show up in any event stream.
        if(Singleton<GameMain>.Instance.config.playerPrefsKeyCoins < coinsLimit)
        {
            // Sends a Google Play business event, passing through the receipt and signature.
            GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay(currency, amount, itemType, itemId, cartType, receipt, signature);
        }
    }

    /// <summary>
    /// New resource event, sink or source
    /// </summary>
    /// <param name="flowType">Sink or source.</param>
    /// <param name="currency">Currency.</param>
    /// <param name="amount">Amount.</param>
    /// <param name="itemType">Item type Store or level</param>
    /// <param name="itemId">Item identifier.Item Over level / title of item bought.</param>
    public static void NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
    {
        if(Singleton<GameMain>.Instance.config.playerPrefsKeyCoins < coinsLimit)
        {
            // amount is passed as a float, while the business event takes an int.
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(flowType, currency, amount, itemType, itemId);
        }
    }

    /// <summary>
    /// New gameplay event for each stages and score
    /// </summary>
    /// <param name="progressionStatus">Progression.</param>
    /// <param name="progression01">Normal modes</param>
    /// <param name="progression02">Stage / level.</param>
    /// <param name="progression03">Type of level.</param>
    /// <param name="score">Score.</param>
    public static void NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
    {
        if(Singleton<GameMain>.Instance.config.playerPrefsKeyCoins < coinsLimit)
        {
            // The score goes with up to three progression strings.
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(progressionStatus, progression01, progression02, progression03, score);
        }
    }

    /// <summary>
    /// Track event value for analytics
    /// </summary>
    /// <param name="eventName"></param>
    /// <param name="eventValue"></param>
    public static void NewDesignEvent(string eventName, float eventValue)
    {
        if(Singleton<GameMain>.Instance.config.playerPrefsKeyCoins < coinsLimit)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName, eventValue);
        }
    }

    /// <summary>
    /// Track event for analytics
    /// </summary>
    /// <param name="eventName"></param>
    public static void NewDesignEvent(string eventName)
    {
        // Every free-coins click event from the shop goes through this gate.
        if(Singleton<GameMain>.Instance.config.playerPrefsKeyCoins < coinsLimit)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName);
        }
    }

    /// <summary>
    /// Track new error event
    /// </summary>
    /// <param name="severity">Severity.</param>
    /// <param name="message">Message.</param>
    public static void NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity severity, string message)
    {
        if(Singleton<GameMain>.Instance.config.playerPrefsKeyCoins < coinsLimit)
        {
            GameAnalyticsSDK.GameAnalytics.NewErrorEvent(severity, message);
        }
    }

    /// <summary>
    /// Track the image key(s) on the popup page 
    /// </summary>
    /// <param name="customDimension"></param>
    public static void SetCustomDimension01(string customDimension)
    {
        // The custom dimension setters ignore the coin check and always forward the value.
        GameAnalyticsSDK.GameAnalytics.SetCustomDimension01(customDimension);
    }

    public static void SetCustomDimension02(string customDimension)
    {
        GameAnalyticsSDK.GameAnalytics.SetCustomDimension02(customDimension);
    }

    public static void SetCustomDimension03(string customDimension)
    {
        GameAnalyticsSDK.GameAnalytics.SetCustomDimension03(customDimension);
    }

    #endregion
}
