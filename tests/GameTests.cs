/*
 * End-to-end xUnit tests drive the game through steps passed to the base class's Do, such as
 * waits, clicks, button presses and key presses, and read panels back as text with Show. Most
 * tests call Play to start a round, and some first call Start or change saved settings. Send
 * injects items through ItemController.Initialization so they move and collide like spawned ones.
 * The tests then check score, coins, bonus states, weather and which panels show.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : Play
{
    /// <summary>
    /// Read from GameController.Instance on every access rather than kept in a field, so each read
    /// gets the instance current at that moment.
    /// </summary>
    static GameController Game
    {
        get { return GameController.Instance; }
    }

    static PlayerController Player
    {
        get { return PlayerController.Instance; }
    }

    // A game after the tutorial: tap to play, then the missions popup's play.
    void Play()
    {
        Do("wait 3");
        // Step 1 skips the step-by-step tutorial: FirstGameRunsTheTutorialAndTheSecondDoesNot
        // shows that a fresh game runs it and ends with this value at 1.
        Config.playerPrefsKeyTutoStepByStep = 1;
        Do("click home_btn_play", "wait 2");
        // Asserting the button first makes a missing missions popup fail here rather than in a
        // later check.
        Assert.Contains("popup_missions_btn_play", Show("popup_missions"));
        Do("click popup_missions_btn_play");
    }

    // An item sent by the game's own spawn code (ItemController.Initialization); line 0 and lane 2 reach the player.
    static void Send(GameObject prefab, ItemType type, bool vertical, int line, int sens = 1, int speed = 2000)
    {
        GameObject item = Object.Instantiate(prefab);
        // Parenting under itemsContainer and adding to Game.Items put the clone where the game
        // keeps its items; a finished item is expected to leave that list.
        item.transform.SetParent(Game.itemsContainer.transform);
        ItemController controller = item.GetComponent<ItemController>();
        // sens and speed pass straight to Initialization; the tests use sens -1 for some pandas
        // and slower speeds, such as 1500 or 700, for coins.
        controller.Initialization(type, vertical ? ItemDirection.Vertical : ItemDirection.Horizontal, line, sens, speed);
        Game.Items.Add(controller);
    }

    void Pandas(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Send(Game.prefabItemPanda, ItemType.Panda, false, 0);
            Do("wait 0.3");
        }
    }

    void Die()
    {
        // The 6 s wait lets the death play out, so the revive popup or end panel can be read right
        // after.
        Send(Game.prefabItemPandaBad, ItemType.PandaBad, false, 0);
        Do("wait 6");
    }

    // Runs frames until the condition holds, at most the given seconds.
    bool Until(System.Func<bool> condition, float seconds)
    {
        // The condition is checked before each 0.1 s wait, so one already true costs no frames;
        // seconds = 3 allows about 30 waits.
        for (float t = 0; t < seconds && !condition(); t += 0.1f)
        {
            Do("wait 0.1");
        }
        // Checking again after the loop lets a condition met during the last wait still pass.
        return condition();
    }

    static bool NoErrors()
    {
        // Any entry in EngineHost.Logs containing Exception fails the check.
        return !EngineHost.Logs.Any(l => l.Contains("Exception"));
    }

    [Fact]
    public void GameRoundsScoreCoinsAndDiamonds()
    {
        Play();
        Send(Game.prefabItemCoin, ItemType.Coin, true, 2, 1, 1500);
        // Read just after Send to keep hold of the item that was just initialised.
        ItemController coin = ItemController.Instance;
        Send(Game.prefabItemCoin2, ItemType.Coin2, true, 2, 1, 1500);
        ItemController diamond = ItemController.Instance;
        Do("wait 1.8");
        Assert.True(coin.IsCollected && diamond.IsCollected);
        Send(Game.prefabItemPanda, ItemType.Panda, false, 1);
        Send(Game.prefabItemPanda, ItemType.Panda, false, 1, -1);
        // Two taps 0.1 s apart make a jump and a double jump timed to meet the two line-1 pandas
        // sent with sens 1 and -1; the test expects them to score 1 + 2.
        Do("wait 0.9", "down hud_btn_up", "up hud_btn_up", "wait 0.1", "down hud_btn_up", "up hud_btn_up", "wait 0.15");
        Assert.Equal(1 + 2, Player.Score);
        Assert.NotNull(GameObject.Find("score_anim(Clone)"));
        Do("wait 2");
        // Eight more pandas carry the game into round 2.
        Pandas(8);
        Do("wait 3");
        Assert.Contains("hud_round: 2", Show("hud"));
        // The round gauge fills from score 10 over a span of 15: a score of 13 gives (13 - 10) /
        // 15 = 0.2, compared to 3 decimals.
        Assert.Equal((Player.Score - 10) / 15f, Game.hudRoundJauge.fillAmount, 3);
        int score = Player.Score;
        Die();
        Assert.Contains("Score : " + score, Show("end_panel"));
        // At least 1 + 5 coins are expected from the Coin and the Coin2 collected at the start.
        Assert.True(HelperPlayerPrefs.GetInt("ppKeyLastCoins1") >= 1 + 5);
        Assert.InRange(Game.GameDuration, 10f, 14f);
        Assert.True(NoErrors());
        Do("click end_btn_home", "wait 2");
        Assert.Contains("Best score : " + score + " (Round 2)", Show("home_panel"));
    }

    // Round 2 made to remove supports; true once one is warned.
    bool WarnSupport()
    {
        Play();
        // Only this field of the round 2 entry is switched from 0 to 1, after Play and before the
        // pandas that bring round 2.
        GameController.config["ROUND_2"] = GameController.config["ROUND_2"].Replace("2|25|0|", "2|25|1|");
        Pandas(11);
        // A support counts as warned once its GAF clip is past frame 1; 9 s are allowed for round
        // 2 to begin and the warning to start.
        return Until(() => Game.supports.Any(s => s.GetComponentInChildren<GAF.Core.GAFMovieClip>().currentFrameNumber > 1), 9);
    }

    [Fact]
    public void SupportIsWarnedHiddenAndShownAgain()
    {
        Assert.True(WarnSupport());
        // After the warning a support is hidden within 4 s, then every support must be active
        // again within 7 s more.
        Assert.True(Until(() => Game.supports.Any(s => !s.activeSelf), 4));
        Assert.True(Until(() => Game.supports.All(s => s.activeSelf), 7));
    }

    [Fact]
    public void PlayerOnAHiddenSupportFallsOutOfTheScreen()
    {
        Assert.True(WarnSupport());
        // The player starts at column 2 (posX 0), so a warned column 0 takes two left moves and
        // column 3 one right move.
        int column = System.Array.FindIndex(Game.supports, s => s.GetComponentInChildren<GAF.Core.GAFMovieClip>().currentFrameNumber > 1);
        string button = column < 2 ? "hud_btn_left" : "hud_btn_right";
        for (int i = System.Math.Abs(column - 2); i > 0; i--)
        {
            Do("down " + button, "wait 0.2", "up " + button);
        }
        // On the hidden support the player falls below posY -1800 within 6 s, and the game then
        // ends.
        Assert.True(Until(() => Player.posY < -1800f, 6));
        Do("wait 3");
        Assert.Contains("end_txt_score", Show("end_panel"));
    }

    [Fact]
    public void ControlsMoveJumpDoubleJumpAndStomp()
    {
        Play();
        Do("down hud_btn_left", "up hud_btn_left", "wait 0.3");
        // One tap moves one column, 350 units, left of the start at posX 0.
        Assert.Equal(-350f, Player.posX);
        // Holding left for a second and then tapping right must leave the player at -350.
        Do("down hud_btn_left", "wait 1", "up hud_btn_left", "down hud_btn_right", "up hud_btn_right", "wait 0.3");
        Assert.Equal(-350f, Player.posX);
        Do("down hud_btn_up", "up hud_btn_up", "wait 0.3");
        float jump = Player.posY;
        Assert.True(jump > -300f);
        // The second tap in the air is a double jump that lifts the player more than 500 above the
        // first; hud_btn_down then brings the player down to rest at -651.
        Do("down hud_btn_up", "up hud_btn_up", "wait 0.3");
        Assert.True(Player.posY > jump + 500f);
        Do("down hud_btn_down", "up hud_btn_down", "wait 0.1");
        Assert.True(Player.posY < jump);
        Do("wait 0.5");
        Assert.Equal(-651f, Player.posY);
        Do("key Space", "wait 0.1");
        Assert.True(PlayerPrefs.HasKey("totalGames"));
    }

    [Fact]
    public void OldControlsRepeatAHeldMove()
    {
        Do("wait 3");
        // Set after the intro wait and before Play, so the round starts with the old controls.
        Config.playerPrefsKeyControls = 1;
        Play();
        // Held down, the button moves the player 350 after 0.1 s and another 350 by 0.3 s: the
        // move repeats.
        Do("down hud_btn_right", "wait 0.1");
        Assert.Equal(350f, Player.posX);
        Do("wait 0.2");
        Assert.Equal(700f, Player.posX);
    }

    [Fact]
    public void PandasStompedFromAboveHitFromBelowAndBadPandaKills()
    {
        Play();
        Send(Game.prefabItemPanda, ItemType.Panda, false, 0);
        // A jump 0.7 s after the panda is sent lands on it from above: the stomp scores 1 and the
        // player bounces up in the next 0.1 s.
        Do("wait 0.7", "down hud_btn_up", "up hud_btn_up", "wait 0.55");
        Assert.Equal(1, Player.Score);
        float y = Player.posY;
        Do("wait 0.1");
        Assert.True(Player.posY > y);
        Do("wait 1");
        // A jump at 1.05 s hits this PandaDown from below, which the test expects to add 2,
        // bringing the score to 3.
        Send(Game.prefabItemPandaDown, ItemType.PandaDown, false, 1, -1);
        Do("wait 1.05", "down hud_btn_up", "up hud_btn_up", "wait 0.4");
        Assert.Equal(3, Player.Score);
        // Without a jump this line-1 panda passes the player and must be finished and gone from
        // Game.Items 3 s later.
        Send(Game.prefabItemPanda, ItemType.Panda, false, 1);
        ItemController passing = ItemController.Instance;
        Do("wait 3");
        Assert.True(passing.IsFinished);
        Assert.DoesNotContain(passing, Game.Items.Cast<ItemController>());
        Send(Game.prefabItemPandaBad, ItemType.PandaBad, false, 0);
        Do("wait 1.5");
        Assert.True(Player.GetComponentInChildren<CharacterAnimController>().IsDead);
        Do("wait 4");
        Assert.Contains("end_txt_score", Show("end_panel"));
        Assert.True(NoErrors());
    }

    [Fact]
    public void ShieldMagnetFeverAndFury()
    {
        Play();
        Send(Game.prefabItemBonusShield, ItemType.BonusShield, true, 2);
        Do("wait 1.5");
        // The shield taken on lane 2 is used up by the bad panda in place of a death.
        Assert.True(Player.Shield);
        Send(Game.prefabItemPandaBad, ItemType.PandaBad, false, 0);
        Do("wait 1.5");
        Assert.False(Player.Shield);
        Assert.False(Player.GetComponentInChildren<CharacterAnimController>().IsDead);

        Send(Game.prefabItemBonusMagnet, ItemType.BonusMagnet, true, 2);
        Do("wait 1.5");
        Assert.True(Player.isUsingMagnet);
        // Sent vertically on 0 rather than on lane 2, this slow coin is expected to be collected
        // through the magnet.
        Send(Game.prefabItemCoin, ItemType.Coin, true, 0, 1, 700);
        ItemController coin = ItemController.Instance;
        Do("wait 2.5");
        Assert.True(coin.IsCollected);
        // The magnet, and the fever and fury modes below, must each end on their own within the
        // given seconds.
        Assert.True(Until(() => !Player.isUsingMagnet, 8));

        Send(Game.prefabItemBonusFever, ItemType.BonusFever, true, 2);
        Do("wait 1.5");
        Assert.True(Game._isFeverMode);
        Assert.True(Until(() => !Game._isFeverMode, 7));
        Do("wait 2");
        Send(Game.prefabItemBonusFurry, ItemType.BonusFurry, true, 2);
        Do("wait 1.5");
        Assert.True(Game._isFurryMode);
        Assert.True(Until(() => !Game._isFurryMode, 7));
        Assert.True(NoErrors());
        // A magnet taken just before death must leave no BonusMagnetController once the game is
        // over.
        Send(Game.prefabItemBonusMagnet, ItemType.BonusMagnet, true, 2);
        Do("wait 1.5");
        Die();
        Assert.Null(Object.FindObjectOfType<BonusMagnetController>());
    }

    [Fact]
    public void DeathJustAfterAFeverEndsCreatesNothingAfterTheEnd()
    {
        Play();
        Send(Game.prefabItemBonusFever, ItemType.BonusFever, true, 2);
        // The fever is picked up about 1.5 s in, so dying after 5 s puts the death close to its
        // end; nothing it leaves may outlive the game.
        Do("wait 5");
        Die();
        Assert.True(NoErrors());
        Assert.Null(Object.FindObjectOfType<ItemController>());
        Assert.False(SoundManager.Instance.bonusSource.isPlaying || Game.modeBackground.activeSelf);
    }

    [Fact]
    public void QuitDuringAThunderStrikeThrowsNothing()
    {
        Start(9);
        Play();
        // With weather from 1 to 60 s, a thunder strike must appear within 15 s, and quitting
        // during it must log no exception.
        Game.randWStart = 1;
        Game.randWEnd = 60;
        Assert.True(Until(() => Object.FindObjectOfType<ThunderAnimController>() != null, 15));
        Do("quit");
        Assert.True(NoErrors());
    }

    [Fact]
    public void WorldBackdropParallaxAndWeather()
    {
        Start(5);
        Play();
        // With Start(5) the game is on randLevel 3, whose first backdrop sprite is
        // background-00-V.
        Assert.Equal(3, Game.randLevel);
        Game.randWStart = 1;
        Game.randWEnd = 3;
        BackgroundController background = Object.FindObjectOfType<BackgroundController>();
        Do("wait 0.5");
        Assert.Equal("background-00-V", background.background0.GetComponent<SpriteRenderer>().sprite.name);
        float y = background.background2.transform.position.y;
        // A jump must move background2, the layer that follows the player.
        Do("down hud_btn_up", "up hud_btn_up", "wait 0.3");
        Assert.NotEqual(y, background.background2.transform.position.y);
        // With weather set from 1 to 3 s, snow appears within 3 s and is gone within 20, by which
        // time GameDuration is past randWEnd.
        Assert.True(Until(() => GameObject.Find("snow_env(Clone)") != null, 3));
        Assert.True(Until(() => GameObject.Find("snow_env(Clone)") == null, 20));
        Assert.True(Game.GameDuration > Game.randWEnd);
    }

    [Fact]
    public void GameOverWithoutReviveOfferReplaysOnTheNewWorldWithoutTheOldWeather()
    {
        Start(5);
        Play();
        Game.randWStart = 1;
        // Weather lasting to 60 s keeps snow on screen at the death, so the replay shows the old
        // weather cleared.
        Game.randWEnd = 60;
        Assert.True(Until(() => GameObject.Find("snow_env(Clone)") != null, 3));
        Die();
        Do("click end_btn_replay", "wait 4");
        BackgroundController background = Object.FindObjectOfType<BackgroundController>();
        // The replay is on randLevel 1, with the background-00 backdrop and no snow clone left.
        Assert.Equal(1, Game.randLevel);
        Assert.Equal("background-00", background.background0.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Null(GameObject.Find("snow_env(Clone)"));
    }

    [Fact]
    public void FirstGameRunsTheTutorialAndTheSecondDoesNot()
    {
        Do("wait 3", "click home_btn_play");
        // Each step waits for the pause at timeScale 0 and the tutorial text, then presses that
        // step's control; the left step is pressed five times.
        string[] controls = { "up", "up", "up", "up", "left", "up", "up", "right", "down" };
        foreach (string control in controls)
        {
            Assert.True(Until(() => Time.timeScale == 0, 10));
            Assert.Contains("game_tutorial_txt", Show("game_tutorial"));
            for (int i = control == "left" ? 5 : 1; i > 0; i--)
            {
                Do("down hud_btn_" + control, "up hud_btn_" + control);
            }
        }
        // One last pause follows the controls; 6 s later the text is gone and the step pref is 1,
        // the value Play sets to skip the tutorial.
        Assert.True(Until(() => Time.timeScale == 0, 10));
        Do("wait 6");
        Assert.DoesNotContain("game_tutorial_txt", Show("game_tutorial"));
        Assert.Equal(1, Config.playerPrefsKeyTutoStepByStep);
        Die();
        Do("click end_btn_replay", "wait 4");
        Assert.Contains("popup_missions_btn_play", Show("popup_missions"));
        Do("click popup_missions_btn_play", "wait 5");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("game_tutorial_txt", Show("game_tutorial"));
        Die();
        // The options' tutorial button makes the next game run the tutorial again.
        Do("click end_btn_home", "wait 2", "click home_btn_options", "click options_btn_tuto", "click options_btn_back");
        Do("click home_btn_play", "wait 4");
        Assert.Contains("game_tutorial_txt", Show("game_tutorial"));
    }

    [Fact]
    public void DeathOffersReviveOnceDeclineEndsAcceptGoesOn()
    {
        Do("wait 3");
        // 300 coins saved before the first game pay for a revive costing 100.
        EventManager.UpdateCoin(300, false, UpdateCoinType.game);
        Play();
        Pandas(2);
        Die();
        Assert.Contains("popup_revive_cost: 100", Show("popup_revive"));
        // Giving up ends the game with the 2 points from the two pandas.
        Do("click popup_revive_btn_giveUp", "wait 3");
        Assert.Contains("Score : 2", Show("end_panel"));
        Do("click end_btn_replay", "wait 4", "click popup_missions_btn_play");
        Pandas(3);
        Die();
        // Reviving spends 100 of the 300 coins and resumes the same game, alive and with its score
        // kept.
        Do("click popup_revive_btn_revive", "wait 2");
        Assert.Equal(200, Config.playerPrefsKeyCoins);
        Assert.True(Game.IsStarted);
        Assert.False(Player.GetComponentInChildren<CharacterAnimController>().IsDead);
        Assert.True(Player.Score >= 3);
        // A second death in that game offers no revive and goes to the end panel.
        Die();
        Assert.DoesNotContain("popup_revive_btn_revive", Show("popup_revive"));
        Assert.Contains("end_txt_score", Show("end_panel"));
    }

    [Fact]
    public void SkipRoundsStartsAtRoundFiveAfterABestRoundOfFiveWhateverTheCoins()
    {
        Do("wait 3");
        // With a best round of 4 the skip button stays on the popup after the click; with 5 and a
        // restart, skipping starts round 5 at 70 points and spends no coins.
        HelperPlayerPrefs.SetInt("ppKeyBestRound1", 4);
        Config.playerPrefsKeyTutoStepByStep = 1;
        Do("click home_btn_play", "wait 2", "click popup_missions_btn_skip", "wait 1");
        Assert.Contains("popup_missions_btn_skip", Show("popup_missions"));
        HelperPlayerPrefs.SetInt("ppKeyBestRound1", 5);
        Start();
        Do("wait 3", "click home_btn_play", "wait 2", "click popup_missions_btn_skip", "wait 1");
        Assert.DoesNotContain("popup_missions_btn_skip", Show("popup_missions"));
        Assert.Equal(5, Game.CurrentRound);
        Assert.Contains("hud_round: 5", Show("hud"));
        Assert.Equal(0, Config.playerPrefsKeyCoins);
        Assert.Equal(70, Player.Score);
    }

    [Fact]
    public void ShieldPropButtonSpendsOneAndShowsTheCount()
    {
        Do("wait 3");
        // Two presses on a count of 2 must leave a shield up and a count of 1.
        Config.propList = new System.Collections.Generic.List<PropItem> { new PropItem { propID = 20002, propCount = 2 } };
        Play();
        Assert.Contains("hud_shield_count: 2", Show("hud_btn_shield"));
        Do("down hud_btn_shield", "up hud_btn_shield", "down hud_btn_shield", "up hud_btn_shield");
        Assert.True(Player.Shield);
        Assert.Contains("hud_shield_count: 1", Show("hud_btn_shield"));
    }

    [Fact]
    public void WithoutCoinsNoReviveAndTheGainIsUpgradedAndDoubled()
    {
        Do("wait 3");
        // Double coins and skill 3 at level 2 are set before Play; with no coins saved the death
        // offers no revive, and the one Coin2 must bring 30 to ppKeyLastCoins1.
        Config.isDoubleCoins = true;
        Config.playerPrefsKeyUpgradesValues = ShopUpgradesController.GetDefaultUpgradesValues();
        Config.playerPrefsKeyUpgradesValues.Find(u => u.skillID == 3).level = 2;
        Play();
        Send(Game.prefabItemCoin2, ItemType.Coin2, true, 2);
        Do("wait 1.5");
        Die();
        Assert.DoesNotContain("popup_revive_btn_revive", Show("popup_revive"));
        Assert.Equal(30, HelperPlayerPrefs.GetInt("ppKeyLastCoins1"));
    }
}
