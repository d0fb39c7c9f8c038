/*
 * Builds the first scene's object tree and wires the controllers to it. Scene1 makes the manager
 * object with its audio sources, two cameras, the loader and five top-level canvases, fills them
 * through Game, GameUi, Menu and Sdk, and ends with the store manager. The order of these calls
 * matters: Menu looks up the pause button GameUi made, Scene1 then finds popups by the names Menu
 * gave them, and Game and Shop read templates from Prefabs, which throws for any name BuildPrefabs
 * has not registered. Most references are plain field assignments, and small helpers such as
 * Control, Counter, Missions, Grid, Island and Proup build repeated pieces with fixed child names
 * that Program's commands address by path.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The character's y is GroundY, and the shadow and the supports are placed below it by amounts
    /// worked out from the two heights.
    /// </summary>
    public const float GroundY = -651f;
    public const float PlayerHeight = 400f;
    public const float SupportHeight = 100f;
    /// <summary>
    /// Five x values 350 apart, symmetric about 0; support i gets Lanes[i] as its x.
    /// </summary>
    static readonly float[] Lanes = { -700f, -350f, 0f, 350f, 700f };

    static void Scene1()
    {
        GameObject managers = Obj("Managers", null, typeof(HelperAtlas), typeof(Localization), typeof(SoundManager), typeof(HelperPlayFab), typeof(HelperFacebookTracking), typeof(HelperFPS));
        SoundManager sound = managers.GetComponent<SoundManager>();
        sound.music = Snd("music");
        sound.musicSource = Source("music", managers);
        sound.bonusSource = Source("bonus", managers);
        sound.soundSource = Source("sound", managers);
        sound.sound2Source = Source("sound2", managers);
        sound.comboSource = Source("combo", managers);
        sound.loopSource = Source("loop", managers);
        sound.rainSource = Source("rain", managers);
        sound.snowSource = Source("snow", managers);
        sound.thunderSource = Source("thunder", managers);
        // Component.name is the owning object's name and Source prefixes "audio_", so these two
        // sources request the clips audio_rain and audio_snow. Both loop and start disabled.
        foreach (AudioSource weather in new[] { sound.rainSource, sound.snowSource })
        {
            (weather.clip, weather.loop, weather.enabled) = (Snd(weather.name), true, false);
        }
        // The MainCamera tag is what Camera.main looks up. An orthographic size of 1080 is half
        // the visible height, so the view spans 2160 units vertically.
        GameObject mainCamera = At(Obj("Main Camera", null, typeof(Camera)), 0, 0, -500);
        mainCamera.tag = "MainCamera";
        mainCamera.GetComponent<Camera>().orthographicSize = 1080f;
        At(Obj("CameraFX", null, typeof(Camera)), 0, 0, -7);
        Obj("_sdk_NPBinding", null, typeof(Rating));
        GameObject anim = Off(Ui("anim_earningCoins", null, typeof(Image), typeof(AnimWinCoinsController)));
        // Two one-second clips on the earning-coins object, one for the WinCoin trigger and one
        // with no trigger, both registered with EndAnimation.
        AnimEvent(anim, "WinCoin", 1f, "EndAnimation");
        AnimEvent(anim, null, 1f, "EndAnimation");

        GameObject loaderCanvas = Ui("canvas_loader", null);
        GameLoader loader = Obj("GameLoader", null, typeof(GameLoader)).GetComponent<GameLoader>();
        loader.canvasLoader = loaderCanvas;
        loader.animLoader = Img("anim_loader", loaderCanvas.transform).gameObject;

        // canvas_game gets the background and canvas_game_2 the GameController, under which Game
        // puts the playable objects; all five canvases pass through Off and are then given to the
        // loader.
        GameObject canvasGame = Off(Obj("canvas_game", null));
        GameObject canvasGame2 = Off(Obj("canvas_game_2", null, typeof(GameController)));
        GameObject uiGame = Off(Ui("canvas_ui_game", null));
        GameObject menu = Off(Ui("canvas_ui_menu", null, typeof(MenuController)));
        GameObject sdk = Off(Ui("canvas_sdk", null));
        loader.canvasGame = canvasGame;
        loader.canvasGame2 = canvasGame2;
        loader.uiCanvasGame = uiGame;
        loader.uiCanvasMenu = menu;
        loader.sdkNotifications = sdk;

        GameController gc = canvasGame2.GetComponent<GameController>();
        // Game runs before GameUi and Menu because it sets gc.uiGame's neighbours' dependencies?
        // No: GameUi must run before Menu, since Menu finds hud_btn_pause inside gc.uiGame, and
        // the Find calls below need the popups Menu creates.
        Game(canvasGame, gc);
        GameUi(uiGame, gc);
        Menu(menu, gc, anim);
        Sdk(sdk);
        // Transform.Find with a plain name checks direct children only, which holds because Menu
        // creates popup_panel_noInternet straight under the menu canvas. The store manager below
        // reuses this same popup.
        loader.noInternetPopup = menu.transform.Find("popup_panel_noInternet").gameObject;

        StoreItemsManager store = Obj("StoreManager", null, typeof(StorePlatformManager), typeof(StoreItemsManager)).GetComponent<StoreItemsManager>();
        // The one loader image serves as both loader and loaderAnim.
        store.loader = Off(Ui("store_loader", null, typeof(Image)));
        store.loaderAnim = store.loader;
        store.noInternetPopup = loader.noInternetPopup;
        store.animCoins = anim;
        store.soundCollectCoins = Snd("collectCoins");
        store.starterpackManager = menu.transform.Find("popup_panel_starterPack").GetComponent<StarterPackManager>();
        // One pack per purchase entry, all consumable: idPbg is the entry's position and idStore
        // its id as text. Purchases with ids 7 and 9 give packs with idPbg 0 and 1 and idStore "7"
        // and "9".
        store.items = Constants.purchases.Select((p, i) => new StoreItemsManager.Pack { name = p.value, idPbg = i, idStore = p.id.ToString(), isConsumable = true, isBestOffer = p.isBestOffer, isBestBuy = p.isBestBuy }).ToList();
        // Built from items in the same order, so productIdentifiers[k] belongs to items[k].
        store.productIdentifiers = store.items.Select(p => p.idStore).ToArray();

    }

    /// <summary>
    /// Each source sits on its own child named audio_&lt;name&gt; under parent.
    /// </summary>
    static AudioSource Source(string name, GameObject parent)
    {
        return Obj("audio_" + name, parent.transform, typeof(AudioSource)).GetComponent<AudioSource>();
    }

    /// <summary>
    /// Fills two roots: the background layers under a BackgroundController on canvas_game, and the
    /// player, shadow, supports, walls, titles, round banner and resource manager under the
    /// GameController's object. Most fields of bg and gc are set here and nowhere else in this
    /// file.
    /// </summary>
    static BackgroundController Game(GameObject canvasGame, GameController gc)
    {
        BackgroundController bg = Obj("game_background", canvasGame.transform, typeof(BackgroundController)).GetComponent<BackgroundController>();
        Transform t = bg.transform;
        bg.background0 = At(Obj("background0", t, typeof(SpriteRenderer)), 0, 0, 500);
        bg.background1_1 = At(Obj("background1_1", t, typeof(SpriteRenderer)), 0, -200, 490);
        // background1 and foreground1 each come as a pair, with the _2 copy given an x 2048
        // greater than the _1 copy and the same depth value.
        bg.background1_2 = At(Obj("background1_2", t, typeof(SpriteRenderer)), 2048, -250, 490);
        bg.background2 = At(Obj("background2", t, typeof(SpriteRenderer)), 0, -1000, 480);
        bg.background3 = At(Obj("background3", t, typeof(SpriteRenderer)), 0, -580, 470);
        // The four islands get 1, 1, 3 and 5 sprite parts; Island gives every island the depth
        // value 450.
        bg.backgroundIsland41 = Island("backgroundIsland41", t, 1, -800, 100);
        bg.backgroundIsland42 = Island("backgroundIsland42", t, 1, 800, 150);
        bg.backgroundIsland51 = Island("backgroundIsland51", t, 3, -600, -100);
        bg.backgroundIsland52 = Island("backgroundIsland52", t, 5, 600, -50);
        bg.foreground1_1 = At(Obj("foreground1_1", t, typeof(SpriteRenderer)), 0, -915, -100);
        bg.foreground1_2 = At(Obj("foreground1_2", t, typeof(SpriteRenderer)), 2048, -915, -100);
        bg.foreground0 = At(Obj("foreground0", t, typeof(SpriteRenderer)), 0, -475, -110);
        Transform g2 = gc.transform;
        gc.itemsContainer = Obj("game_items", g2);
        PlayerController player = Off(Obj("game_player", g2, typeof(PlayerController))).GetComponent<PlayerController>();
        // These indexer lookups throw KeyNotFoundException unless BuildPrefabs has already
        // registered score_anim, bonus_shield and bonus_magnet.
        player.prefabScore = Prefabs["score_anim"];
        player.prefabShield = Prefabs["bonus_shield"];
        player.prefabMagnet = Prefabs["bonus_magnet"];
        player.furryPunch = Off(Obj("game_furry_punch", g2, typeof(SimpleAnimController)));
        GafChild("furry_punch_clip", player.furryPunch.transform, 30);
        (player.coinSound, player.bonusSound, player.magnetSound) = (Snd("coin"), Snd("bonus"), Snd("magnet"));
        // The character is a child of the player and gets x 0 and y GroundY; its 200 by
        // PlayerHeight box and the Character tag are set next.
        GameObject hero = At(Obj("character", player.transform, typeof(CharacterAnimController), typeof(CharacterSkinController)), 0, GroundY, 0);
        hero.tag = "Character";
        Box(hero, 200f, PlayerHeight);
        Body(hero);
        // A 280-frame clip in named sequences; idle, fly, fall and dash loop, the rest play once,
        // and frames 131 to 149 belong to no sequence.
        GAF.Core.GAFMovieClip heroClip = GafChild("hero_clip", hero.transform, 280,
            ("idle", 1, 20, true), ("take-off", 21, 30, false), ("fly", 31, 40, true), ("fall", 41, 50, true), ("landing", 51, 60, false),
            ("dead", 61, 130, false), ("move", 150, 200, false), ("dead2", 201, 228, false), ("attack", 229, 240, false),
            ("collect", 241, 252, false), ("move3", 253, 270, false), ("dash", 271, 280, true));
        // Three hat slots as children of the clip, each with a sprite and a GAFObject.
        foreach (string hat in new[] { "107_58", "chapeau", "dash_chapeau" })
        {
            Obj(hat, heroClip.transform, typeof(SpriteRenderer), typeof(GAF.Objects.GAFObject));
        }
        CharacterAnimController cac = hero.GetComponent<CharacterAnimController>();
        cac.landingSound = Snd("landing");
        cac.jumpSound = Snd("jump");
        cac.stompSound = Snd("stomp");
        // prefabSkin[i] is the transform of template hat_i, so the array index is the
        // customization id the hat was built for.
        hero.GetComponent<CharacterSkinController>().prefabSkin = Enumerable.Range(0, HatCount()).Select(i => Prefabs["hat_" + i].transform).ToArray();
        gc.playerObject = player.gameObject;
        bg.character = hero;
        // GroundY - PlayerHeight / 2 = -651 - 200 = -851, half a player height below the
        // character's y.
        bg.shadow = At(Obj("game_shadow", g2, typeof(SpriteRenderer)), 0, GroundY - PlayerHeight / 2, 10);
        gc.supports = new GameObject[5];
        // Support i gets x Lanes[i] and y GroundY - (PlayerHeight + SupportHeight) / 2 = -651 -
        // 250 = -901, with a 300 by SupportHeight box. The count 5 matches the length of Lanes and
        // of the supports array, written separately in each place.
        for (int i = 0; i < 5; i++)
        {
            GameObject support = At(Obj("game_support_" + i, g2, typeof(SupportController)), Lanes[i], GroundY - (PlayerHeight + SupportHeight) / 2, 20);
            Box(support, 300f, SupportHeight);
            // warning (1-64) loops, disparition (65-97) and apparition (98-135) play once; each
            // support clip gets twelve sprite parts.
            GAF.Core.GAFMovieClip clip = GafChild("support_clip", support.transform, 135, ("warning", 1, 64, true), ("disparition", 65, 97, false), ("apparition", 98, 135, false));
            for (int j = 0; j < 12; j++)
            {
                Obj("support_part_" + j, clip.transform, typeof(SpriteRenderer));
            }
            gc.supports[i] = support;
        }
        // The same array instance as gc.supports, so an element replaced through either field is
        // seen through both.
        bg.socles = gc.supports;
        // Walls get x -1050 and 1050 and 200 by 6000 boxes; with the default zero offset each box
        // spans 950 to 1150 from the centre line, beyond the outer lanes at 700.
        At(Obj("wall_left", g2, typeof(WallController)), -1050, 0, 0).AddComponent<BoxCollider2D>().size = new Vector2(200f, 6000f);
        At(Obj("wall_right", g2, typeof(WallController)), 1050, 0, 0).AddComponent<BoxCollider2D>().size = new Vector2(200f, 6000f);
        gc.title = Obj("game_title", g2, typeof(SpriteRenderer));
        gc.modeBackground = Off(Obj("game_mode_background", g2, typeof(SpriteRenderer)));
        // modeRenderer is the SpriteRenderer on modeBackground; the two mode sprites are loaded
        // for later use.
        gc.modeRenderer = gc.modeBackground.GetComponent<SpriteRenderer>();
        gc.rendererModeFever = Spr("mode-fever");
        gc.rendererModeFurry = Spr("mode-furry");
        gc.feverTitle = Off(Obj("game_fever_title", g2, typeof(FeverAnimController)));
        GafChild("fever_clip", gc.feverTitle.transform, 60);
        gc.furryTitle = Off(Obj("game_furry_title", g2, typeof(FurryAnimController)));
        gc.furryTitle.GetComponent<FurryAnimController>().furryPunchSound = Snd("furryPunch");
        GafChild("furry_clip", gc.furryTitle.transform, 60);
        gc.furryTitleEnd = Off(Obj("game_furry_title_end", g2, typeof(SimpleAnimController)));
        GafChild("furry_end_clip", gc.furryTitleEnd.transform, 40);
        gc.prebabRound = Off(Obj("game_round", g2, typeof(Canvas)));
        GAF.Core.GAFMovieClip round = GafChild("round_clip", gc.prebabRound.transform, 292);
        // Banner shown for frames 1 to 58 at z 0, number shown for 25 to 58 at z 1 with masked
        // behaviour.
        round.addCanvasObject(1, "round_banner", GAFInternal.Objects.ObjectBehaviourType.Simple, Shown(1, 58, 0));
        round.addCanvasObject(2, "round_number", GAFInternal.Objects.ObjectBehaviourType.Masked, Shown(25, 58, 1));
        ResourcesManager res = Off(Obj("res_manager", g2, typeof(ResourcesManager))).GetComponent<ResourcesManager>();
        // gafs[k] is template gaf(k+1), so res.gaf1 receives gaf1 and res.gaf21 receives gaf21.
        GameObject[] gafs = Enumerable.Range(1, 21).Select(i => Prefabs["gaf" + i]).ToArray();
        (res.gaf1, res.gaf2, res.gaf3, res.gaf4, res.gaf5, res.gaf6, res.gaf7) = (gafs[0], gafs[1], gafs[2], gafs[3], gafs[4], gafs[5], gafs[6]);
        (res.gaf8, res.gaf9, res.gaf10, res.gaf11, res.gaf12, res.gaf13, res.gaf14) = (gafs[7], gafs[8], gafs[9], gafs[10], gafs[11], gafs[12], gafs[13]);
        (res.gaf15, res.gaf16, res.gaf17, res.gaf18, res.gaf19, res.gaf20, res.gaf21) = (gafs[14], gafs[15], gafs[16], gafs[17], gafs[18], gafs[19], gafs[20]);
        // The three lists start empty, and container is the gaf_container template rather than a
        // new object.
        res.listGAF1 = new List<GameObject>();
        res.listGAF2 = new List<GameObject>();
        res.listGAF3 = new List<GameObject>();
        res.container = Prefabs["gaf_container"];
        gc.resManager = res.gameObject;
        // The coin list starts empty; each item template below comes from ItemPrefab under the
        // matching name.
        gc.coins = new List<GameObject>();
        gc.prefabItemCoin = Prefabs["item_coin"];
        gc.prefabItemCoinX2 = Prefabs["item_coinX2"];
        gc.prefabItemCoin2 = Prefabs["item_coin2"];
        gc.prefabItemPanda = Prefabs["item_panda"];
        gc.prefabItemPandaDown = Prefabs["item_pandaDown"];
        gc.prefabItemPandaBad = Prefabs["item_pandaBad"];
        gc.prefabItemPandaFurry = Prefabs["item_pandaFurry"];
        gc.prefabItemBonusShield = Prefabs["item_bonusShield"];
        gc.prefabItemBonusMagnet = Prefabs["item_bonusMagnet"];
        gc.prefabItemBonusFever = Prefabs["item_bonusFever"];
        gc.prefabItemBonusFurry = Prefabs["item_bonusFurry"];
        gc.musicGameFever = Snd("musicFever");
        gc.musicGameFurry = Snd("musicFurry");
        gc.soundRound = Snd("round");
        gc.soundSupportAppear = Snd("supportAppear");
        gc.soundSupportDisappear = Snd("supportDisappear");
        gc.soundResume1 = Snd("resume1");
        gc.soundResume2 = Snd("resume2");
        gc.soundResume3 = Snd("resume3");
        return bg;
    }

    /// <summary>
    /// Builds to + 1 states, for frames 1 through to + 1: alpha is 1 inside from to to and 0
    /// elsewhere, x is 10 per frame, z is fixed. Shown(25, 58, 1) gives 59 states, hidden for
    /// frames 1-24 and 59, visible for 25-58, with x running from 10 to 590.
    /// </summary>
    static GAFInternal.Data.GAFObjectStateData[] Shown(int from, int to, int z)
    {
        return Enumerable.Range(1, to + 1).Select(f => new GAFInternal.Data.GAFObjectStateData { alpha = f >= from && f <= to ? 1f : 0f, localPosition = new Vector2(10 * f, 0), zOrder = z }).ToArray();
    }

    /// <summary>
    /// Makes an empty holder, passes x, y and 450 to At, and gives it parts sprite children named
    /// &lt;name&gt;_0 onwards.
    /// </summary>
    static GameObject Island(string name, Transform parent, int parts, float x, float y)
    {
        GameObject island = At(Obj(name, parent), x, y, 450);
        for (int i = 0; i < parts; i++)
        {
            Obj(name + "_" + i, island.transform, typeof(SpriteRenderer));
        }
        return island;
    }

    /// <summary>
    /// game_ui holds the HUD, the five touch controls and the pause and package buttons; the
    /// mission notification, loader, tutorial and the missions and revive popups are created
    /// directly on the canvas beside it.
    /// </summary>
    static void GameUi(GameObject canvas, GameController gc)
    {
        Transform c = canvas.transform;
        GameObject ui = Off(Ui("game_ui", c));
        gc.uiGame = ui;
        GameObject hud = Ui("hud", ui.transform);
        gc.hud = hud;
        gc.hudRoundLabel = Txt("hud_round_label", hud.transform);
        gc.hudRound = Txt("hud_round", hud.transform, "1");
        gc.hudRoundJauge = Img("hud_round_jauge", hud.transform);
        Off(Img("roundIcon", hud.transform).gameObject);
        GameObject notif = Ui("hud_mission_completed", c, typeof(MissionNotifController));
        notif.GetComponent<MissionNotifController>().label = Txt("hud_mission_completed_txt", notif.transform);
        notif.GetComponent<MissionNotifController>().missionNotifSound = Snd("missionNotif");
        AnimEvent(notif, "MissionNotifOpen", 2f, "EndAnimNotif");
        // Each direction has its own Controls object bound to gc; Program's down and up commands
        // press them by name, such as "down hud_btn_left".
        gc.btnUp = Control("hud_btn_up", ui.transform, Controls.MouseOverType.ActionTop, gc);
        gc.btnDown = Control("hud_btn_down", ui.transform, Controls.MouseOverType.ActionBottom, gc);
        gc.btnLeft = Control("hud_btn_left", ui.transform, Controls.MouseOverType.ActionLeft, gc);
        gc.btnRight = Control("hud_btn_right", ui.transform, Controls.MouseOverType.ActionRight, gc);
        Controls shield = Control("hud_btn_shield", ui.transform, Controls.MouseOverType.ActionShield, gc);
        gc.shieldCount = Txt("hud_shield_count", shield.transform, "0");
        // The pause button gets no handler here; Menu attaches mc.PauseClicked to it later through
        // FindChild.
        gc.btnPause = Btn("hud_btn_pause", ui.transform, null).gameObject;
        Btn("superpandaPackage", ui.transform, null);
        Btn("doublecoinPackage", ui.transform, null);
        Btn("confirmPackage", ui.transform, null);
        gc.canvasLoader = Off(Ui("game_loader", c, typeof(Image)));
        gc.birdLoader = Off(Img("game_loader_bird", gc.canvasLoader.transform).gameObject);
        gc.tutorial = Off(Ui("game_tutorial", c, typeof(HelperTutorial))).GetComponent<HelperTutorial>();
        gc.tutorial.description = Txt("game_tutorial_txt", gc.tutorial.transform);
        PopupMissions popup = Off(Ui("popup_missions", c, typeof(PopupMissions))).GetComponent<PopupMissions>();
        gc.popupMissions = popup.gameObject;
        // The popup buttons call straight into GameController methods.
        Btn("popup_missions_btn_play", popup.transform, gc.PlayMissionsClicked, "PLAY");
        Btn("popup_missions_btn_skip", popup.transform, gc.SkipRounds, "SKIP");
        popup.missionsController = Missions("popup_missions_list", popup.transform);
        gc.popupRevive = Ui("popup_revive", c);
        gc.reviveCostText = Txt("popup_revive_cost", gc.popupRevive.transform);
        Btn("popup_revive_btn_revive", gc.popupRevive.transform, gc.ReviveClicked, "REVIVE");
        Btn("popup_revive_btn_giveUp", gc.popupRevive.transform, gc.GiveUpClicked, "NO THANKS");
    }

    /// <summary>
    /// Creates a Controls object with an image child &lt;name&gt;_img, sets its action type and
    /// game controller, and gives it the white material asset.
    /// </summary>
    static Controls Control(string name, Transform parent, Controls.MouseOverType type, GameController gc)
    {
        Controls control = Ui(name, parent, typeof(Controls)).GetComponent<Controls>();
        Img(name + "_img", control.transform);
        control.mouseOverType = type;
        control.gameController = gc;
        control.whiteMaterial = Asset<Material>("white");
        return control;
    }

    /// <summary>
    /// Reuses the object's Animator or adds one, and sets UnscaledTime so it keeps running while
    /// Time.timeScale is 0. The clip is named &lt;object&gt;_&lt;trigger&gt;; a null trigger
    /// concatenates as empty, so anim_earningCoins with null gives anim_earningCoins_. length is
    /// passed again paired with method.
    /// </summary>
    static void AnimEvent(GameObject go, string trigger, float length, string method)
    {
        Animator a = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
        a.updateMode = AnimatorUpdateMode.UnscaledTime;
        EngineHost.AddAnimatorClip(a, trigger, go.name + "_" + trigger, length, (length, method));
    }

    /// <summary>
    /// Builds every menu panel under the menu canvas and links them to each other. A field can only
    /// point at a panel once it exists, so the shop controllers receive the no-coin, starter-pack
    /// and no-internet popups at the end.
    /// </summary>
    static void Menu(GameObject menu, GameController gc, GameObject earning)
    {
        Transform m = menu.transform;
        Counter("menu_coins", m);

        GameObject homeGo = Ui("home_panel", m, typeof(HomeController));
        Transform h = homeGo.transform;
        HomeController home = homeGo.GetComponent<HomeController>();
        // tapToPlay is the text inside the play button, not the button itself.
        home.tapToPlay = Txt("home_txt_tapToPlay", Btn("home_btn_play", h, home.TapToPlayClicked).transform);
        home.bestScore = Txt("home_txt_bestScore", h);
        home.gamesPlayed = Txt("home_txt_gamesPlayed", h);
        home.btnNewplayer = Btn("home_btn_newplayer", h, null);
        home.btnOnsale = Btn("home_btn_onsale", h, null);
        home.btnWatchAD = Btn("home_btn_watchAD", h, null);
        // These home missions become gc.missionsController and later end.menuMissionsController,
        // one instance shared by both.
        MissionsController menuMissions = Missions("home_missions", h);
        MissionsLevelController level = Ui("home_missions_level", h, typeof(MissionsLevelController)).GetComponent<MissionsLevelController>();
        level.title = Txt("home_missions_level_title", level.transform);
        level.level = Txt("home_missions_level_value", level.transform);
        gc.missionsController = menuMissions;
        MenuController mc = menu.GetComponent<MenuController>();
        mc.gameController = gc;
        mc.panelHome = homeGo;
        Btn("home_btn_options", h, mc.OptionsClicked);
        // The lambda fixes the shop argument to 0, the customization component's place in
        // shop.components.
        Btn("home_btn_shop", h, () => mc.ShopClicked(0));
        // Depends on GameUi having run, since hud_btn_pause is created there.
        GlobalTools.FindChild<Button>(gc.uiGame.transform, "hud_btn_pause").onClick.AddListener(mc.PauseClicked);

        GameObject ads = Ui("popup_panel_freeCoinsOfAds", m, typeof(AdsPanelController));
        AdsPanelController adsPanel = ads.GetComponent<AdsPanelController>();
        Anim(ads, "PopupNoCoinFirstFrame", "PopupNotEnoughCoinsOpen", "PopupNotEnoughCoinsClose");
        adsPanel.popupSound = Snd("popup");
        // The ads panel and the home panel refer to the same watch-ad button.
        adsPanel.btnWatchAD = home.btnWatchAD;
        home.adsPanelController = adsPanel;
        GameObject back = Img("popup_img_back", ads.transform).gameObject;
        Btn("back_btn_watchVideo", back.transform, null, "WATCH");
        Btn("back_btn_skip", back.transform, null, "SKIP");

        OptionsController options = Off(Ui("options_panel", m, typeof(OptionsController))).GetComponent<OptionsController>();
        Transform o = options.transform;
        options.title = Txt("options_txt_title", o);
        // Music, sound, language and tutorial buttons each get an empty label and a starting
        // sprite name.
        options.btMusic = Btn("options_btn_music", o, options.MusicClicked, "", "bt-music-on");
        options.btSound = Btn("options_btn_sound", o, options.SoundClicked, "", "bt-sound-on");
        options.btLang = Btn("options_btn_lang", o, options.LangClicked, "", "bt-lang-english");
        options.btTutoGame = Btn("options_btn_tuto", o, options.TutoGameClicked, "", "bt-tuto-on");
        options.btRestore = Btn("options_btn_restore", o, options.RestoreClicked, "");
        options.btControls = Btn("options_btn_controls", o, options.ControlsGameClicked, "CONTROLS");
        Btn("options_btn_reset", o, options.ResetClicked, "RESET");
        Btn("options_btn_back", o, mc.BackClicked);
        mc.panelOptions = options.gameObject;
        options.version = Txt("options_txt_version", o);
        options.tutoComponentPrefab = Prefabs["tuto_component"];
        // The tutorial pager's snap uses the content object as its panel, a separate child rect as
        // its center, and a grid of nav template cells with the nav material as its pagination.
        options.tutoPanel = Ui("options_tuto", o, typeof(ScrollRectSnap));
        options.tutoPanelContent = Ui("options_tuto_content", options.tutoPanel.transform, typeof(HelperTexts));
        ScrollRectSnap tutoSnap = options.tutoPanel.GetComponent<ScrollRectSnap>();
        tutoSnap.speed = 10f;
        tutoSnap.panel = options.tutoPanelContent.GetComponent<RectTransform>();
        tutoSnap.center = Ui("options_tuto_center", options.tutoPanel.transform).GetComponent<RectTransform>();
        tutoSnap.pagination = Ui("options_tuto_pagination", options.tutoPanel.transform, typeof(GridLayoutGroup), typeof(Pagination)).GetComponent<Pagination>();
        tutoSnap.pagination.prefab = Prefabs["nav"];
        tutoSnap.pagination.color = Asset<Material>("nav");
        Texts(options.tutoPanelContent);
        Texts(options.gameObject, options.title, options.version);

        (ShopCustomizationController custo, ShopFreeCoinsController free) = Shop(m, earning, mc);

        PauseGameController pause = Off(Ui("pause_panel", m, typeof(PauseGameController))).GetComponent<PauseGameController>();
        Transform p = pause.transform;
        Anim(pause.gameObject, "PanelPauseAnimFirstFrame", "PauseOpen", "PauseClose");
        pause.title = Txt("pause_txt_title", p);
        pause.titleMissions = Txt("pause_txt_missions", p);
        pause.btMusic = Btn("pause_btn_music", p, pause.MusicClicked, "", "bt-music-on");
        pause.btSound = Btn("pause_btn_sound", p, pause.SoundClicked, "", "bt-sound-on");
        pause.btLang = Btn("pause_btn_lang", p, pause.LangClicked, "", "bt-lang-english");
        pause.btHome = Btn("pause_btn_home", p, pause.HomeClicked, "");
        pause.btReplay = Btn("pause_btn_replay", p, pause.ReplayClicked, "");
        Btn("pause_btn_play", p, pause.PlayClicked, "PLAY");
        pause.missionsController = Missions("pause_missions", p);
        mc.panelPause = pause.gameObject;
        // The quit confirmation is a child of the pause panel, so it can only be active in the
        // hierarchy while that panel is.
        PopupQuit quit = Off(Ui("popup_quit_confirm", p, typeof(PopupQuit))).GetComponent<PopupQuit>();
        Anim(quit.gameObject, "PopupQuitFirstFrame", "PopupQuitConfirmOpen", "PopupQuitConfirmClose");
        quit.title = Txt("popup_quit_title", quit.transform);
        quit.message = Txt("popup_quit_message", quit.transform);
        // yesButton and noButton are the texts inside the buttons, which call the pause
        // controller's confirm and cancel handlers.
        quit.yesButton = Txt("popup_quit_yes_txt", Btn("popup_quit_btn_yes", quit.transform, pause.HomeClickedConfirm).transform);
        quit.noButton = Txt("popup_quit_no_txt", Btn("popup_quit_btn_no", quit.transform, pause.HomeClickedCancel).transform);
        quit.popupSound = Snd("popup");
        pause.popupQuitConfirm = quit.gameObject;
        Texts(pause.gameObject, pause.title, pause.titleMissions);

        EndGameController end = Off(Ui("end_panel", m, typeof(EndGameController))).GetComponent<EndGameController>();
        Transform e = end.transform;
        Anim(end.gameObject, "PanelEndAnimFirstFrame", "EndOpen", "EndClose");
        end.title = Txt("end_txt_title", e);
        end.subtitle = Txt("end_txt_subtitle", e);
        end.scoreText = Txt("end_txt_score", e);
        end.bestScoreText = Txt("end_txt_bestScore", e);
        GameObject best = Ui("end_best", e);
        Anim(best, null, "BestOpen");
        end.bestIcon = Img("end_best_icon", best.transform).gameObject;
        end.coinsCounter = Counter("end_coins", e);
        end.missionsController = Missions("end_missions", e);
        // Unlike the home and pause lists, the end missions list gets a level controller of its
        // own, with title and value texts.
        end.missionsController.levelController = Ui("end_missions_level", e, typeof(MissionsLevelController)).GetComponent<MissionsLevelController>();
        end.missionsController.levelController.title = Txt("end_missions_level_title", end.missionsController.levelController.transform);
        end.missionsController.levelController.level = Txt("end_missions_level_value", end.missionsController.levelController.transform);
        mc.panelEnd = end.gameObject;
        // Shares the home missions controller built above.
        end.menuMissionsController = menuMissions;
        end.buttonVideoGift = Btn("end_btn_gift", e, end.GiftVideoClicked).gameObject;
        end.bestScoreSound = Snd("bestScore");
        Btn("end_btn_replay", e, end.ReplayClicked, "REPLAY");
        Btn("end_btn_home", e, end.HomeClicked, "HOME");
        // The shop notification is an image inside the shop button, and that button opens the shop
        // with true.
        end.shopNotif = Img("end_shop_notif", Btn("end_btn_shop", e, () => end.ShopClicked(true), "SHOP").transform).gameObject;
        Btn("end_btn_share", e, end.ShareClicked, "SHARE");
        // The collect button is stored on the end missions controller, not on the end panel.
        end.missionsController.buttonComplete = Btn("end_btn_missions", e, end.MissionsCompleteClicked, "COLLECT").gameObject;
        GameObject earningPanel = Ui("end_missions_earning", e, typeof(MissionsEarningController));
        MissionsEarningController me = earningPanel.GetComponent<MissionsEarningController>();
        (me.popBadgeSound, me.popLevelSound, me.moveSound, me.collectSound, me.shakeSound) = (Snd("popBadge"), Snd("popLevel"), Snd("move"), Snd("collect"), Snd("shake"));
        Btn("btndoublecoinPackage", earningPanel.transform, null);
        Btn("magichatPackage", earningPanel.transform, null);
        // The same earning-coins object is also given to the no-coin popup and to the shop.
        end.earningCoins = earning;

        PopupNoCoin noCoin = Off(Ui("popup_panel_notEnoughCoins", m, typeof(PopupNoCoin))).GetComponent<PopupNoCoin>();
        Transform n = noCoin.transform;
        Anim(noCoin.gameObject, "PopupNoCoinFirstFrame", "PopupNotEnoughCoinsOpen", "PopupNotEnoughCoinsClose");
        noCoin.title = Txt("popup_noCoin_title", n);
        noCoin.message = Txt("popup_noCoin_message", n);
        Button buy = Btn("popup_noCoin_btn_buy", n, noCoin.BuyClicked);
        noCoin.buyLabelButton = Txt("popup_noCoin_buy_label", buy.transform);
        noCoin.buyValueButton = Txt("popup_noCoin_buy_value", buy.transform);
        Button video = Btn("popup_noCoin_btn_video", n, noCoin.VideoClicked);
        noCoin.videoLabelButton = Txt("popup_noCoin_video_label", video.transform);
        noCoin.videoValueButton = Txt("popup_noCoin_video_value", video.transform);
        noCoin.laterButton = Txt("popup_noCoin_later_txt", Btn("popup_noCoin_btn_later", n, noCoin.LaterClicked).transform);
        // The no-coin popup reaches the menu through the MenuController on the menu canvas.
        noCoin.menuController = menu.GetComponent<MenuController>();
        noCoin.popupSound = Snd("popup");
        noCoin.earningCoins = earning;

        PopupNoInternet noNet = Off(Ui("popup_panel_noInternet", m, typeof(PopupNoInternet))).GetComponent<PopupNoInternet>();
        Anim(noNet.gameObject, "PopupQuitFirstFrame", "PopupQuitConfirmOpen", "PopupQuitConfirmClose");
        noNet.title = Txt("popup_noInternet_title", noNet.transform);
        noNet.message = Txt("popup_noInternet_message", noNet.transform);
        // OK closes the popup with true through a lambda.
        noNet.okButton = Txt("popup_noInternet_ok_txt", Btn("popup_noInternet_btn_ok", noNet.transform, () => noNet.ClosePopup(true)).transform);
        noNet.popupSound = Snd("popup");

        PopupUnlock unlock = Off(Ui("popup_panel_unlock", m, typeof(PopupUnlock))).GetComponent<PopupUnlock>();
        Anim(unlock.gameObject, "PopupUnlockFirstFrame", "PopupUnlockOpen", "PopupUnlockClose");
        unlock.title = Txt("popup_unlock_title", unlock.transform);
        unlock.message = Txt("popup_unlock_message", unlock.transform);
        unlock.image = Img("popup_unlock_image", unlock.transform);
        unlock.button = Btn("popup_unlock_btn", unlock.transform, null);
        unlock.buttonLabel = Txt("popup_unlock_btn_txt", unlock.button.transform);
        unlock.popupSound = Snd("popup");
        // The unlock popup and the end panel point at each other.
        unlock.endGameController = end;
        end.popupUnlock = unlock.gameObject;

        // Not passed through Off, unlike the other popups here; Scene1 later finds it by this name
        // for the store manager.
        StarterPackManager starter = Ui("popup_panel_starterPack", m, typeof(StarterPackManager)).GetComponent<StarterPackManager>();
        Transform s = starter.transform;
        Anim(starter.gameObject, "PopupQuitFirstFrame", "PopupStarterPackOpen", "PopupStarterPackClose", "PopupStarterPackOffer");
        starter.title = Txt("starter_title", s);
        starter.pack1 = Txt("starter_pack1", s);
        starter.pack2 = Txt("starter_pack2", s);
        starter.pack3 = Txt("starter_pack3", s);
        starter.pack4 = Txt("starter_pack4", s);
        starter.buyOldCost = Txt("starter_oldCost", s);
        starter.buyNewCost = Txt("starter_newCost", s);
        starter.buyMessageButton = Txt("starter_buy_txt", Btn("starter_btn_buy", s, starter.PurchaseStarterPackOnClick).transform);
        starter.buyOffer = Txt("starter_offer", s);
        Btn("starter_btn_get", s, starter.GetStarterPack);
        Btn("starter_btn_close", s, () => starter.ClosePopup(true));
        (starter.popupSound, starter.badgeOfferSound, starter.treasureSound) = (Snd("popup"), Snd("badgeOffer"), Snd("treasure"));
        // The coin amount is stored as text.
        starter.coinsCount = "500";
        // The end panel, the home panel and the customization shop all refer to the same
        // starter-pack object.
        end.starterPack = starter.gameObject;
        home.starterPack = starter.gameObject;

        // Has a CanvasGroup, so any text under it is left out of Program's show output while the
        // group's alpha is 0.
        end.panelTransition = Off(Ui("panel_transition", m, typeof(CanvasGroup), typeof(TransitionController))).GetComponent<TransitionController>();
        // These links wait until the no-coin, starter-pack and no-internet popups exist.
        custo.popupNoCoin = noCoin.gameObject;
        custo.starterPack = starter.gameObject;
        free.popupNoInternet = noNet.gameObject;
    }

    /// <summary>
    /// Builds a button, then adds the counter controller to it with a text child starting at "0",
    /// an icon and the coins material; a click calls OpenShop(2), the coins component's place in
    /// shop.components. Used for the menu's top counter and the end panel's counter.
    /// </summary>
    static CoinsCounterController Counter(string name, Transform parent)
    {
        Button b = Btn(name, parent, null);
        CoinsCounterController c = b.gameObject.AddComponent<CoinsCounterController>();
        c.textCoins = Txt(name + "_txt", b.transform, "0");
        c.icon = Img(name + "_icon", b.transform);
        c.material = Asset<Material>("coins");
        b.onClick.AddListener(() => c.OpenShop(2));
        return c;
    }

    /// <summary>
    /// Always three rows, named &lt;name&gt;_0 to &lt;name&gt;_2. The description, counter, gauge
    /// and icon children are found by their tags rather than held in fields, while check, cost and
    /// its texts are assigned directly.
    /// </summary>
    static MissionsController Missions(string name, Transform parent)
    {
        MissionsController missions = Ui(name, parent, typeof(MissionsController)).GetComponent<MissionsController>();
        missions.items = new MissionController[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject row = Ui(name + "_" + i, missions.transform, typeof(Button), typeof(MissionController));
            MissionController item = row.GetComponent<MissionController>();
            item.enabled = false; // unchecked in the scene: MissionsController enables it once its mission is set
            Txt(row.name + "_description", row.transform).gameObject.tag = "MissionDescription";
            Txt(row.name + "_counter", row.transform).gameObject.tag = "MissionCounter";
            Img(row.name + "_jauge", row.transform).gameObject.tag = "MissionJauge";
            Img(row.name + "_icon", row.transform).gameObject.tag = "MissionIconState";
            item.check = Img(row.name + "_check", row.transform).gameObject;
            item.cost = Ui(row.name + "_cost", row.transform);
            item.costTitle = Txt(row.name + "_cost_title", item.cost.transform);
            item.costValue = Txt(row.name + "_cost_value", item.cost.transform);
            // Each row gets its own array of the three mission sounds.
            item.soundMissionUI = new[] { Snd("missionUI1"), Snd("missionUI2"), Snd("missionUI3") };
            row.GetComponent<Button>().onClick.AddListener(item.MissionClicked);
            // Six animation names per row, with no first-frame name.
            Anim(row, null, "MissionOpen", "MissionOpen2", "MissionClose", "MissionCheck", "MissionEnd", "MissionEnd2");
            missions.items[i] = item;
        }
        return missions;
    }

    /// <summary>
    /// Builds the shop panel, its snapping scroll and four components, and returns the
    /// customization and free-coins controllers for Menu to finish wiring.
    /// </summary>
    static (ShopCustomizationController, ShopFreeCoinsController) Shop(Transform m, GameObject earning, MenuController mc)
    {
        ShopController shop = Ui("shop_panel", m, typeof(ShopController)).GetComponent<ShopController>();
        Transform s = shop.transform;
        shop.title = Txt("shop_txt_title", s);
        shop.arrowPrev = Btn("shop_btn_prev", s, shop.PreviousArrowClicked).GetComponent<Image>();
        shop.arrowNext = Btn("shop_btn_next", s, shop.NextArrowClicked).GetComponent<Image>();
        shop.btnVideo = Btn("shop_btn_video", s, shop.VideoCoinsClicked, "+50");
        Btn("shop_btn_freeCoins", s, () => shop.FreeCoinsClicked(3), "FREE COINS");
        Btn("shop_btn_back", s, mc.BackClicked);
        mc.panelShop = shop.gameObject;
        shop.earningCoins = earning;
        shop.scrollPanel = Ui("shop_panel_shopScroll", s, typeof(ScrollRectSnap));
        ScrollRectSnap snap = shop.scrollPanel.GetComponent<ScrollRectSnap>();
        snap.speed = 10f;
        GameObject content = Ui("shop_panel_content", shop.scrollPanel.transform);
        snap.panel = content.GetComponent<RectTransform>();
        snap.center = Ui("shop_panel_center", shop.scrollPanel.transform).GetComponent<RectTransform>();
        Transform c = content.transform;

        ShopCustomizationController custo = Ui("shop_component_customization", c, typeof(ShopCustomizationController)).GetComponent<ShopCustomizationController>();
        custo.title = Txt("shop_custo_title", custo.transform);
        custo.iconCustomization = Img("shop_custo_icon", custo.transform);
        // The customization grid sits inside an extra shop_custo_scroll child, unlike the coin and
        // free-coin grids.
        custo.contentContainer = Grid("shop_custo_grid", Ui("shop_custo_scroll", custo.transform).transform);
        custo.prefab = Prefabs["shop_item_customization"];
        custo.soundCustomizationUI = Snd("customization");

        // A bare object with no controller, kept only as the second entry of shop.components.
        GameObject upgrades = Ui("shop_component_upgrades", c);

        ShopCoinsController coinsShop = Ui("shop_component_coins", c, typeof(ShopCoinsController)).GetComponent<ShopCoinsController>();
        coinsShop.title = Txt("shop_coins_title", coinsShop.transform);
        coinsShop.contentContainer = Grid("shop_coins_grid", coinsShop.transform);
        coinsShop.prefab = Prefabs["shop_item_coins"];
        coinsShop.coinsControllerInstances = new List<CoinsItemController>();
        // A fixed shield cell built in place rather than from the shop_item_coins template, with
        // its own item id and a NewItemClicked listener.
        GameObject prop = Ui("shop_item_shield", coinsShop.transform, typeof(Image), typeof(Button), typeof(CoinsItemController));
        prop.GetComponent<CoinsItemController>().itemId = "20002";
        prop.GetComponent<Button>().onClick.AddListener(prop.GetComponent<CoinsItemController>().NewItemClicked);
        Txt("shop_item_shield_txt", prop.transform, "SHIELD 500");
        // Five package buttons with no handler, named like the HUD and end panel package buttons.
        foreach (string pack in new[] { "confirmPackage", "onsalePackage", "magichatPackage", "superpandaPackage", "newplayerPackage" })
        {
            Btn(pack, coinsShop.transform, null);
        }

        ShopFreeCoinsController free = Ui("shop_component_freeCoins", c, typeof(ShopFreeCoinsController), typeof(HelperTexts)).GetComponent<ShopFreeCoinsController>();
        free.title = Txt("shop_freeCoins_title", free.transform);
        free.contentContainer = Grid("shop_freeCoins_grid", free.transform);
        free.prefab = Prefabs["shop_item_freeCoins"];
        // helperTexts is the result of Texts on the free-coins component itself, which also
        // carries a HelperTexts component.
        free.helperTexts = Texts(free.gameObject);
        free.earningCoinsAnim = earning;

        // Index 0 is customization, 1 upgrades, 2 coins and 3 free coins; the same numbers are
        // passed to ShopClicked, OpenShop and FreeCoinsClicked elsewhere in this file.
        shop.components = new[] { custo.gameObject, upgrades, coinsShop.gameObject, free.gameObject };
        return (custo, free);
    }

    /// <summary>
    /// A grid object with constraintCount set to 3.
    /// </summary>
    static GameObject Grid(string name, Transform parent)
    {
        GameObject g = Ui(name, parent, typeof(GridLayoutGroup));
        g.GetComponent<GridLayoutGroup>().constraintCount = 3;
        return g;
    }

    /// <summary>
    /// Builds the purchase popups under canvas_sdk: a prompt with buy and later buttons, a package
    /// panel with a one-cell grid and two extra buttons, and seven package popups made by Proup.
    /// </summary>
    static void Sdk(GameObject sdk)
    {
        Transform s = sdk.transform;
        GameObject prompt = Ui("popup_panel_prompt", s, typeof(ProupPromptManager));
        Txt("back_txt_message", prompt.transform);
        Btn("back_btn_buynow", prompt.transform, null, "购买");
        Btn("back_btn_later", prompt.transform, null, "取消");

        Transform p = Ui("popup_panel_package", s, typeof(PackageControl)).transform;
        Txt("back_txt_gifttitle", p);
        Txt("back_txt_newCost", p);
        Txt("back_txt_button", Btn("back_panel_buy", p, null).transform);
        Btn("back_btn_quit", p, null);
        // The grid holds a single item cell with an icon image and a count text.
        Transform item = Ui("item", Ui("Grid", p, typeof(GridLayoutGroup)).transform).transform;
        Img("Iconimg", item);
        Txt("count", item);
        Txt("giftDes", p);
        Btn("buyCheat", p, null);
        Btn("closeCheat", p, null);

        Proup<ProupConfirmPackageControl>("popup_package_confirm", s, (c, b) => c.closePanel = b);
        Proup<ProupDoubleCoinPackageControl>("popup_package_doubleCoin", s, (c, b) => c.closePanel = b);
        Proup<ProupMagicHatPackageControl>("popup_package_magicHat", s, (c, b) => c.closePanel = b);
        Proup<ProupNewPlayerPackageControlNewBehaviourScript>("popup_package_newPlayer", s, (c, b) => c.closePanel = b);
        Proup<ProupOnsalePackageControl>("popup_package_onsale", s, (c, b) => c.closePanel = b);
        Proup<ProupPandaPackageControl>("popup_package_panda", s, (c, b) => c.closePanel = b);
        Proup<ProupSuperPandaPackageControl>("popup_package_superPanda", s, (c, b) => c.closePanel = b);
    }

    /// <summary>
    /// Creates an object with an Image and a T, plus a child button named &lt;name&gt;_close. The
    /// delegate lets one helper set closePanel on seven unrelated component types by handing it the
    /// new component and that button.
    /// </summary>
    static void Proup<T>(string name, Transform parent, System.Action<T, Button> close) where T : Component
    {
        GameObject go = Ui(name, parent, typeof(Image), typeof(T));
        close(go.GetComponent<T>(), Btn(name + "_close", go.transform, null));
    }
}
