using System;

public static class EventManager
{
    public static event Action<int, bool, UpdateCoinType> OnUpdateCoin;
    public static event Action<string, bool> OnMenuNotif;
    public static event Action<CustomizationData> OnClickCustomization;
    public static event Action<MissionData> OnClickMission;

    /// <summary>
    /// Adds value (negative to spend) to the saved coins, never going below zero, saves, then tells
    /// the listeners. There is no server, so updatePlayfab changes nothing.
    /// </summary>
    public static void UpdateCoin(int value, bool updatePlayfab, UpdateCoinType type)
    {
        PlayerInforConfig config = Singleton<GameMain>.Instance.config;
        config.playerPrefsKeyCoins = Math.Max(0, config.playerPrefsKeyCoins + value);
        SingleTonNoMono<SaveDataManager>.Instance.Save(config);
        if (OnUpdateCoin != null)
        {
            OnUpdateCoin(value, updatePlayfab, type);
        }
    }

    public static void MenuNotif(string notifId, bool state)
    {
        if (OnMenuNotif != null)
        {
            OnMenuNotif(notifId, state);
        }
    }

    public static void ClickCustomization(CustomizationData datas)
    {
        if (OnClickCustomization != null)
        {
            OnClickCustomization(datas);
        }
    }

    public static void ClickMission(MissionData mission)
    {
        if (OnClickMission != null)
        {
            OnClickMission(mission);
        }
    }
}
