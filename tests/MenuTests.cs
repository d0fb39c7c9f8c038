/*
 * Drives the menus of a running game through host command strings and checks what each screen
 * shows and what the config stores. xUnit makes a new instance for each test, and Play's
 * constructor starts the game on that instance's own data folder, so every test begins at the
 * start screen. PlayToDeath and PlayAgainToDeath reach the end screen by sending collisions
 * straight to the player controller and then killing the player. The waits in the command lists
 * matter, because several screens fill in or animate only after a delay.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    // Switches the tutorial off in the options, starts a game, lets pandas and coins reach the
    // player, then the player drops out of the screen; the end screen opens about 2 s later.
    void PlayToDeath(int pandas, int coins)
    {
        Do("wait 3", "click home_btn_options", "click options_btn_tuto", "click options_btn_back");
        PlayAgainToDeath(pandas, coins);
    }

    /// <summary>
    /// Starts a game from home without touching the options, so a test can call it again after
    /// returning home. Every collision is reported at the origin, and the death follows at once, so
    /// the scores the tests assert come only from these counts.
    /// </summary>
    void PlayAgainToDeath(int pandas, int coins)
    {
        Do("click home_btn_play", "wait 2", "click popup_missions_btn_play", "wait 1");
        for (int i = 0; i < pandas; i++)
            PlayerController.Instance.Collision(ItemType.Panda, Vector3.zero);
        for (int i = 0; i < coins; i++)
            PlayerController.Instance.Collision(ItemType.Coin, Vector3.zero);
        PlayerController.Instance.DeadOutOfScreen();
    }

    /// <summary>
    /// True when any object with that name is active in the hierarchy. A name that matches no
    /// object also counts as inactive.
    /// </summary>
    static bool Active(string name)
    {
        return EngineHost.AllObjects().Any(g => g.name == name && g.activeInHierarchy);
    }

    /// <summary>
    /// Takes the first object of that name, active or not. First throws when there is no match, and
    /// an object without an Image makes Sprite fail on null.
    /// </summary>
    static Image Img(string name)
    {
        return EngineHost.AllObjects().First(g => g.name == name).GetComponent<Image>();
    }

    static string Sprite(string name)
    {
        return Img(name).sprite.name;
    }

    [Fact]
    public void EndScreenShowsResultsThenCoinsUnlockHome()
    {
        // Three pandas and five coins give a score of 6. With no best stored yet, 6 is also the
        // best, so the best icon shows.
        PlayToDeath(3, 5);
        // The end screen opens about 2 s after the death, so 2.2 s lands just after it. The
        // asserts that follow show that the panel is still up after this first home click.
        Do("wait 2.2", "click end_btn_home", "wait 0.5");
        string end = Show("end_panel");
        Assert.Contains("Score : 6", end);
        Assert.Contains("Best score : 6", end);
        // The coin text starts at 0 and counts up to the 5 collected over the next second. By then
        // the total is stored in config.
        Assert.Contains("end_coins_txt: 0", end);
        Assert.True(Active("end_best_icon"));
        Do("wait 1");
        Assert.Contains("end_coins_txt: 5", Show("end_panel"));
        Assert.Equal(5, Config.playerPrefsKeyCoins);
        Do("click end_btn_home", "wait 1");
        string home = Show("home_panel");
        // The home panel repeats the best score with its round and counts this single game.
        Assert.Contains("Best score : 6 (Round 1)", home);
        Assert.Contains("Games played : 1", home);
        Assert.False(Active("end_panel"));
    }

    [Fact]
    public void EndScreenReplayStartsAGameAndShopOpensTheShop()
    {
        PlayToDeath(0, 0);
        // The 3.5 s wait lets the end screen finish opening before replay. Replay goes back to the
        // missions popup rather than straight into play.
        Do("wait 3.5", "click end_btn_replay", "wait 3");
        Assert.False(Active("end_panel"));
        Assert.Contains("PLAY", Show("popup_missions"));
        Do("click popup_missions_btn_play", "wait 1");
        Assert.True(GameController.Instance.IsStarted);
        PlayerController.Instance.DeadOutOfScreen();
        Do("wait 3.5", "click end_btn_shop", "wait 1");
        Assert.False(Active("end_panel"));
        Assert.Contains("shop_txt_title: HATS", Show("shop_panel"));
        // Two games have started in this test, the first and the replay. The counter is read
        // straight from player prefs.
        Assert.Equal(2, HelperPlayerPrefs.GetInt("ppKeyGamesPlayed1"));
    }

    [Fact]
    public void EndScreenKeepsTheBestUnlessBeatenAndOffersTheStarterPackOnce()
    {
        Do("wait 3");
        // Seeds a best of 6 at round 4 and two games played, so the next game is the third. The
        // asserts below show the starter pack being offered at that point.
        HelperPlayerPrefs.SetInt("ppKeyBestScore1", 6);
        HelperPlayerPrefs.SetInt("ppKeyBestRound1", 4);
        HelperPlayerPrefs.SetInt("ppKeyGamesPlayed1", 2);
        // Three pandas score 6, which ties the stored 6 rather than beating it. The best score,
        // its round and the best icon therefore stay unchanged.
        PlayToDeath(3, 0);
        Do("wait 2.2");
        Assert.Contains("Best score : 6", Show("end_panel"));
        Assert.False(Active("end_best_icon"));
        Assert.Equal(4, HelperPlayerPrefs.GetInt("ppKeyBestRound1"));
        Text starter = EngineHost.AllObjects().First(g => g.name == "starter_title").GetComponent<Text>();
        // The title is still empty when the end screen opens, although the displayed flag is
        // already set. The text arrives about 1.2 s later.
        Assert.Equal("", starter.text);
        Assert.Equal(1, Config.playerPrefsKeyStarterPackDisplayed);
        Do("wait 1.2");
        Assert.Equal(Localization.GetText("ui.popupStarterPackTitle").ToUpper(), starter.text);
        // Clearing the text lets the last check prove that the title is not filled again in the
        // next game.
        starter.text = "";
        Do("click end_btn_home", "wait 1");
        // Four pandas score 10 and beat 6, so the best and its icon update while the starter pack
        // is not offered again.
        PlayAgainToDeath(4, 0);
        Do("wait 3.5");
        Assert.Contains("Best score : 10", Show("end_panel"));
        Assert.True(Active("end_best_icon"));
        Assert.Equal("", starter.text);
    }

    [Fact]
    public void PauseShowsMissionsAndTogglesAndResumes()
    {
        // The pause button is pressed right after the death, inside the roughly 2 s before the end
        // screen opens.
        PlayToDeath(0, 0);
        Do("click hud_btn_pause", "wait 0.5");
        Assert.Equal(0, Time.timeScale);
        string pause = Show("pause_panel");
        Assert.Contains("PAUSE", pause);
        Assert.Contains("Start 3 games", pause);
        // A click flips each setting. A stored 1 means off, which the muted music and sound
        // sources confirm.
        Do("click pause_btn_music", "click pause_btn_sound");
        Assert.Equal("bt-music-off", Sprite("pause_btn_music"));
        Assert.Equal(1, Config.playerPrefsKeySound);
        Assert.True(SoundManager.Instance.musicSource.mute && SoundManager.Instance.soundSource.mute);
        Do("click pause_btn_play", "wait 1");
        Assert.False(Active("pause_panel"));
        Assert.Equal(1, Time.timeScale);
        Assert.False(GameController.Instance.isGamePaused);
    }

    [Fact]
    public void PauseHomeAsksFirstAndReplayRestarts()
    {
        PlayToDeath(0, 0);
        // Replay from pause restarts at once at normal time scale and shows the missions popup
        // again. That is why the next commands wait 2 s and press its play button before pausing
        // again.
        Do("click hud_btn_pause", "wait 0.5", "click pause_btn_replay", "wait 1");
        Assert.False(Active("pause_panel"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(GameController.Instance.IsStarted);
        Do("wait 2", "click popup_missions_btn_play", "wait 1", "click hud_btn_pause", "wait 0.5", "click pause_btn_home", "wait 0.5");
        Assert.Contains("Leave this game and go back home?", Show("popup_quit_confirm"));
        // Declining the confirmation keeps the pause panel open. Only yes leaves the game.
        Do("click popup_quit_btn_no", "wait 1");
        Assert.False(Active("popup_quit_confirm"));
        Assert.True(Active("pause_panel"));
        Do("click pause_btn_home", "wait 0.5", "click popup_quit_btn_yes", "wait 1");
        Assert.False(Active("pause_panel"));
        Assert.False(Active("game_ui"));
        Assert.Contains("TAP TO PLAY", Show("home_panel"));
        // Leaving resets the time scale to 1, so the home screen is not frozen.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void OptionsTogglesSurviveAQuitAndTutorialPagesPageThrough()
    {
        // One click on each toggle sets its stored value to 1.
        Do("wait 3", "click home_btn_options", "click options_btn_music", "click options_btn_sound", "click options_btn_tuto", "click options_btn_controls");
        Assert.Contains("CONTROLS : 1", Show("options_btn_controls"));
        Assert.Equal("bt-tuto-off", Sprite("options_btn_tuto"));
        Assert.Contains("VERSION : " + Application.version, Show("options_txt_version"));
        // Quit followed by Start reloads the scenes on the same data folder, so anything still set
        // afterwards must have been saved.
        Do("quit");
        Start();
        Do("wait 3");
        Do("click home_btn_options");
        Assert.Equal("bt-music-off", Sprite("options_btn_music"));
        Assert.Equal("bt-sound-off", Sprite("options_btn_sound"));
        Assert.Equal("bt-tuto-off", Sprite("options_btn_tuto"));
        Assert.True(SoundManager.Instance.musicSource.mute && SoundManager.Instance.soundSource.mute);
        Assert.Equal((1, 1, 1, 1), (Config.playerPrefsKeyMusic, Config.playerPrefsKeySound, Config.playerPrefsKeyTutoStepByStep, Config.playerPrefsKeyControls));

        // Six page dots sit under the tutorial pager, and the first is selected at the start.
        Image[] dots = EngineHost.AllObjects().First(g => g.name == "options_tuto_pagination").GetComponentsInChildren<Image>();
        Assert.Equal(6, dots.Length);
        Assert.Equal("nav-selected", dots[0].sprite.name);
        // A 500-unit drag moves one page. The completion log appears only once the last page is
        // reached, here by a drag long enough to pass all six.
        Do("drag options_tuto -500", "wait 2");
        Assert.Equal(new[] { "nav-default", "nav-selected" }, dots.Take(2).Select(d => d.sprite.name));
        Assert.DoesNotContain("options:tutoCompleted", string.Join("\n", EngineHost.Logs));
        Do("drag options_tuto -5000", "wait 2");
        Assert.Equal("nav-selected", dots[5].sprite.name);
        Assert.Contains("options:tutoCompleted", string.Join("\n", EngineHost.Logs));
    }

    [Fact]
    public void ResetSeedsTheCounterThatTheNextPurchaseSpendsFrom()
    {
        // Reset seeds the counter with 10,000 coins.
        Do("wait 3", "click home_btn_options", "click options_btn_reset", "click options_btn_back", "wait 1");
        Assert.Contains("menu_coins_txt: 10,000", Show("menu_coins"));
        // Customization item 1 costs 50 here, giving 9,950. The quit and restart show that the
        // spend was saved.
        Do("click home_btn_shop", "wait 1", "click shop_item_customization(Clone) 1", "click back_btn_buynow", "wait 1");
        Assert.Contains("menu_coins_txt: 9,950", Show("menu_coins"));
        Do("quit");
        Start();
        Do("wait 3");
        Assert.Equal(9950, Config.playerPrefsKeyCoins);
    }

    [Fact]
    public void ShopArrowsPageThroughWithTitles()
    {
        // The shop opens on hats, so there is no previous page. Five pages follow in order, and
        // the last two are both titled FREE COINS.
        Do("wait 3", "click home_btn_shop", "wait 0.5");
        Assert.Contains("shop_txt_title: HATS", Show("shop_panel"));
        Assert.False(Img("shop_btn_prev").enabled);
        string[] titles = { "UPGRADES", "COINS", "FREE COINS", "FREE COINS" };
        foreach (string title in titles)
        {
            Do("click shop_btn_next", "wait 0.5");
            Assert.Contains("shop_txt_title: " + title, Show("shop_panel"));
        }
        // After four next clicks the fifth page is the last, so next is disabled and previous is
        // enabled.
        Assert.False(Img("shop_btn_next").enabled);
        Assert.True(Img("shop_btn_prev").enabled);
        Do("click shop_btn_prev", "wait 0.5");
        Assert.Contains("shop_txt_title: COINS", Show("shop_panel"));
        // Closing and reopening starts the shop again on its first page.
        Do("click shop_btn_back", "click home_btn_shop", "wait 0.5");
        Assert.Contains("shop_txt_title: HATS", Show("shop_panel"));
    }

    [Fact]
    public void CoinCounterAnimatesTheTotalAndOpensTheCoinShop()
    {
        Do("wait 3");
        // A coin gain is counted up over time rather than shown at once. At 0.25 s the shown value
        // lies strictly between 0 and 1200, and by 0.75 s it has reached the total.
        EventManager.UpdateCoin(1200, false, UpdateCoinType.game);
        Do("wait 0.25");
        // Takes the text after ": " and drops the thousands commas, so "menu_coins_txt: 1,024"
        // parses to 1024.
        int shown = int.Parse(Show("menu_coins").Split(": ")[1].Replace(",", ""));
        Assert.InRange(shown, 1, 1199);
        Do("wait 0.5");
        Assert.Contains("menu_coins_txt: 1,200", Show("menu_coins"));
        // Spending 5000 from 1200 stops the total at 0 instead of letting it go negative.
        EventManager.UpdateCoin(-5000, false, UpdateCoinType.customization);
        Do("wait 1");
        Assert.Contains("menu_coins_txt: 0", Show("menu_coins"));
        Assert.Equal(0, Config.playerPrefsKeyCoins);
        // Clicking the counter opens the shop on its coins page.
        Do("click menu_coins", "wait 0.5");
        Assert.Contains("shop_txt_title: COINS", Show("shop_panel"));
    }

    [Fact]
    public void PopupNoCoinBuyOpensTheCoinShopAndLaterCloses()
    {
        Do("wait 3");
        // The popup is found while inactive and switched on directly. It offers +200 coins for
        // buying and +50 for a video.
        GameObject popup = EngineHost.AllObjects().First(g => g.name == "popup_panel_notEnoughCoins");
        popup.SetActive(true);
        Do("wait 0.5");
        string texts = Show("popup_panel_notEnoughCoins");
        Assert.Contains("popup_noCoin_buy_value: +200", texts);
        Assert.Contains("popup_noCoin_video_value: +50", texts);
        Do("click popup_noCoin_btn_later", "wait 1");
        Assert.False(popup.activeSelf);
        Assert.True(Active("home_panel"));
        popup.SetActive(true);
        // Buy closes the popup and opens the shop at coins.
        Do("wait 0.5", "click popup_noCoin_btn_buy", "wait 1");
        Assert.False(popup.activeSelf);
        Assert.Contains("shop_txt_title: COINS", Show("shop_panel"));
    }

    [Fact]
    public void RatingHandsTheDialogItsLocalizedTexts()
    {
        Do("wait 3");
        // The rating component sits on the SDK binding object. Asking fills the dialog exposed by
        // NPBinding with localized texts, none of which may still be a raw "dialog." key.
        GameObject.Find("_sdk_NPBinding").GetComponent<Rating>().AskToRateIfWeCan();
        NPRateMyApp dialog = NPBinding.Utility.RateMyApp;
        Assert.Equal(Localization.GetText("dialog.rateTitle"), dialog.title);
        Assert.Equal(Localization.GetText("dialog.rateNeverButton"), dialog.dontAskButton);
        Assert.DoesNotContain("dialog.", dialog.title + dialog.message + dialog.remindLaterButton + dialog.rateItButton);
        Assert.Contains("RateMyApp dialog: " + dialog.title, string.Join("\n", EngineHost.Logs));
    }
}
