/*
 * Checks parts below the menus by reading component state, analytics events and the host's log
 * lines rather than screen text. PlayGame restarts the host with a chosen seed, clears the
 * GameAnalytics event list so that a test sees only its own game's events, and then presses play.
 * Jumps taps the jump button once per simulated second. Animation tests build or find GAF clips
 * and follow their objects over time.
 */
using System;
using System.Linq;
using GAF.Core;
using GAFInternal.Objects;
using GameAnalyticsSDK;
using PlayFab.UUnit;
using UnityEngine;
using Xunit;

// Sound, texts, analytics, helpers, GAF animation scripts and canvas objects, the UUnit runner.
public class PartsTests : Play
{
    /// <summary>
    /// Looks up the source by path, so "music" gives Managers/audio_music. A missing object fails
    /// on null at GetComponent.
    /// </summary>
    static AudioSource Source(string name)
    {
        return GameObject.Find("Managers/audio_" + name).GetComponent<AudioSource>();
    }

    /// <summary>
    /// Restarts the host on the same data folder with the given seed. The button parameter lets a
    /// test press something other than the missions popup's play.
    /// </summary>
    void PlayGame(int seed = 1, string button = "popup_missions_btn_play")
    {
        Start(seed);
        Do("wait 3");
        Config.playerPrefsKeyTutoStepByStep = 1;
        // Cleared after the home screen has loaded, so only events from this game are checked
        // later.
        GameAnalytics.Events.Clear();
        Do("click home_btn_play", "wait 2", "click " + button);
    }

    void Jumps(int seconds)
    {
        for (int i = 0; i < seconds; i++)
        {
            Do("down hud_btn_up", "up hud_btn_up", "wait 1");
        }
    }

    [Fact]
    public void SoundsFollowTheGame()
    {
        PlayGame(9);
        Assert.True(Source("music").isPlaying);
        Do("down hud_btn_up");
        Assert.Equal("jump", Source("sound").lastOneShot.name);
        // Sixteen more seconds of jumping on seed 9 bring the music down to 0.4 and start the rain
        // at full volume.
        Jumps(16);
        Assert.Equal(0.4f, Source("music").volume, 3);
        Assert.True(Source("rain").isPlaying);
        Assert.Equal(1f, Source("rain").volume);
        // A fever bonus pauses the music and plays its own clip on the bonus source. The music
        // resumes about 8 s later.
        PlayerController.Instance.Collision(ItemType.BonusFever, Vector3.zero);
        Do("wait 0.1");
        Assert.True(Source("music").paused);
        Assert.Equal("musicFever", Source("bonus").clip.name);
        Assert.True(Source("bonus").isPlaying);
        Do("wait 8");
        Assert.False(Source("bonus").isPlaying);
        Assert.True(Source("music").isPlaying);
    }

