/*
 * Tests that drive the game with scripted commands such as "wait", "click" and "key", then check
 * the loaded tables and config, the home screen text, the quit prompt and the saved player file.
 * Two tests write prefs values after the first start, call Start() again and wait, so their checks
 * see values read during a fresh start.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : Play
{
    [Fact]
    public void StartLoadsTablesConfigAndShowsHome()
    {
        Do("wait 3");
        Assert.NotNull(GameMain.Instance.itembaseList.itemList.Find(i => i.id == 20002));
        Assert.NotNull(GameMain.Instance.GetPackage((int)PackageType.SuperPanda));
        Assert.True(GameController.config.ContainsKey("GAMES_BEFORE_STARTERPACK"));
        Assert.True(GameController.config.ContainsKey("ROUND_21"));
        Assert.True(File.Exists(Path.Combine(Data, "PlayerInforConfig.txt")));
        Assert.Contains("TAP TO PLAY", Show("home_panel"));
    }

    [Fact]
    public void HomeShowsRecordsOfTheSaveAndTapStartsAGame()
    {
        Do("wait 3");
        // The keys ending in 1 match the "Round 7" text below and RoundID == 1 in the last test.
        HelperPlayerPrefs.SetInt("ppKeyBestScore1", 4321);
        HelperPlayerPrefs.SetInt("ppKeyBestRound1", 7);
        HelperPlayerPrefs.SetInt("ppKeyGamesPlayed1", 2);
        Start();
        Do("wait 3");
        string home = Show("home_panel");
        Assert.Contains("Best score : 4321 (Round 7)", home);
        Assert.Contains("Games played : 2", home);
        Do("click home_btn_play", "wait 2");
        Assert.True(GameController.Instance.IsStarted);
    }

    [Fact]
    public void EscapeAsksAndYesSavesAndQuits()
    {
        Do("wait 3", "key Escape", "wait 1");
        Assert.Contains("back_txt_message", Show());
        // Choosing "later" must close the prompt without quitting, so the message element is gone
        // afterwards.
        Do("click back_btn_later", "wait 1");
        Assert.False(EngineHost.HasQuit);
        Assert.DoesNotContain("back_txt_message", Show());
        // Coins are set on Config just before quitting, so finding 77 in the file shows that the
        // quit path saves the current Config.
        Config.playerPrefsKeyCoins = 77;
        Do("key Escape", "wait 1", "click back_btn_buynow", "wait 1");
        Assert.True(EngineHost.HasQuit);
        Assert.Contains("\"playerPrefsKeyCoins\":77", File.ReadAllText(Path.Combine(Data, "PlayerInforConfig.txt")));
    }

    [Fact]
    public void PrefsKeysAndSaveFieldsAreOneValue()
    {
        Do("wait 3");
        HelperPlayerPrefs.SetInt("ppKeyBestRound1", 5);
        HelperPlayerPrefs.SetInt("ppKeyMissionsLevel", 3);
        HelperPlayerPrefs.SetInt("ppKeyStarterPackDisplayed", 1);
        // Coins go through EventManager rather than prefs, and the restart checks both the Config
        // field and the menu text.
        EventManager.UpdateCoin(40, false, UpdateCoinType.game);
        Start();
        Do("wait 3");
        Assert.Equal(5, Config.playerPrefsKeyBestRound.Find(b => b.RoundID == 1).BestRound);
        Assert.Equal(3, Config.playerPrefsKeyMissionsLevel);
        Assert.Equal(1, Config.playerPrefsKeyStarterPackDisplayed);
        Assert.Equal(40, Config.playerPrefsKeyCoins);
        Assert.Contains("40", Show("menu_coins"));
    }
}
