/*
 * A serializable record of player progress, settings and purchases, with nested types for per-map
 * best results, skill upgrades and owned props. The fields hold the values themselves, not key
 * names. Int fields start at 0 and the List fields have no initializer, so a freshly constructed
 * instance holds null for every list until something fills it, and readers of a new instance must
 * expect null lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerInforConfig
{
    public int playerPrefsKeyIsFirstLaunch = 0;
    public int playerPrefsKeyControls;
    public int playerPrefsKeyMusic;
    public int playerPrefsKeySound;
    public string playerPrefsKeyLanguage;
    public string playerPrefsKeyNotifications;
    public int playerPrefsKeyCoins = 0;
    public int playerPrefsKeyCoinsToRevive;
    /// <summary>
    /// Best results are kept per campaign map as BestRoundData entries rather than as one overall
    /// number.
    /// </summary>
    public List<BestRoundData> playerPrefsKeyBestRound;
    public int playerPrefsKeyLastScore = 0;
    public int playerPrefsKeyLastRound = 0;
    public int playerPrefsKeyLastCoins = 0;
    public int playerPrefsKeyGamesPlayed = 0;
    public int playerPrefsKeyGamesPlayedInSession = 0;
    public string playerPrefsKeyMissionsValues;
    public int playerPrefsKeyMissionsGroup = 0;
    public int playerPrefsKeyMissionsLevel;
    public int playerPrefsKeyCurrentGameModeID = 0;
    public int playerPrefsKeyIsPremium = 0;
    public int playerPrefsKeyCurrentCustomizationID = 0;//当前选择的机体ID
    /// <summary>
    /// Stores whole Package records, so a purchased package can be recognised by any of its fields,
    /// such as Packtype or PackageID.
    /// </summary>
    public List<Package> packageList;//已购买礼包列表
    public List<PropItem> propList;//已获得道具列表
    public List<int> playerPrefsKeyCustomizationsUnlocked;
    public List<SkillData> playerPrefsKeyUpgradesValues;
    public int playerPrefsKeyShareBestScore = 0;
    public int playerPrefsKeyTutoStepByStep = 0;
    public int playerPrefsKeyMenuOptionsNotif;
    public int playerPrefsKeyMenuMissionsNotif;
    public int playerPrefsKeyMenuShopNotif;
    public int playerPrefsKeyMenuUpgradesNotif;
    public int playerPrefsKeyMenuCoinsNotif;
    public int playerPrefsKeyMenuGiftsNotif;
    public int playerPrefsKeyFacebookReward = 0;
    public int playerPrefsKeyTwitterReward = 0;
    public int playerPrefsKeyYouTubeReward = 0;
    public int playerPrefsKeyShareReward = 0;
    public int playerPrefsKeyLinkStoreReward = 0;
    public int playerPrefsKeyWebsiteReward = 0;
    public int playerPrefsKeyCoinsDoubler = 0;
    public int playerPrefsKeySkinVisibility = 0;
    public int playerPrefsKeyStarterPackDisplayed = 0;
    public bool isDoubleCoins = false;
}

[Serializable]
public class BestRoundData
{
    public int RoundID;//战役地图ID
    public int BestRound;//最终波数
    public int BestScore;//最终得分
    public int LastRound;//上一次最终波数
    public int LastScore;//上一次最终得分
    public int LastCoins;//上一次获得金币
    /// <summary>
    /// Play count for this map, starting at 0 when the entry is created.
    /// </summary>
    public int GamePlayed = 0;
}

[Serializable]
public class SkillData
{
    public int skillID;//技能ID
    /// <summary>
    /// Unlock state is stored apart from level, so a skill can carry a level value while still
    /// locked.
    /// </summary>
    public bool IsUnLock;//技能是否解锁
    public int level;//技能等级
}

[Serializable]
public class PropItem
{
    public int propID;//道具ID
    public int propCount;//道具数目
}