    [Fact]
    public void TextsByKeyAndWithValues()
    {
        Do("wait 3");
        string home = Show("home_missions");
        // Descriptions are formatted with their numbers, so no {0} placeholder is left in the
        // text.
        Assert.Matches(@"home_missions_0_description: [A-Za-z ]+ \d+", home);
        Assert.DoesNotContain("{0}", home);
        Do("click home_btn_options", "wait 1");
        Assert.Equal(Localization.GetText("ui.optionsTitle").ToUpper(), GameObject.Find("options_txt_title").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void AGameSendsItsAnalyticsAndTheShopItsTuneEvent()
    {
        PlayGame();
        Do("wait 1", "click hud_btn_pause", "wait 1", "click pause_btn_home", "wait 1", "click popup_quit_btn_yes", "wait 2");
        Assert.Equal("progression:Start:round:round1::0", GameAnalytics.Events.First());
        Assert.Contains("design:pause:homeClicked:confirm", GameAnalytics.Events);
        // Counting the Tune lines before and after the click shows one open_shop event per shop
        // opening.
        int opened = EngineHost.Logs.Count(l => l == "Tune event: open_shop");
        Do("click menu_coins", "wait 1");
        Assert.Equal(opened + 1, EngineHost.Logs.Count(l => l == "Tune event: open_shop"));
    }

    [Fact]
    public void NoAnalyticsAt500000Coins()
    {
        Do("wait 3");
        // Stored before PlayGame restarts the host. At 500000 coins neither analytics nor Tune
        // events are sent.
        Config.playerPrefsKeyCoins = 500000;
        PlayGame();
        Do("wait 1", "click hud_btn_pause", "wait 1", "click pause_btn_home", "wait 1", "click popup_quit_btn_yes", "wait 2", "click menu_coins", "wait 1");
        Assert.Empty(GameAnalytics.Events);
        Assert.DoesNotContain("Tune event: open_shop", EngineHost.Logs);
    }

    [Fact]
    public void PoolReusesHiddenObjects()
    {
        Do("wait 3");
        // A prefab registered under fx/star lets the pool load it by folder and name. A returned
        // object comes back as the same instance, active again, and a request made while it is in
        // use creates a new one.
        EngineHost.RegisterPrefab("fx/star", EngineHost.NewPrefab("star"));
        GameObject star = GameObjectPool.CreateObject("game", "star", "fx");
        Assert.Equal("star(Clone)", star.name);
        GameObjectPool.MyDestory(star);
        Assert.Same(star, GameObjectPool.CreateObject("game", "star", "fx"));
        Assert.True(star.activeSelf);
        Assert.NotSame(star, GameObjectPool.CreateObject("game", "star", "fx"));
    }

    /// <summary>
    /// Counts how often each framerate band callback fires.
    /// </summary>
    class FpsBands : HelperFPS.IFpsListener
    {
        public int low, medium, full;
        public void onLowFramerate() { low++; }
        public void onMediumFramerate() { medium++; }
        public void onFullFramerate() { full++; }
    }

    [Fact]
    public void FpsMeterReportsTheBandEveryHalfSecond()
    {
        FpsBands bands = new FpsBands();
        Do("wait 3");
        HelperFPS.iFpsListener = bands;
        Do("wait 1");
        HelperFPS.iFpsListener = null;
        // One second with the listener set gives two reports, one per half second, both in the
        // full band.
        Assert.Equal(2, bands.full);
        Assert.Equal(0, bands.low + bands.medium);
    }

    [Fact]
    public void ComboPopupPlaysItsClipWithPitchAndGoes()
    {
        PlayGame();
        Do("wait 1");
        PlayerController.Instance.Collision(ItemType.Panda, Vector3.zero);
        PlayerController.Instance.Collision(ItemType.Panda, Vector3.zero);
        // Each panda hit makes a score popup. Only the second shows the combo clip, playing idle2,
        // with the combo sound at pitch 0.9. Both popups are gone 1.5 s later.
        ScoreAnimController[] popups = UnityEngine.Object.FindObjectsOfType<ScoreAnimController>();
        Assert.Equal(2, popups.Length);
        // Takes the second GAF clip under each popup and requires exactly one of them to be
        // enabled.
        GAFMovieClip combo = popups.Select(p => p.GetComponentsInChildren<GAFMovieClip>()[1]).Single(c => c.enabled);
        Assert.Equal("idle2", combo.currentSequence.name);
        Assert.Equal(0.9f, Source("combo").pitch, 3);
        Assert.Equal("combo", Source("combo").lastOneShot.name);
        Do("wait 1.5");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<ScoreAnimController>());
    }

    [Fact]
    public void RoundAnimationRunsItsCanvasObjects()
    {
        PlayGame();
        GameObject round = GameController.Instance.prebabRound;
        // Jumps one second at a time, at most 40 times, until the round object becomes active.
        for (int i = 0; i < 40 && !round.activeSelf; i++)
        {
            Jumps(1);
        }
        Do("wait 0.5");
        GAFCanvasObjectInternal[] objects = round.GetComponentsInChildren<GAFCanvasObjectInternal>();
        Assert.Equal(new[] { "round_banner", "round_number" }, objects.Select(o => o.name));
        // The round number uses the masked implementation and starts with zero alpha and culled.
        // Half a second later the HUD shows round 2 and the number is drawn.
        Assert.Equal("GAFCanvasMaskedObjectImpl", objects[1].impl.GetType().Name);
        Assert.Equal(0f, objects[1].currentState.alpha);
        Assert.True(objects[1].GetComponent<CanvasRenderer>().cull);
        Assert.Equal("1", GameController.Instance.hudRound.text);
        Do("wait 0.5");
        Assert.Equal("2", GameController.Instance.hudRound.text);
        Assert.False(objects[1].GetComponent<CanvasRenderer>().cull);
        // The number sits in front of the banner with a smaller z. The banner's x is its state x
        // divided by 100, so a state x of 250 gives 2.5.
        Assert.True(objects[1].transform.localPosition.z < objects[0].transform.localPosition.z);
        Assert.Equal(objects[0].currentState.localPosition.x / 100f, objects[0].transform.localPosition.x, 3);
        // A colored object added to a fresh clip gets the plain canvas implementation instead of
        // the masked one.
        GAFMovieClip tint = new GameObject("round_tint").AddComponent<GAFMovieClip>();
        tint.transform.SetParent(round.transform);
        tint.setTimeline(1);
        tint.addCanvasObject(1, "tint", ObjectBehaviourType.Colored);
        tint.reload();
        Assert.Equal("GAFCanvasObjectImpl", tint.GetComponentInChildren<GAFCanvasObjectInternal>().impl.GetType().Name);
        Do("wait 1.5");
        Assert.False(round.activeSelf);
    }

    [Fact]
    public void ChronoClipDestroysItsObjectAtFrame43()
    {
        Do("wait 3");
        // A 60-frame idle1 timeline under the chrono controller. The object still exists at 1.3 s
        // and has been destroyed by 1.5 s, which the bool checks detect.
        GameObject chrono = new GameObject("chrono", typeof(ChronoAnimController));
        GameObject clip = new GameObject("clip");
        clip.transform.SetParent(chrono.transform);
        clip.AddComponent<GAFMovieClip>().setTimeline(60, ("idle1", 1, 60, false));
        Do("wait 1.3");
        Assert.True(chrono);
        Do("wait 0.2");
        Assert.False(chrono);
    }

    /// <summary>
    /// Gives the runner one passing and one failing test to find.
    /// </summary>
    public class SampleCase : UUnitTestCase
    {
        [UUnitTest]
        public void Passes()
        {
        }

        [UUnitTest]
        public void Fails()
        {
            throw new InvalidOperationException("failed on purpose");
        }
    }

    [Fact]
    public void UUnitRunnerRunsOneTestPerFrameThenReportsAndGoes()
    {
        Do("wait 3");
        // The runner exists after the first step. After the second step it has logged the
        // failure's message and destroyed itself.
        GameObject runner = new GameObject("runner", typeof(UnityIncrementalTestRunner));
        EngineHost.Step();
        Assert.True(runner);
        EngineHost.Step();
        Assert.False(runner);
        Assert.Contains(EngineHost.Logs, l => l.Contains("failed on purpose"));
    }
}
