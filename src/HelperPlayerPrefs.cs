/*
 * Maps an int preference key to a saved field by reflection, and falls back to PlayerPrefs when no
 * field matches. Field removes "ppKey" from the key. It then checks the rest against the config
 * names, and after that against the per-mode prefixes followed by a mode number. It returns the
 * field together with the object that holds it. GetInt reads that field, so defaultValue only
 * applies to keys without a field. SetInt writes the field and saves the whole config before it
 * writes PlayerPrefs.
 */
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Int preferences by key. A key that names a saved PlayerInforConfig value reads and writes that
/// value and saves it (ppKeyMissionsLevel is playerPrefsKeyMissionsLevel; ppKeyBestRound2 is BestRound
/// of the BestRoundData of mode 2). Every key is also written to PlayerPrefs, so HasKey sees it.
/// </summary>
public static class HelperPlayerPrefs
{
    static readonly string[] _configKeys = { "CurrentGameModeId", "MissionsLevel", "StarterPackDisplayed", "IsPremium", "GamesPlayedInSession", "MenuShopNotif", "MenuUpgradesNotif", "CoinsDoubler" };
    static readonly string[] _modeKeys = { "BestRound", "BestScore", "LastRound", "LastScore", "LastCoins", "GamesPlayed" };

    public static int GetInt(string key)
    {
        return GetInt(key, 0);
    }

    public static int GetInt(string key, int defaultValue)
    {
        object target;
        FieldInfo field = Field(key, out target);
        return field != null ? (int)field.GetValue(target) : PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        object target;
        FieldInfo field = Field(key, out target);
        if (field != null)
        {
            field.SetValue(target, value);
            SingleTonNoMono<SaveDataManager>.Instance.Save(Singleton<GameMain>.Instance.config);
        }
        PlayerPrefs.SetInt(key, value);
    }

    static FieldInfo Field(string key, out object target)
    {
        string name = key.Replace("ppKey", "");
        target = Singleton<GameMain>.Instance.config;
        if (Array.IndexOf(_configKeys, name) >= 0)
        {
            // IgnoreCase lets the key's casing differ from the field name. If no such field
            // exists, the result is null and the key is handled through PlayerPrefs only.
            return typeof(PlayerInforConfig).GetField("playerPrefsKey" + name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        }
        foreach (string modeKey in _modeKeys)
        {
            int mode;
            // For "ppKeyBestRound2", the name is "BestRound2" and the suffix "2" parses to mode 2.
            // A bare "BestRound" has an empty suffix, so TryParse fails and nothing matches.
            if (name.StartsWith(modeKey) && int.TryParse(name.Substring(modeKey.Length), out mode))
            {
                target = Singleton<GameMain>.Instance.GetBestRoundData(mode);
                if (target == null)
                {
                    // A mode with no record gets a new one with its RoundID, stored at once so
                    // later reads and writes reach the same object.
                    target = new BestRoundData { RoundID = mode };
                    Singleton<GameMain>.Instance.SetBestRoundData((BestRoundData)target);
                }
                // "GamesPlayed" becomes the field name "GamePlayed"; every other prefix is used as
                // it is.
                return typeof(BestRoundData).GetField(modeKey.Replace("Games", "Game"));
            }
        }
        return null;
    }
}
