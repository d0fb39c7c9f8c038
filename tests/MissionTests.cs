/*
 * Checks the missions flow by writing mission state straight into config, starting games through
 * the host's scenes, and then reading the popup, pause, home and end texts and the saved values
 * string. That string holds one id:count pair per mission of the current group, joined by '#', for
 * example "1:2#2:5#3:10". Tests compare it after a game and after a quit and Start on the same
 * data folder. NewGame turns the tutorial off and opens the missions popup. Die drops the
 * character below the screen and waits until the end screen has opened.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The missions through the host's scenes, then the rules the missions list rests on.
public class MissionTests : Play
{
    /// <summary>
    /// A null values keeps whatever is stored, so only tests that pass a string change the
    /// missions. The group is set on every call and defaults to 0.
    /// </summary>
    void NewGame(string values = null, int group = 0)
    {
        Do("wait 3");
        Config.playerPrefsKeyTutoStepByStep = 1;
        Config.playerPrefsKeyMissionsGroup = group;
        Config.playerPrefsKeyMissionsValues = values ?? Config.playerPrefsKeyMissionsValues;
        Do("click home_btn_play", "wait 2");
    }

    void Die()
    {
        // Putting the character at y = -1900 takes it off screen, so the game ends without any
        // collision. The 4 s wait covers the opening of the end screen.
        GameObject.Find("character").transform.position = new Vector3(0, -1900, 0);
        Do("wait 4");
    }

    [Fact]
    public void PopupShowsGroupGameAdvancesItPauseShowsItAndItIsKept()
    {
        NewGame();
        Assert.Contains("popup_missions_list_0_description: Start 3 games", Show("popup_missions"));
        Assert.Contains("popup_missions_list_0_counter: 1/3", Show("popup_missions"));
        Do("click popup_missions_btn_play", "down hud_btn_up", "up hud_btn_up", "wait 0.2", "down hud_btn_up", "up hud_btn_up", "wait 1", "click hud_btn_pause", "wait 1");
        string pause = Show("pause_missions");
        Assert.Contains("pause_missions_0_counter: 1/3", pause);
        // The pattern accepts any count from 1 to 4 out of 5 after the two jumps.
        Assert.Matches("pause_missions_1_counter: [1-4]/5", pause);
        string saved = Config.playerPrefsKeyMissionsValues;
        Do("quit");
        Start();
        Do("wait 3");
        Assert.Equal(saved, Config.playerPrefsKeyMissionsValues);
        // The second pair's count, for example 2 in "1:1#2:2#3:0", must be what the home screen
        // shows after the restart.
        Assert.Contains("home_missions_1_counter: " + saved.Split('#')[1].Split(':')[1] + "/5", Show("home_missions"));
    }

    [Fact]
    public void CompletedGroupHoldsEndScreenUntilCollectedThenLevelHatAndShop()
    {
        // With 2 of 3 games stored, starting this game completes the first mission, and its banner
        // shows before play. The other two missions are already at 5 and 10.
        NewGame("1:2#2:5#3:10");
        Assert.Contains("Start 3 games", Show("hud_mission_completed"));
        Do("click popup_missions_btn_play");
        Die();
        // The group is complete, so replay and home leave the end screen in place, as the level
        // value of 1 shows, until missions is clicked.
        Do("click end_btn_replay", "click end_btn_home", "wait 1");
        Assert.Contains("end_missions_level_value: 1", Show("end_panel"));
        // Collecting raises the level to 2, loads missions 11 to 13 at zero, unlocks hat 35 and
        // sets the shop notification. The unlock popup follows about 4 s later.
        Do("click end_btn_missions", "wait 1");
        string end = Show("end_panel");
        Assert.Contains("end_missions_level_value: 2", end);
        Assert.Contains("end_missions_0_description: Play 10 rounds", end);
        Assert.DoesNotContain("COLLECT", end);
        Assert.Equal("11:0#12:0#13:0", Config.playerPrefsKeyMissionsValues);
        Assert.Contains(35, Config.playerPrefsKeyCustomizationsUnlocked);
        Assert.Equal(1, Config.playerPrefsKeyMenuShopNotif);
        Do("wait 4");
        Assert.Contains("NEW HAT!", Show("popup_panel_unlock"));
        Do("click popup_unlock_btn", "wait 2");
        Assert.Contains("shop_txt_title: HATS", Show("shop_panel"));
    }

    [Fact]
    public void PerGameCountersRestartEachGameOthersAndCompletedOnesStay()
    {
        // Group 5: 34 seconds in one game (60), 43 bonus modes in one game (2), 1 pandas (200).
        NewGame("51:59#52:2#53:7", 5);
        // Mission 51 resets to 0 when the game starts because it counts within one game. Missions
        // 52 and 53 keep their values.
        Assert.Equal("51:0#52:2#53:7", Config.playerPrefsKeyMissionsValues);
        Do("click popup_missions_btn_play", "wait 3");
        Assert.Matches("^51:[1-5]#52:2#53:7$", Config.playerPrefsKeyMissionsValues);
    }

    [Fact]
    public void CompletionIsClampedAndItsBannerShowsOnce()
    {
        // Mission 3 stands at 9 of 10, so the first call completes it and sets its banner. Later
        // calls leave the count at 10, do not set the banner again, and list only mission 3 as won
        // in this game.
        NewGame("1:1#2:4#3:9");
        Do("click popup_missions_btn_play", "wait 2");
        Text banner = GameObject.Find("hud_mission_completed_txt").GetComponent<Text>();
        GameController.Instance.AddValueForMission(1, 3);
        Assert.Equal("Knock out 10 pandas", banner.text);
        banner.text = "";
        Do("wait 3");
        GameController.Instance.AddValueForMission(1, 1);
        GameController.Instance.UpdateValueForMission(1, 4);
        Do("wait 3");
        Assert.Equal("", banner.text);
        Assert.Equal("1:2#2:4#3:10", Config.playerPrefsKeyMissionsValues);
        Assert.Equal(new[] { 3 }, GameController.Instance.missionsController.GetMissionsWinInTheGame());
    }

    [Fact]
    public void SkipCompletesAnUnfinishedMissionForTwoHundredCoins()
    {
        NewGame();
        // Skipping costs 200 coins. With 100 the click changes nothing. With 250 it spends 200,
        // leaves 50, and sets mission 2 to its goal of 5, which survives the restart.
        Assert.Contains("popup_missions_list_1_cost_value: 200", Show("popup_missions"));
        EventManager.UpdateCoin(100, false, UpdateCoinType.game);
        Do("click popup_missions_list_1", "wait 1");
        Assert.Equal((100, "1:1#2:0#3:0"), (Config.playerPrefsKeyCoins, Config.playerPrefsKeyMissionsValues));
        EventManager.UpdateCoin(150, false, UpdateCoinType.game);
        Do("click popup_missions_list_1", "wait 1");
        Assert.Equal(50, Config.playerPrefsKeyCoins);
        Assert.DoesNotContain("popup_missions_list_1_cost", Show("popup_missions"));
        Do("quit");
        Start();
        Do("wait 3");
        Assert.Equal("1:1#2:5#3:0", Config.playerPrefsKeyMissionsValues);
    }
}
