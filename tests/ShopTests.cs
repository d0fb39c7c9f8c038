/*
 * Checks buying in the shop by clicking through the host and reading config, prop data and panel
 * texts. Coins sets the balance through the same coin update event a game uses, passing the
 * difference from the current total. Several tests quit or call Start again on the same data
 * folder to show that a purchase was saved. Tests that expect no repeat payment check the balance
 * after a second relaunch or resume.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : Play
{
    /// <summary>
    /// The hats grid, whose text lists each hat's price or unlock level.
    /// </summary>
    const string Hats = "shop_custo_grid";

    /// <summary>
    /// At a fresh start, 150 adds 150. A later call with 149 after 150 subtracts 1.
    /// </summary>
    void Coins(int value)
    {
        EventManager.UpdateCoin(value - Config.playerPrefsKeyCoins, false, UpdateCoinType.game);
    }

    static bool Active(string name)
    {
        return EngineHost.AllObjects().Any(g => g.activeInHierarchy && g.name == name);
    }

    [Fact]
    public void HatBoughtWithCoinsIsSelectedWornAndKept()
    {
        Do("wait 3");
        Coins(150);
        // Hat 3 costs exactly 150, so the prompt names that price and buying leaves 0. The hat is
        // selected at once and worn in the next game.
        Do("click home_btn_shop", "wait 1", "click shop_item_customization(Clone) 3");
        Assert.Contains("150金币", Show("popup_panel_prompt"));
        Do("click back_btn_buynow", "wait 1");
        Assert.Equal(0, Config.playerPrefsKeyCoins);
        Assert.Equal(3, Config.playerPrefsKeyCurrentCustomizationID);
        // Once hat 3 is owned, no hat in the grid shows a 150 price line.
        Assert.DoesNotContain(": 150\n", Show(Hats).Replace("\r", ""));
        Do("click shop_btn_back", "wait 1", "click home_btn_play", "wait 3");
        Assert.True(Active("hat_3(Clone)"));
        Do("quit");
        Start();
        // After the restart, choosing hat 0 and then hat 3 again switches without any prompt,
        // because hat 3 stayed unlocked.
        Do("wait 3", "click home_btn_shop", "wait 1", "click shop_item_customization(Clone) 0", "wait 1");
        Assert.Contains(3, Config.playerPrefsKeyCustomizationsUnlocked);
        Assert.Equal(0, Config.playerPrefsKeyCurrentCustomizationID);
        Do("click shop_item_customization(Clone) 3", "wait 1");
        Assert.Equal(3, Config.playerPrefsKeyCurrentCustomizationID);
        Assert.DoesNotContain("back_txt_message", Show());
    }

    [Fact]
    public void TooFewCoinsRefuseHatAndShield()
    {
        Do("wait 3");
        // One coin short: nothing is spent or unlocked, and the prompt says so. The shield is
        // refused the same way and leaves prop 20002 without data.
        Coins(149);
        Do("click home_btn_shop", "wait 1", "click shop_item_customization(Clone) 3", "click back_btn_buynow", "wait 1");
        Assert.Equal(149, Config.playerPrefsKeyCoins);
        Assert.DoesNotContain(3, Config.playerPrefsKeyCustomizationsUnlocked);
        Assert.Contains("金币不足！", Show("popup_panel_prompt"));
        Do("click back_btn_later", "click shop_item_shield", "wait 1");
        Assert.Contains("金币不足！", Show("popup_panel_prompt"));
        Assert.Null(GameMain.Instance.GetPropData(20002));
    }

    [Fact]
    public void ShieldBoughtWithCoinsAddsOne()
    {
        Do("wait 3");
        // Two shields at 500 each take 1100 down to 100, and the prop count reaches 2.
        Coins(1100);
        Do("click home_btn_shop", "wait 1", "click shop_item_shield", "click back_btn_buynow", "wait 1");
        Do("click shop_item_shield", "click back_btn_buynow", "wait 1");
        Assert.Equal(100, Config.playerPrefsKeyCoins);
        Assert.Equal(2, GameMain.Instance.GetPropData(20002).propCount);
    }

    [Fact]
    public void LevelHatIsNotForSaleAndUnlocksAtItsLevel()
    {
        // Hat 35 opens no buy prompt and shows LEVEL 2. Setting the missions level to 2 and
        // checking again unlocks 35 but not 34, and the grid then shows LEVEL 3 instead.
        Do("wait 3", "click home_btn_shop", "wait 1", "click shop_item_customization(Clone) 35", "wait 1");
        Assert.DoesNotContain("back_txt_message", Show());
        Assert.Contains("LEVEL 2", Show(Hats));
        HelperPlayerPrefs.SetInt("ppKeyMissionsLevel", 2);
        ShopCustomizationController.Instance.CheckUnlockCustoByLevel();
        Do("wait 1");
        Assert.Contains(35, Config.playerPrefsKeyCustomizationsUnlocked);
        Assert.DoesNotContain(34, Config.playerPrefsKeyCustomizationsUnlocked);
        Assert.DoesNotContain("LEVEL 2", Show(Hats));
        Assert.Contains("LEVEL 3", Show(Hats));
    }

    [Fact]
    public void CoinPackBoughtThroughPromptAddsItsCoins()
    {
        Do("wait 3", "click home_btn_shop", "wait 1");
        // Coin pack 1 carries a -10% tag. Declining its prompt pays nothing, and buying adds 1300.
        Assert.Contains("shop_item_tag_txt: -10%", Show("shop_coins_grid"));
        Do("click shop_item_coins(Clone) 1");
        Assert.Contains("是否花费12元购买1300金币？", Show("popup_panel_prompt"));
        Do("click back_btn_later", "wait 1");
        Assert.Equal(0, Config.playerPrefsKeyCoins);
        Do("click shop_item_coins(Clone) 1", "click back_btn_buynow", "wait 1");
        Assert.Equal(1300, Config.playerPrefsKeyCoins);
        Assert.Contains("1,300", Show("menu_coins"));
    }

    [Fact]
    public void DoubleCoinsSetsFlagAndHidesItsItemAndButtons()
    {
        Do("wait 3", "click home_btn_shop", "wait 1");
        Assert.Contains("双倍金币", Show("shop_coins_grid"));
        // Once the double-coins item is bought, its text leaves the grid and stays gone after
        // Start on the same folder.
        Do("click shop_item_coins(Clone) 5", "click back_btn_buynow", "wait 1");
        Assert.True(Config.isDoubleCoins);
        Assert.DoesNotContain("双倍金币", Show("shop_coins_grid"));
        Start();
        Do("wait 3", "click home_btn_shop", "wait 1");
        Assert.True(Config.isDoubleCoins);
        Assert.DoesNotContain("双倍金币", Show("shop_coins_grid"));
    }

    [Fact]
    public void FreeCoinsOfflineShowsPopupAndBookedRewardIsPaidOnceOnResume()
    {
        // Offline, free coins item 1 shows the no-internet popup and books no reward.
        Do("wait 3", "click home_btn_shop", "wait 1", "click shop_item_freeCoins(Clone) 1", "wait 1");
        Assert.Contains("NO INTERNET", Show("popup_panel_noInternet"));
        Assert.Equal(0, Config.playerPrefsKeyTwitterReward);
        Do("click popup_noInternet_btn_ok", "wait 1");
        Assert.False(Active("popup_panel_noInternet"));
        // A booked reward of 100 is paid on the next pause and resume. The key is then set to -1,
        // so a second resume pays nothing.
        Config.playerPrefsKeyTwitterReward = 100;
        Do("pause", "resume", "wait 1");
        Assert.Equal(100, Config.playerPrefsKeyCoins);
        Assert.Equal(-1, Config.playerPrefsKeyTwitterReward);
        Do("pause", "resume", "wait 1");
        Assert.Equal(100, Config.playerPrefsKeyCoins);
    }

    [Fact]
    public void RewardsBookedBeforeTheStartArePaidOnceAtHome()
    {
        Do("wait 3");
        (Config.playerPrefsKeyTwitterReward, Config.playerPrefsKeyYouTubeReward) = (100, 100);
        Coins(120);
        Do("quit");
        Start();
        Do("wait 1.5");
        Assert.True(Active("anim_earningCoins"));
        Assert.Equal(320, Config.playerPrefsKeyCoins);
        Assert.Equal((-1, -1), (Config.playerPrefsKeyTwitterReward, Config.playerPrefsKeyYouTubeReward));
        Do("quit");
        Start();
        Do("wait 3");
        Assert.Equal(320, Config.playerPrefsKeyCoins);
        // No exception may reach the log during these relaunches.
        Assert.DoesNotContain("Exception", Out.ToString());
    }

    [Fact]
    public void GiftPackageShowsClosesAndBuyingSavesPropsAndHat()
    {
        Do("wait 3", "click home_btn_shop", "wait 1", "click shop_component_coins/superpandaPackage", "wait 1");
        string panel = Show("popup_panel_package");
        foreach (string text in new[] { "超级熊猫礼包", "12元", "超级熊猫帽、2000金币和5个护盾", "X1", "X2000", "X5" })
        {
            Assert.Contains(text, panel);
        }
        // Closing pays nothing and leaves the package list null.
        Do("click back_btn_quit", "wait 1");
        Assert.False(Active("popup_panel_package"));
        Assert.Equal(0, Config.playerPrefsKeyCoins);
        Assert.Null(Config.packageList);
        // Buying adds 2000 coins and five of prop 20002, selects and unlocks hat 30, updates the
        // HUD count, and hides the package button. The button is still hidden after Start.
        Do("click shop_component_coins/superpandaPackage", "click back_panel_buy", "wait 1");
        Assert.Equal(2000, Config.playerPrefsKeyCoins);
        Assert.Equal(5, GameMain.Instance.GetPropData(20002).propCount);
        Assert.Equal(30, Config.playerPrefsKeyCurrentCustomizationID);
        Assert.Equal("5", GameController.Instance.shieldCount.text);
        Assert.False(Active("superpandaPackage"));
        Start();
        Do("wait 3", "click home_btn_shop", "wait 1");
        Assert.Contains(30, Config.playerPrefsKeyCustomizationsUnlocked);
        Assert.False(Active("superpandaPackage"));
    }

    [Fact]
    public void OneTimePackageNeverReopensRepeatablePackageAddsUpAndOperatorSetsPrice()
    {
        Do("wait 3", "click home_btn_shop", "wait 1", "click shop_component_coins/newplayerPackage", "click back_panel_buy", "wait 1");
        // Once bought, the new player package does not reopen when requested through SDKManager.
        SDKManager.OpenPackage(PackageType.NewPlayer);
        Assert.False(Active("popup_panel_package"));
        // Operator "3" changes the prices shown for the confirm and super panda packages.
        SDKManager.Instance.SetOperate("3");
        Do("click shop_component_coins/confirmPackage", "wait 1");
        Assert.Contains("back_txt_newCost: 2元", Show("popup_panel_package"));
        // The confirm package can be bought twice, and its props add to those already held,
        // reaching 13.
        Do("click back_panel_buy", "click shop_component_coins/confirmPackage", "click back_panel_buy", "wait 1");
        Assert.Equal(13, GameMain.Instance.GetPropData(20002).propCount);
        Do("click shop_component_coins/superpandaPackage", "wait 1");
        Assert.Contains("back_txt_newCost: 10元", Show("popup_panel_package"));
    }

    [Fact]
    public void SmallPackagePopupsClose()
    {
        // Every small package popup is open at start, and each one closes with its own close
        // button.
        Do("wait 3");
        foreach (string name in new[] { "confirm", "doubleCoin", "magicHat", "newPlayer", "onsale", "panda", "superPanda" })
        {
            Assert.True(Active("popup_package_" + name));
            Do("click popup_package_" + name + "_close");
            Assert.False(Active("popup_package_" + name));
        }
    }

    [Fact]
    public void AdsPanelPaysWhenTheAdClosesAndSkipCloses()
    {
        // The ad pays 1500 only when it closes, about a second later. The panel and the home
        // button then hide. After Start, skip closes the panel and pays nothing.
        Do("wait 3", "click home_btn_watchAD", "wait 1", "click back_btn_watchVideo", "wait 0.5");
        Assert.Equal(0, Config.playerPrefsKeyCoins);
        Do("wait 1");
        Assert.Equal(1500, Config.playerPrefsKeyCoins);
        Assert.False(Active("popup_panel_freeCoinsOfAds") || Active("home_btn_watchAD"));
        Start();
        Do("wait 3", "click home_btn_watchAD", "wait 1", "click back_btn_skip", "wait 1");
        Assert.False(Active("popup_panel_freeCoinsOfAds"));
        Assert.Equal(1500, Config.playerPrefsKeyCoins);
    }

    [Fact]
    public void StarterPackIsMarkedDisplayedAfterEnoughGamesAndStaysHidden()
    {
        Do("wait 3");
        // With two games already played, this game is the third. Losing it marks the starter pack
        // as displayed while its popup stays hidden.
        HelperPlayerPrefs.SetInt("ppKeyGamesPlayed1", 2);
        Config.playerPrefsKeyTutoStepByStep = 1;
        Do("click home_btn_play", "wait 2", "click popup_missions_btn_play", "wait 1");
        GameController.Instance.LoseGame(0, 0);
        Do("wait 4");
        Assert.False(Active("popup_panel_starterPack"));
        Assert.Equal(1, Config.playerPrefsKeyStarterPackDisplayed);
    }
}
