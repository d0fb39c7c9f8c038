// Stand-in for the GameAnalytics Unity SDK (no server): events are kept in a static list and logged.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start,
        Complete,
        Fail
    }

    public enum GAResourceFlowType
    {
    }

    public enum GAErrorSeverity
    {
    }

    public static class GameAnalytics
    {
        public static readonly List<string> Events = new List<string>();

        static void Add(string e)
        {
            Events.Add(e);
            Debug.Log("GameAnalytics " + e);
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Add("business:" + currency + ":" + amount + ":" + itemType + ":" + itemId + ":" + cartType);
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Add("resource:" + flowType + ":" + currency + ":" + amount + ":" + itemType + ":" + itemId);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
        {
            Add("progression:" + progressionStatus + ":" + progression01 + ":" + progression02 + ":" + progression03 + ":" + score);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Add("design:" + eventName + ":" + eventValue);
        }

        public static void NewDesignEvent(string eventName)
        {
            Add("design:" + eventName);
        }

        public static void NewErrorEvent(GAErrorSeverity severity, string message)
        {
            Add("error:" + severity + ":" + message);
        }

        public static void SetCustomDimension01(string customDimension)
        {
            Add("dimension01:" + customDimension);
        }

        public static void SetCustomDimension02(string customDimension)
        {
            Add("dimension02:" + customDimension);
        }

        public static void SetCustomDimension03(string customDimension)
        {
            Add("dimension03:" + customDimension);
        }
    }
}
