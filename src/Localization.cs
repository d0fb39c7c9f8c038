using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Texts by key for the saved language, from Resources Localization/&lt;language&gt; (a JSON object of
/// key: text). A missing key gives the key itself.
/// </summary>
public class Localization : Singleton<Localization>
{
    static Dictionary<string, string> _texts;

    public static string GetText(string key)
    {
        if (_texts == null)
        {
            Synchronize();
        }
        string text;
        return _texts.TryGetValue(key, out text) ? text : key;
    }

    public static string GetTextWithValues(string key, params object[] values)
    {
        return string.Format(GetText(key), values);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _texts = null;
    }

    public string GetTextByKey(string key)
    {
        return GetText(key);
    }

    /// <summary>
    /// Loads the texts of config.playerPrefsKeyLanguage, first setting it to the first enabled
    /// language when unset.
    /// </summary>
    public static void Synchronize()
    {
        PlayerInforConfig config = Singleton<GameMain>.Instance.config;
        if (string.IsNullOrEmpty(config.playerPrefsKeyLanguage))
        {
            config.playerPrefsKeyLanguage = Constants.enableLanguages[0];
        }
        TextAsset asset = Resources.Load<TextAsset>("Localization/" + config.playerPrefsKeyLanguage);
        _texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
    }
}
