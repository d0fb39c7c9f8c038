/*
 * Drives a layered parallax scene for a character that climbs vertically, and reskins it for one
 * of four worlds with optional weather tinting. Each frame Update scrolls two cloud strips and two
 * mist strips sideways with wrap-around, then reads flags from GameController
 * (isEnvironnementController, randLevel, randWeather, playWeather, isModeEnded, hideWeather) and
 * the home state from MenuController. When a game environment first becomes active,
 * ChangeEnvironnement loads the matching atlas through HelperAtlas and swaps sprites and support
 * textures, and weather then spawns a prefab once and lerps layer colours every frame. Start must
 * run first, because it caches the scene references and the starting Y positions that every
 * parallax offset is measured from.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundController : MonoBehaviour
{
    /// <summary>
    /// Farthest layer. It gets a sprite for each world and a weather tint, but no code here moves
    /// it.
    /// </summary>
    public GameObject background0;

    /// <summary>
    /// Two cloud strips, placed side by side. ScrollClouds slides them horizontally and Update sets
    /// their Y from the climb height.
    /// </summary>
    public GameObject background1_1;
    public GameObject background1_2;
    public GameObject background2;
    public GameObject background3;

    /// <summary>
    /// Island layers. Update offsets them from their own starting Y. Their sprites live on child
    /// renderers: 41 and 42 use child 0, 51 uses children 0 to 2, and 52 uses children 0 to 4, so
    /// the prefabs need at least that many children.
    /// </summary>
    public GameObject backgroundIsland41;
    public GameObject backgroundIsland42;
    public GameObject backgroundIsland51;
    public GameObject backgroundIsland52;

    /// <summary>
    /// Two mist strips, scrolled by ScrollMist in the same leapfrog way as the clouds, but faster
    /// and with a wider wrap distance.
    /// </summary>
    public GameObject foreground1_1;
    public GameObject foreground1_2;

    public GameObject foreground0;

    /// <summary>
    /// Supports. The code indexes elements 0 to 4 directly, so the array needs at least five. Each
    /// needs a SupportController, and its child 0 needs at least 12 children with a Renderer.
    /// Element 0 gets the centre texture and elements 1 to 4 get the plain support texture.
    /// </summary>
    public GameObject[] socles;

    /// <summary>
    /// Its world Y, minus the Y captured in Start, is the height that drives all parallax. It must
    /// carry a CharacterAnimController, because Update reads IsGrounded from it.
    /// </summary>
    public GameObject character;

    public GameObject shadow;

    /// <summary>
    /// Starting Y values captured in Start, used as bases for the parallax offsets. All supports
    /// share _socleInitY, which is taken from socles[0] alone.
    /// </summary>
    private float _characterInitY;
    private float _socleInitY;
    private float _shadowInitY;
    private float _island41InitY;
    private float _island42InitY;
    private float _island51InitY;
    private float _island52InitY;

    /// <summary>
    /// Folder prefixes relative to a Resources folder. The world branches append asset names to
    /// them for Resources.Load.
    /// </summary>
    private string _pathNormalBG = "game/images/backgrounds/normalBG/";
    private string _pathGraveyardBG = "game/images/backgrounds/graveyardBG/";
    private string _pathVikingBG = "game/images/backgrounds/vikingBG/";
    private string _pathCandyBG = "game/images/backgrounds/candyBG/";

    private string _pathNormalGAF = "game/images/gaf/normalGAF/";
    private string _pathGraveyardGAF = "game/images/gaf/graveyardGAF/";
    private string _pathVikingGAF = "game/images/gaf/vikingGAF/";
    private string _pathCandyGAF = "game/images/gaf/candyGAF/";

    /// <summary>
    /// Weather tint targets. World 1 tints background0 toward _rainBG1, and _rainColor tints the
    /// middle layers and islands. _rainAlpha and _snowAlpha are white with alpha 0, so lerping
    /// toward them fades the cloud strips out.
    /// </summary>
    private Color _rainBG1 = new Color32(255, 50, 50, 255);
    private Color _rainColor = new Color32(120, 110, 210, 255);
    private Color _candyBG1 = new Color32(255, 111, 255, 255);
    private Color _rainAlpha = new Color32(255, 255, 255, 0);

    private Color _snowBG1 = new Color32(180, 180, 180, 255);
    private Color _candyColor = new Color32(255, 230, 255, 255);
    private Color _snowAlpha = new Color32(255, 255, 255, 0);
    /// <summary>
    /// Opaque white, which leaves a sprite's own colours untinted; it is the target of both reset
    /// methods.
    /// </summary>
    private Color _weatherReset = new Color32(255, 255, 255, 255);

    /// <summary>
    /// Copy of GameController.randLevel taken when a game environment loads. Values 1 to 4 select a
    /// world. Any other value matches no branch, so sprites stay as they were, and no weather or
    /// fade runs.
    /// </summary>
    private int _randEnv;

    /// <summary>
    /// Load guards. _isGameLoaded makes ChangeEnvironnement run once per game and is cleared
    /// whenever GameController is not the environment controller. _isMenuLoaded makes the menu
    /// reskin run once per return home; it starts true, so the first home frame does not reload.
    /// </summary>
    private bool _isGameLoaded;
    private bool _isMenuLoaded;

    /// <summary>
    /// Cached in Start and read every Update frame; the flags on it decide which branch of Update
    /// runs.
    /// </summary>
    private GameController _gameController;
    private GameObject _gc;

    private GameObject _rainClone;
    private GameObject _rainEnv;
    private GameObject _snowClone;
    private GameObject _snowEnv;
    private GameObject _candyClone;
    private GameObject _candyEnv;
    private GameObject _fireflyEnv;

    private Vector3 _fireflyVect;
    private Vector3 _weatherVect;

    /// <summary>
    /// Set when the FX camera is moved forward to z -7, and cleared while hideWeather is true.
    /// After weather stops being hidden, the camera is therefore repositioned only once, not every
    /// frame.
    /// </summary>
    private bool _reload;

    /// <summary>
    /// Camera found by name in Start. Its Z position switches between 1 and -7 with hideWeather,
    /// and its orthographic size grows slightly with height.
    /// </summary>
    private Camera _camerafx;
    /// <summary>
    /// Weather flags shared with other code. isWeatherPlaying follows hideWeather. isWeathering is
    /// set by ChangeWeather and never cleared here. canWeather stops ChangeWeather from spawning a
    /// second prefab. endWeather is consumed by Update to end a cycle.
    /// </summary>
    public bool isWeatherPlaying;
    public bool isWeathering;
    public bool canWeather;
    public bool endWeather;

    private GameObject _firefly;

    /// <summary>
    /// Rates for Color.Lerp with t = rate × deltaTime, so each frame covers a fixed fraction of the
    /// remaining gap. At 60 fps the weather rate gives t = 1.5 / 60 = 0.025, or 2.5% per frame, and
    /// the back rate gives 0.65 / 60 ≈ 0.011.
    /// </summary>
    private float _lerpRateWeather = 1.5f;
    private float _lerpRateBack = 0.65f;

    /// <summary>
    /// Its IsHome value is read every frame. It selects the menu reset and forces the parallax
    /// height to zero.
    /// </summary>
    MenuController _menu;
    /// <summary>
    /// Caches the scene objects by name. GameObject.Find returns null when no object has that name,
    /// and calling GetComponent on that result throws, so the named objects must exist when this
    /// runs.
    /// </summary>
    void Start()
    {
        GameObject goMenu = GameObject.Find("canvas_ui_menu");
        _menu = goMenu.GetComponent<MenuController>();
        _isMenuLoaded = true;

        _isGameLoaded = false;

        _gc = GameObject.Find("canvas_game_2");
        _gameController = _gc.GetComponent<GameController>();
        _camerafx = GameObject.Find("CameraFX").GetComponent<Camera>();

        // Resources.Load returns null if a path does not resolve. Instantiate in ChangeWeather or
        // SpawnFireflies would then fail for that prefab.
        _rainEnv = Resources.Load<GameObject>("game/environnement/Rain/rain_env");
        _snowEnv = Resources.Load<GameObject>("game/environnement/Snow/snow_env");
        _candyEnv = Resources.Load<GameObject>("game/environnement/Candy/candy_env");
        // Weather prefabs spawn at the origin. The fireflies spawn half a unit lower.
        _weatherVect = new Vector3(0f, 0f, 0f);

        _fireflyEnv = Resources.Load<GameObject>("game/environnement/Firefly/firefly_env");
        _fireflyVect = new Vector3(0f, -0.5f, 0f);

        _firefly = GameObject.Find("firefly_env(Clone)");


        // Starting positions are read here, once. The character, supports, shadow and islands must
        // be at their rest positions when Start runs, because each later offset is measured from
        // these values.
        _characterInitY = character.transform.position.y;
        _socleInitY = socles[0].transform.position.y;
        _shadowInitY = shadow.transform.position.y;

        _island41InitY = backgroundIsland41.transform.position.y;
        _island42InitY = backgroundIsland42.transform.position.y;
        _island51InitY = backgroundIsland51.transform.position.y;
        _island52InitY = backgroundIsland52.transform.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        // The horizontal scroll runs every frame, whether in the menu or in a game and whether
        // weather is on or off.
        ScrollClouds();
        ScrollMist();

        // Not the environment controller: playWeather is forced off every frame, and _isGameLoaded
        // is cleared so the next game reloads its world. Colours snap back to untinted only when
        // randWeather is below 40, the same threshold that enables weather.
        if (!_gameController.isEnvironnementController)
        {
            _gameController.playWeather = false;

            // On the home screen, the world-1 sprites are also restored; the _isMenuLoaded guard
            // inside limits that to one reload.
            if (_menu.IsHome){
                ResetMenuEnvironnement();

                if (_gameController.randWeather < 40)
                {
                    ResetBackgroundColor();
                }

                _isGameLoaded = false;
            }
            else
            {
                if (_gameController.randWeather < 40)
                {
                    ResetBackgroundColor();
                }
                _isGameLoaded = false;
            }
        }

        if (_gameController.isEnvironnementController)
        {
            // Clearing this means the next return home runs the menu reskin again.
            _isMenuLoaded = false;
            if (_gameController.randWeather < 40)
            {
                // While weather is hidden, the FX camera sits at z 1. Clearing _reload means that,
                // once hideWeather turns false, the next block moves it back to z -7 on exactly
                // one frame.
                if (_gameController.hideWeather)
                {
                    _camerafx.GetComponent<Transform>().position = new Vector3(0, 0, 1f);
                    isWeatherPlaying = false;
                    _reload = false;
                    
                }

                if (!_reload && !_gameController.hideWeather)
                {
                    _camerafx.GetComponent<Transform>().position = new Vector3(0, 0, -7f);
                    isWeatherPlaying = true;
                    _reload = true;
                }
            }

            // Runs on the first environment frame of a game. _randEnv must be copied before
            // ChangeEnvironnement and before the delayed SpawnFireflies call reads it. Invoke
            // finds the method by its string name, so renaming SpawnFireflies would stop the call.
            // UnloadUnusedAssets lets the previous world's textures be released after the swap.
            if (!_isGameLoaded)
            {
                _randEnv = _gameController.randLevel;
                
                ChangeEnvironnement();
                Invoke("SpawnFireflies", 1.75f);
                Resources.UnloadUnusedAssets();
                _isGameLoaded = true;
            }

            
            if (_gameController.randWeather < 40)
            {
                // Weather needs both playWeather and isModeEnded. The first qualifying frame
                // spawns the prefab, and later frames skip it because canWeather is now true.
                // Example: _randEnv 3 spawns snow, and each later frame runs
                // FadeBackgroundWhenSnow.
                if (_gameController.playWeather && _gameController.isModeEnded)
                {
                    if (!canWeather)
                    {
                        ChangeWeather();
                        canWeather = true;
                    }

                    if (isWeathering)
                    {
                        if (_randEnv == 1 || _randEnv == 2)
                        {
                            FadeBackgroundWhenRain();
                        }
                        if (_randEnv == 3)
                        {
                            FadeBackgroundWhenSnow();
                        }
                        if (_randEnv == 4)
                        {
                            FadeBackgroundWhenCandy();
                        }
                    }
                }

                // weather is ending
                if (endWeather)
                {
                    // This check sits outside the playWeather test, so endWeather is consumed even
                    // after playWeather has turned off. Resetting canWeather lets the next cycle
                    // spawn a new prefab.
                    canWeather = false;
                    endWeather = false;
                    _gameController.playWeather = false;
                }
            }
        }

        // Height above the starting point drives all the parallax below. Deeper layers use larger
        // divisors and so move less: at height 1600, background2 shifts 1600 / 18 ≈ 89 and the
        // foreground shifts 160.
        float height = character.transform.position.y - _characterInitY;

        // Zero height on the home screen puts every layer at its base offset: the airborne block
        // applies a height of 0, and the grounded block restores the rest positions.
        if (_menu.IsHome)
        {
            height = 0f;
        }
        
        // Parallax runs only when the character is at or above its start and airborne. If it is
        // below its start while airborne, or above it while grounded, neither this block nor the
        // landing block runs, and every layer keeps its last position.
        if (height >= 0f && !character.GetComponent<CharacterAnimController>().IsGrounded)
        {
            // Cloud and background layers use fixed base Y values rather than captured ones.
            // Example: at height 400, background1_1 sits at -200 - 20 = -220 and background3 at
            // -580 - 25 = -605.
            background1_1.transform.position = new Vector3(background1_1.transform.position.x, -200 - (height / 20), background1_1.transform.position.z);
            background1_2.transform.position = new Vector3(background1_2.transform.position.x, -250 - (height / 20), background1_2.transform.position.z);

            background2.transform.position = new Vector3(background2.transform.position.x, -1000 - (height / 18), background2.transform.position.z);
            background3.transform.position = new Vector3(background3.transform.position.x, -580 - (height / 16), background3.transform.position.z);

            // Islands drop from their captured starts. Example: at height 840, the layer-4 islands
            // drop 840 / 14 = 60 and the layer-5 islands drop 70.
            backgroundIsland41.transform.position = new Vector3(backgroundIsland41.transform.position.x, _island41InitY - (height / 14), backgroundIsland41.transform.position.z);
            backgroundIsland42.transform.position = new Vector3(backgroundIsland42.transform.position.x, _island42InitY - (height / 14), backgroundIsland42.transform.position.z);
            backgroundIsland51.transform.position = new Vector3(backgroundIsland51.transform.position.x, _island51InitY - (height / 12), backgroundIsland51.transform.position.z);
            backgroundIsland52.transform.position = new Vector3(backgroundIsland52.transform.position.x, _island52InitY - (height / 12), backgroundIsland52.transform.position.z);

            foreground1_1.transform.position = new Vector3(foreground1_1.transform.position.x, -915 - (height / 10), foreground1_1.transform.position.z);
            foreground1_2.transform.position = new Vector3(foreground1_2.transform.position.x, -915 - (height / 10), foreground1_2.transform.position.z);

            foreground0.transform.position = new Vector3(foreground0.transform.position.x, -475 - (height / 10), foreground0.transform.position.z); // FrontGroundClosest

            // Shadow shrinks as the character rises: at height 0 the scale is 80, at 1000 it is 40,
            // and at 2000 it is 0. Beyond 2000 the scale turns negative.
            shadow.transform.localScale = new Vector3((2000f - height) * 0.04f, (2000f - height) * 0.04f, 0);
            // The shadow, supports and both foreground layers all use height / 10, so they stay
            // aligned with each other as the character rises.
            shadow.transform.position = new Vector3(shadow.transform.position.x, _shadowInitY - (height / 10), shadow.transform.position.z);

            // Every support is placed at socles[0]'s starting Y minus the offset, so all supports
            // share one Y regardless of where they started.
            for(int i= 0; i<socles.Length; i++){
                socles[i].transform.position = new Vector3(socles[i].transform.position.x, _socleInitY - (height / 10), socles[i].transform.position.z);
            }

            // Zooms out as the character climbs so it stays in view: at height 500 the size is 1130
            // and the camera rises by about 31.
            Camera.main.orthographicSize = 1080f + (height / 10);
            // The X position is pinned to 0 while the Z position is kept. The landing block below
            // sets Z to -500 explicitly.
            Camera.main.transform.position = new Vector3(0f, height / 16, Camera.main.transform.position.z);

            // The FX camera uses a far smaller scale, so the same climb barely widens it: at height
            // 700 it goes from 5 to 5.1.
            _camerafx.orthographicSize = 5f + height / 7000;
        }

        // Landing at or below the start restores the main camera, the supports and the shadow
        // position. The background layers, the shadow scale and the FX camera size keep their last
        // values until the next airborne frame.
        if (height <= 0f && character.GetComponent<CharacterAnimController>().IsGrounded)
        {
            Camera.main.orthographicSize = 1080f;
            Camera.main.transform.position = new Vector3(0f, 0f, -500f);

            for(int i= 0; i<socles.Length; i++){
                socles[i].transform.position = new Vector3(socles[i].transform.position.x, _socleInitY, socles[i].transform.position.z);
            }

            shadow.transform.position = new Vector3(shadow.transform.position.x, _shadowInitY, shadow.transform.position.z);
        }

        // While a support reports isReset, its textures are reloaded for the current world on
        // every frame that the flag stays true. Before any game loads, _randEnv is 0 and the
        // reload does nothing.
        if (socles[0].GetComponent<SupportController>().isReset)
        {
            SetMTSupportCenter();
        }

        // Any one of supports 1 to 4 being reset reloads the texture on all four.
        if (socles[1].GetComponent<SupportController>().isReset ||
            socles[2].GetComponent<SupportController>().isReset ||
            socles[3].GetComponent<SupportController>().isReset ||
            socles[4].GetComponent<SupportController>().isReset)
        {
            SetMTSupport();
        }
    }

    /// <summary>
    /// Moves both cloud strips right at 50 units per second. When either strip passes 4815, it
    /// jumps to -4815 and its partner is snapped to 0, so the pair stays exactly one width apart
    /// and drift from uneven frame steps is discarded. Example at 60 fps: strip 1 at 4814.5 moves
    /// to 4815.33, so strip 1 becomes -4815 and strip 2 becomes 0.
    /// </summary>
    private void ScrollClouds()
    {
        float scrollCloudsSpeed = 50f * Time.deltaTime;

        float bg1_1PosX = background1_1.transform.position.x + scrollCloudsSpeed;
        float bg1_2PosX = background1_2.transform.position.x + scrollCloudsSpeed;

        // Only one strip can wrap per frame. The else-if leaves the second strip for a later frame
        // in the rare case both exceed the limit together.
        if (bg1_1PosX > 4815f)
        {
            bg1_1PosX = -4815f;
            bg1_2PosX = 0f;
        }
        else if (bg1_2PosX > 4815f)
        {
            bg1_1PosX = 0f;
            bg1_2PosX = -4815f;
        }

        background1_1.transform.position = new Vector3(bg1_1PosX, background1_1.transform.position.y, background1_1.transform.position.z);
        background1_2.transform.position = new Vector3(bg1_2PosX, background1_2.transform.position.y, background1_2.transform.position.z);
    }

    /// <summary>
    /// Same leapfrog scheme as ScrollClouds, at 200 units per second with a wrap distance of 4849.
    /// Example at 30 fps: each step is about 6.67, so a strip at 4845 reaches 4851.67 and wraps to
    /// -4849 while its partner goes to 0.
    /// </summary>
    private void ScrollMist()
    {
        float scrollMistSpeed = 200f * Time.deltaTime;

        float fg1_1PosX = foreground1_1.transform.position.x + scrollMistSpeed;
        float fg1_2PosX = foreground1_2.transform.position.x + scrollMistSpeed;

        if (fg1_1PosX > 4849f)
        {
            fg1_1PosX = -4849f;
            fg1_2PosX = 0f;
        }
        else if (fg1_2PosX > 4849f)
        {
            fg1_1PosX = 0f;
            fg1_2PosX = -4849f;
        }

        foreground1_1.transform.position = new Vector3(fg1_1PosX, foreground1_1.transform.position.y, foreground1_1.transform.position.z);
        foreground1_2.transform.position = new Vector3(fg1_2PosX, foreground1_2.transform.position.y, foreground1_2.transform.position.z);
    }

    /// <summary>
    /// Loads the atlas before reading AllBG, because the island sprites come from it. A key
    /// TryGetValue does not find leaves islandSprite null, and the island shows nothing. Worlds 2 to
    /// 4 set the unused island children to null so the normal-world sprites do not remain.
    /// </summary>
    private void ChangeEnvironnement()
    {
        // The four world checks are independent ifs on _randEnv. A value outside 1 to 4 changes no
        // sprite and no texture.
        if (_randEnv == 1)
        {
            HelperAtlas.instance.LoadAtlas1();
            // Resources.Load with typeof(Sprite), followed by "as Sprite", yields null if the path
            // is missing, which blanks that layer instead of throwing.
            background0.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathNormalBG + "background-00", typeof(Sprite)) as Sprite;

            background1_1.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathNormalBG + "background-01-1", typeof(Sprite)) as Sprite;
            background1_2.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathNormalBG + "background-01-2", typeof(Sprite)) as Sprite;

            background2.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathNormalBG + "background-02", typeof(Sprite)) as Sprite;
            background3.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathNormalBG + "background-03", typeof(Sprite)) as Sprite;

            foreground0.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathNormalBG + "foreground-00", typeof(Sprite)) as Sprite;

            Sprite islandSprite;

            HelperAtlas.instance.AllBG.TryGetValue("BG-island-menhir04", out islandSprite);
            backgroundIsland41.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = islandSprite;
            HelperAtlas.instance.AllBG.TryGetValue("BG-island-tree", out islandSprite);
            backgroundIsland42.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = islandSprite;

            HelperAtlas.instance.AllBG.TryGetValue("BG-island-menhir01", out islandSprite);
            backgroundIsland51.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = islandSprite;
            HelperAtlas.instance.AllBG.TryGetValue("BG-island-menhir03", out islandSprite);
            backgroundIsland51.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = islandSprite;
            HelperAtlas.instance.AllBG.TryGetValue("BG-island-menhir02", out islandSprite);
            backgroundIsland51.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = islandSprite;

            HelperAtlas.instance.AllBG.TryGetValue("BG-island-tower01", out islandSprite);
            backgroundIsland52.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = islandSprite;
            HelperAtlas.instance.AllBG.TryGetValue("BG-island-tower05", out islandSprite);
            backgroundIsland52.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = islandSprite;
            HelperAtlas.instance.AllBG.TryGetValue("BG-island-tower04", out islandSprite);
            backgroundIsland52.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = islandSprite;
            HelperAtlas.instance.AllBG.TryGetValue("BG-island-tower02-cut", out islandSprite);
            backgroundIsland52.transform.GetChild(3).GetComponent<SpriteRenderer>().sprite = islandSprite;
            HelperAtlas.instance.AllBG.TryGetValue("BG-island-tower03", out islandSprite);
            backgroundIsland52.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = islandSprite;

           // Each of the 12 children of the centre support gets the world's centre texture.
           // Reading .material gives the renderer its own material instance, so the texture
           // changes only that renderer.
           for (int j = 0; j < 12; j++)
            {
                socles[0].transform.GetChild(0).GetChild(j).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathNormalGAF + "support-centre", typeof(Texture)) as Texture;
            }

            // Supports 1 to 4 share one texture per world. The texture is reloaded for every child
            // and support; Resources.Load returns the already loaded asset rather than a second
            // copy.
            for (int k = 0; k < 12; k++)
            {
                socles[1].transform.GetChild(0).GetChild(k).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathNormalGAF + "support", typeof(Texture)) as Texture;
                socles[2].transform.GetChild(0).GetChild(k).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathNormalGAF + "support", typeof(Texture)) as Texture;
                socles[3].transform.GetChild(0).GetChild(k).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathNormalGAF + "support", typeof(Texture)) as Texture;
                socles[4].transform.GetChild(0).GetChild(k).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathNormalGAF + "support", typeof(Texture)) as Texture;
            }
        }

        if (_randEnv == 2)
        {
            HelperAtlas.instance.LoadAtlas2();
            background0.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathGraveyardBG + "background-00-G", typeof(Sprite)) as Sprite;
            background1_1.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathGraveyardBG + "background-01-1-G", typeof(Sprite)) as Sprite;
            background1_2.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathGraveyardBG + "background-01-2-G", typeof(Sprite)) as Sprite;

            background2.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathGraveyardBG + "background-02-G", typeof(Sprite)) as Sprite;
            background3.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathGraveyardBG + "background-03-G", typeof(Sprite)) as Sprite;

            foreground0.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathGraveyardBG + "foreground-00-G", typeof(Sprite)) as Sprite;

            Sprite islandSprite;

            HelperAtlas.instance.AllBG.TryGetValue("BG-island-cimetiere04", out islandSprite);
            backgroundIsland41.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = islandSprite;
            HelperAtlas.instance.AllBG.TryGetValue("BG-island-cimetiere", out islandSprite);
            backgroundIsland42.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = islandSprite;

            HelperAtlas.instance.AllBG.TryGetValue("BG-island-cimetiere01", out islandSprite);
            backgroundIsland51.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = islandSprite;
            // Worlds 2 to 4 fill fewer island children than world 1 does; the extra children are
            // blanked here.
            backgroundIsland51.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = null;
            backgroundIsland51.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = null;

            HelperAtlas.instance.AllBG.TryGetValue("BG-island-cimetiere-tower01", out islandSprite);
            backgroundIsland52.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = islandSprite;
            HelperAtlas.instance.AllBG.TryGetValue("BG-island-cimetiere-tower05", out islandSprite);
            backgroundIsland52.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = islandSprite;
            HelperAtlas.instance.AllBG.TryGetValue("BG-island-cimetiere-tower04", out islandSprite);
            backgroundIsland52.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = islandSprite;
            backgroundIsland52.transform.GetChild(3).GetComponent<SpriteRenderer>().sprite = null;
            backgroundIsland52.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = null;

            for (int l = 0; l < 12; l++)
            {
                socles[0].transform.GetChild(0).GetChild(l).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathGraveyardGAF + "support-centre-G", typeof(Texture)) as Texture;
            }

            for (int m = 0; m < 12; m++)
            {
                socles[1].transform.GetChild(0).GetChild(m).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathGraveyardGAF + "support-G", typeof(Texture)) as Texture;
                socles[2].transform.GetChild(0).GetChild(m).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathGraveyardGAF + "support-G", typeof(Texture)) as Texture;
                socles[3].transform.GetChild(0).GetChild(m).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathGraveyardGAF + "support-G", typeof(Texture)) as Texture;
                socles[4].transform.GetChild(0).GetChild(m).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathGraveyardGAF + "support-G", typeof(Texture)) as Texture;
            }
        }

        if (_randEnv == 3)
        {
            HelperAtlas.instance.LoadAtlas3();
            background0.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathVikingBG + "background-00-V", typeof(Sprite)) as Sprite;
            background1_1.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathVikingBG + "background-01-1-V", typeof(Sprite)) as Sprite;
            background1_2.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathVikingBG + "background-01-2-V", typeof(Sprite)) as Sprite;

            background2.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathVikingBG + "background-02-V", typeof(Sprite)) as Sprite;
            background3.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathVikingBG + "background-03-V", typeof(Sprite)) as Sprite;

            foreground0.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathVikingBG + "foreground-00-V", typeof(Sprite)) as Sprite;

            Sprite islandSprite;

            HelperAtlas.instance.AllBG.TryGetValue("Ile_Os_02", out islandSprite);
            backgroundIsland41.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = islandSprite;
            HelperAtlas.instance.AllBG.TryGetValue("ile_Grave", out islandSprite);
            backgroundIsland42.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = islandSprite;

            HelperAtlas.instance.AllBG.TryGetValue("Ile_Os_01", out islandSprite);
            backgroundIsland51.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = islandSprite;
            backgroundIsland51.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = null;
            backgroundIsland51.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = null;

            HelperAtlas.instance.AllBG.TryGetValue("Ile_House", out islandSprite);
            backgroundIsland52.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = islandSprite;
            backgroundIsland52.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = null;
            backgroundIsland52.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = null;
            backgroundIsland52.transform.GetChild(3).GetComponent<SpriteRenderer>().sprite = null;
            backgroundIsland52.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = null;

            for (int n = 0; n < 12; n++)
            {
                socles[0].transform.GetChild(0).GetChild(n).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathVikingGAF + "support-centre-V", typeof(Texture)) as Texture;
            }

            for (int o = 0; o < 12; o++)
            {
                socles[1].transform.GetChild(0).GetChild(o).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathVikingGAF + "support-V", typeof(Texture)) as Texture;
                socles[2].transform.GetChild(0).GetChild(o).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathVikingGAF + "support-V", typeof(Texture)) as Texture;
                socles[3].transform.GetChild(0).GetChild(o).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathVikingGAF + "support-V", typeof(Texture)) as Texture;
                socles[4].transform.GetChild(0).GetChild(o).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathVikingGAF + "support-V", typeof(Texture)) as Texture;
            }
        }

        if (_randEnv == 4)
        {
            HelperAtlas.instance.LoadAtlas4();
            background0.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathCandyBG + "background-00-C", typeof(Sprite)) as Sprite;
            background1_1.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathCandyBG + "background-01-1-C", typeof(Sprite)) as Sprite;
            background1_2.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathCandyBG + "background-01-2-C", typeof(Sprite)) as Sprite;

            background2.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathCandyBG + "background-02-C", typeof(Sprite)) as Sprite;
            background3.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathCandyBG + "background-03-C", typeof(Sprite)) as Sprite;

            foreground0.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathCandyBG + "foreground-00-C", typeof(Sprite)) as Sprite;

            Sprite islandSprite;

            HelperAtlas.instance.AllBG.TryGetValue("Ile_Glace", out islandSprite);
            backgroundIsland41.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = islandSprite;
            HelperAtlas.instance.AllBG.TryGetValue("Ile_Cerise", out islandSprite);
            backgroundIsland42.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = islandSprite;

            HelperAtlas.instance.AllBG.TryGetValue("Ile_Phare", out islandSprite);
            backgroundIsland51.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = islandSprite;
            backgroundIsland51.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = null;
            backgroundIsland51.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = null;

            HelperAtlas.instance.AllBG.TryGetValue("Ile_Maison", out islandSprite);
            backgroundIsland52.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = islandSprite;
            backgroundIsland52.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = null;
            backgroundIsland52.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = null;
            backgroundIsland52.transform.GetChild(3).GetComponent<SpriteRenderer>().sprite = null;
            backgroundIsland52.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = null;

            for (int p = 0; p < 12; p++)
            {
                socles[0].transform.GetChild(0).GetChild(p).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathCandyGAF + "support-centre-C", typeof(Texture)) as Texture;
            }

            for (int q = 0; q < 12; q++)
            {
                socles[1].transform.GetChild(0).GetChild(q).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathCandyGAF + "support-C", typeof(Texture)) as Texture;
                socles[2].transform.GetChild(0).GetChild(q).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathCandyGAF + "support-C", typeof(Texture)) as Texture;
                socles[3].transform.GetChild(0).GetChild(q).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathCandyGAF + "support-C", typeof(Texture)) as Texture;
                socles[4].transform.GetChild(0).GetChild(q).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathCandyGAF + "support-C", typeof(Texture)) as Texture;
            }
        }
    }

    /// <summary>
    /// Worlds 1 and 2 share the rain prefab, world 3 uses snow, and world 4 uses candy.
    /// isWeathering is set only inside a branch, so any other _randEnv spawns nothing and enables
    /// no fade.
    /// </summary>
    private void ChangeWeather()
    {
        if (_randEnv == 1 || _randEnv == 2)
        {
            isWeathering = true;
            _rainClone = Instantiate(_rainEnv, _weatherVect, Quaternion.identity) as GameObject;
        }

        if (_randEnv == 3)
        {
            isWeathering = true;
            _snowClone = Instantiate(_snowEnv, _weatherVect, Quaternion.identity) as GameObject;
        }

        if (_randEnv == 4)
        {
            isWeathering = true;
            _candyClone = Instantiate(_candyEnv, _weatherVect, Quaternion.identity) as GameObject;
        }
    }

    /// <summary>
    /// Runs 1.75 s after the environment loads, through Invoke. It reads _randEnv at that moment
    /// and spawns fireflies only for world 2.
    /// </summary>
    private void SpawnFireflies()
    {
        if (_randEnv == 2)
        {
            Instantiate(_fireflyEnv, _fireflyVect, Quaternion.identity);
        }
    }

    /// <summary>
    /// Called every weather frame for worlds 1 and 2. The far layer heads to a reddish tint in
    /// world 1 and to grey (_snowBG1) in world 2. In both worlds the cloud strips fade out and the
    /// middle layers and every island child move toward _rainColor. Example: with t = 0.025, the
    /// red channel of background3 goes from 1 to about 1 - 0.025 × (1 - 110/255) ≈ 0.986 after one
    /// frame.
    /// </summary>
    private void FadeBackgroundWhenRain()
    {
        if (_randEnv == 1)
        {
            background0.GetComponent<SpriteRenderer>().color = Color.Lerp(background0.GetComponent<SpriteRenderer>().color, _rainBG1, _lerpRateWeather * Time.deltaTime);
        }

        if (_randEnv == 2)
        {
            background0.GetComponent<SpriteRenderer>().color = Color.Lerp(background0.GetComponent<SpriteRenderer>().color, _snowBG1, _lerpRateWeather * Time.deltaTime);
        }

        background1_1.GetComponent<SpriteRenderer>().color = Color.Lerp(background1_1.GetComponent<SpriteRenderer>().color, _rainAlpha, _lerpRateWeather * Time.deltaTime);
        background1_2.GetComponent<SpriteRenderer>().color = Color.Lerp(background1_2.GetComponent<SpriteRenderer>().color, _rainAlpha, _lerpRateWeather * Time.deltaTime);

        background2.GetComponent<SpriteRenderer>().color = Color.Lerp(background2.GetComponent<SpriteRenderer>().color, _rainColor, _lerpRateWeather * Time.deltaTime);
        background3.GetComponent<SpriteRenderer>().color = Color.Lerp(background3.GetComponent<SpriteRenderer>().color, _rainColor, _lerpRateWeather * Time.deltaTime);

        backgroundIsland41.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland41.transform.GetChild(0).GetComponent<SpriteRenderer>().color, _rainColor, _lerpRateWeather * Time.deltaTime);
        backgroundIsland42.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland42.transform.GetChild(0).GetComponent<SpriteRenderer>().color, _rainColor, _lerpRateWeather * Time.deltaTime);

        backgroundIsland51.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland51.transform.GetChild(0).GetComponent<SpriteRenderer>().color, _rainColor, _lerpRateWeather * Time.deltaTime);
        backgroundIsland51.transform.GetChild(1).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland51.transform.GetChild(1).GetComponent<SpriteRenderer>().color, _rainColor, _lerpRateWeather * Time.deltaTime);
        backgroundIsland51.transform.GetChild(2).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland51.transform.GetChild(2).GetComponent<SpriteRenderer>().color, _rainColor, _lerpRateWeather * Time.deltaTime);

        backgroundIsland52.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland52.transform.GetChild(0).GetComponent<SpriteRenderer>().color, _rainColor, _lerpRateWeather * Time.deltaTime);
        backgroundIsland52.transform.GetChild(1).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland52.transform.GetChild(1).GetComponent<SpriteRenderer>().color, _rainColor, _lerpRateWeather * Time.deltaTime);
        backgroundIsland52.transform.GetChild(2).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland52.transform.GetChild(2).GetComponent<SpriteRenderer>().color, _rainColor, _lerpRateWeather * Time.deltaTime);
        backgroundIsland52.transform.GetChild(3).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland52.transform.GetChild(3).GetComponent<SpriteRenderer>().color, _rainColor, _lerpRateWeather * Time.deltaTime);
        backgroundIsland52.transform.GetChild(4).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland52.transform.GetChild(4).GetComponent<SpriteRenderer>().color, _rainColor, _lerpRateWeather * Time.deltaTime);
    }

    /// <summary>
    /// Snow changes only the cloud strips, fading them to transparent; every other layer keeps its
    /// colour.
    /// </summary>
    private void FadeBackgroundWhenSnow()
    {
        background1_1.GetComponent<SpriteRenderer>().color = Color.Lerp(background1_1.GetComponent<SpriteRenderer>().color, _snowAlpha, _lerpRateWeather * Time.deltaTime);
        background1_2.GetComponent<SpriteRenderer>().color = Color.Lerp(background1_2.GetComponent<SpriteRenderer>().color, _snowAlpha, _lerpRateWeather * Time.deltaTime);
    }

    /// <summary>
    /// Candy tints the far layer pink, fades the clouds with the same transparent white that snow
    /// uses, and tints the middle layers and islands toward _candyColor.
    /// </summary>
    private void FadeBackgroundWhenCandy()
    {
        background0.GetComponent<SpriteRenderer>().color = Color.Lerp(background0.GetComponent<SpriteRenderer>().color, _candyBG1, _lerpRateWeather * Time.deltaTime);

        background1_1.GetComponent<SpriteRenderer>().color = Color.Lerp(background1_1.GetComponent<SpriteRenderer>().color, _snowAlpha, _lerpRateWeather * Time.deltaTime);
        background1_2.GetComponent<SpriteRenderer>().color = Color.Lerp(background1_2.GetComponent<SpriteRenderer>().color, _snowAlpha, _lerpRateWeather * Time.deltaTime);

        background2.GetComponent<SpriteRenderer>().color = Color.Lerp(background2.GetComponent<SpriteRenderer>().color, _candyColor, _lerpRateWeather * Time.deltaTime);
        background3.GetComponent<SpriteRenderer>().color = Color.Lerp(background3.GetComponent<SpriteRenderer>().color, _candyColor, _lerpRateWeather * Time.deltaTime);

        backgroundIsland41.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland41.transform.GetChild(0).GetComponent<SpriteRenderer>().color, _candyColor, _lerpRateWeather * Time.deltaTime);
        backgroundIsland42.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland42.transform.GetChild(0).GetComponent<SpriteRenderer>().color, _candyColor, _lerpRateWeather * Time.deltaTime);

        backgroundIsland51.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland51.transform.GetChild(0).GetComponent<SpriteRenderer>().color, _candyColor, _lerpRateWeather * Time.deltaTime);
        backgroundIsland51.transform.GetChild(1).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland51.transform.GetChild(1).GetComponent<SpriteRenderer>().color, _candyColor, _lerpRateWeather * Time.deltaTime);
        backgroundIsland51.transform.GetChild(2).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland51.transform.GetChild(2).GetComponent<SpriteRenderer>().color, _candyColor, _lerpRateWeather * Time.deltaTime);

        backgroundIsland52.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland52.transform.GetChild(0).GetComponent<SpriteRenderer>().color, _candyColor, _lerpRateWeather * Time.deltaTime);
        backgroundIsland52.transform.GetChild(1).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland52.transform.GetChild(1).GetComponent<SpriteRenderer>().color, _candyColor, _lerpRateWeather * Time.deltaTime);
        backgroundIsland52.transform.GetChild(2).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland52.transform.GetChild(2).GetComponent<SpriteRenderer>().color, _candyColor, _lerpRateWeather * Time.deltaTime);
        backgroundIsland52.transform.GetChild(3).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland52.transform.GetChild(3).GetComponent<SpriteRenderer>().color, _candyColor, _lerpRateWeather * Time.deltaTime);
        backgroundIsland52.transform.GetChild(4).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland52.transform.GetChild(4).GetComponent<SpriteRenderer>().color, _candyColor, _lerpRateWeather * Time.deltaTime);
    }

    /// <summary>
    /// Update calls this every home frame, but the _isMenuLoaded guard limits the work to the first
    /// frame after a game. It restores the world-1 atlas and sprites but leaves support textures
    /// and colours untouched.
    /// </summary>
    private void ResetMenuEnvironnement()
    {
        if (!_isMenuLoaded)
        {
            HelperAtlas.instance.LoadAtlas1();
            background0.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathNormalBG + "background-00", typeof(Sprite)) as Sprite;

            background1_1.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathNormalBG + "background-01-1", typeof(Sprite)) as Sprite;
            background1_2.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathNormalBG + "background-01-2", typeof(Sprite)) as Sprite;

            background2.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathNormalBG + "background-02", typeof(Sprite)) as Sprite;
            background3.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathNormalBG + "background-03", typeof(Sprite)) as Sprite;

            foreground0.GetComponent<SpriteRenderer>().sprite = Resources.Load(_pathNormalBG + "foreground-00", typeof(Sprite)) as Sprite;

            Sprite islandSprite;

            HelperAtlas.instance.AllBG.TryGetValue("BG-island-menhir04", out islandSprite);
            backgroundIsland41.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = islandSprite;
            HelperAtlas.instance.AllBG.TryGetValue("BG-island-tree", out islandSprite);
            backgroundIsland42.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = islandSprite;

            HelperAtlas.instance.AllBG.TryGetValue("BG-island-menhir01", out islandSprite);
            backgroundIsland51.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = islandSprite;
            HelperAtlas.instance.AllBG.TryGetValue("BG-island-menhir03", out islandSprite);
            backgroundIsland51.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = islandSprite;
            HelperAtlas.instance.AllBG.TryGetValue("BG-island-menhir02", out islandSprite);
            backgroundIsland51.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = islandSprite;

            HelperAtlas.instance.AllBG.TryGetValue("BG-island-tower01", out islandSprite);
            backgroundIsland52.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = islandSprite;
            HelperAtlas.instance.AllBG.TryGetValue("BG-island-tower05", out islandSprite);
            backgroundIsland52.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = islandSprite;
            HelperAtlas.instance.AllBG.TryGetValue("BG-island-tower04", out islandSprite);
            backgroundIsland52.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = islandSprite;
            HelperAtlas.instance.AllBG.TryGetValue("BG-island-tower02-cut", out islandSprite);
            backgroundIsland52.transform.GetChild(3).GetComponent<SpriteRenderer>().sprite = islandSprite;
            HelperAtlas.instance.AllBG.TryGetValue("BG-island-tower03", out islandSprite);
            backgroundIsland52.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = islandSprite;
            _isMenuLoaded = true;
        }
    }

    /// <summary>
    /// Snaps every tinted layer back to opaque white in a single frame. The mist strips and
    /// foreground0 are not included; no fade here tints them.
    /// </summary>
    public void ResetBackgroundColor()
    {
        background0.GetComponent<SpriteRenderer>().color = _weatherReset;

        background1_1.GetComponent<SpriteRenderer>().color = _weatherReset;
        background1_2.GetComponent<SpriteRenderer>().color = _weatherReset;

        background2.GetComponent<SpriteRenderer>().color = _weatherReset;
        background3.GetComponent<SpriteRenderer>().color = _weatherReset;

        backgroundIsland41.transform.GetChild(0).GetComponent<SpriteRenderer>().color = _weatherReset;
        backgroundIsland42.transform.GetChild(0).GetComponent<SpriteRenderer>().color = _weatherReset;

        backgroundIsland51.transform.GetChild(0).GetComponent<SpriteRenderer>().color = _weatherReset;
        backgroundIsland51.transform.GetChild(1).GetComponent<SpriteRenderer>().color = _weatherReset;
        backgroundIsland51.transform.GetChild(2).GetComponent<SpriteRenderer>().color = _weatherReset;

        backgroundIsland52.transform.GetChild(0).GetComponent<SpriteRenderer>().color = _weatherReset;
        backgroundIsland52.transform.GetChild(1).GetComponent<SpriteRenderer>().color = _weatherReset;
        backgroundIsland52.transform.GetChild(2).GetComponent<SpriteRenderer>().color = _weatherReset;
        backgroundIsland52.transform.GetChild(3).GetComponent<SpriteRenderer>().color = _weatherReset;
        backgroundIsland52.transform.GetChild(4).GetComponent<SpriteRenderer>().color = _weatherReset;
    }

    /// <summary>
    /// Gradual version of ResetBackgroundColor, using the slower back rate, so it must be called
    /// every frame until the colours settle. At 60 fps each call closes about 1.1% of the remaining
    /// gap.
    /// </summary>
    public void ResetFadeBackgroundColor()
    {
        background0.GetComponent<SpriteRenderer>().color = Color.Lerp(background0.GetComponent<SpriteRenderer>().color, _weatherReset, _lerpRateBack * Time.deltaTime);

        background1_1.GetComponent<SpriteRenderer>().color = Color.Lerp(background1_1.GetComponent<SpriteRenderer>().color, _weatherReset, _lerpRateBack * Time.deltaTime);
        background1_2.GetComponent<SpriteRenderer>().color = Color.Lerp(background1_2.GetComponent<SpriteRenderer>().color, _weatherReset, _lerpRateBack * Time.deltaTime);

        background2.GetComponent<SpriteRenderer>().color = Color.Lerp(background2.GetComponent<SpriteRenderer>().color, _weatherReset, _lerpRateBack * Time.deltaTime);
        background3.GetComponent<SpriteRenderer>().color = Color.Lerp(background3.GetComponent<SpriteRenderer>().color, _weatherReset, _lerpRateBack * Time.deltaTime);

        backgroundIsland41.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland41.transform.GetChild(0).GetComponent<SpriteRenderer>().color, _weatherReset, _lerpRateBack * Time.deltaTime);
        backgroundIsland42.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland42.transform.GetChild(0).GetComponent<SpriteRenderer>().color, _weatherReset, _lerpRateBack * Time.deltaTime);

        backgroundIsland51.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland51.transform.GetChild(0).GetComponent<SpriteRenderer>().color, _weatherReset, _lerpRateBack * Time.deltaTime);
        backgroundIsland51.transform.GetChild(1).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland51.transform.GetChild(1).GetComponent<SpriteRenderer>().color, _weatherReset, _lerpRateBack * Time.deltaTime);
        backgroundIsland51.transform.GetChild(2).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland51.transform.GetChild(2).GetComponent<SpriteRenderer>().color, _weatherReset, _lerpRateBack * Time.deltaTime);

        backgroundIsland52.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland52.transform.GetChild(0).GetComponent<SpriteRenderer>().color, _weatherReset, _lerpRateBack * Time.deltaTime);
        backgroundIsland52.transform.GetChild(1).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland52.transform.GetChild(1).GetComponent<SpriteRenderer>().color, _weatherReset, _lerpRateBack * Time.deltaTime);
        backgroundIsland52.transform.GetChild(2).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland52.transform.GetChild(2).GetComponent<SpriteRenderer>().color, _weatherReset, _lerpRateBack * Time.deltaTime);
        backgroundIsland52.transform.GetChild(3).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland52.transform.GetChild(3).GetComponent<SpriteRenderer>().color, _weatherReset, _lerpRateBack * Time.deltaTime);
        backgroundIsland52.transform.GetChild(4).GetComponent<SpriteRenderer>().color = Color.Lerp(backgroundIsland52.transform.GetChild(4).GetComponent<SpriteRenderer>().color, _weatherReset, _lerpRateBack * Time.deltaTime);
    }

    /// <summary>
    /// Reloads the centre support texture for the current world onto all 12 children. Update calls
    /// it each frame while socles[0] reports isReset; with _randEnv outside 1 to 4 it does nothing.
    /// </summary>
    public void SetMTSupportCenter()
    {

        if (_randEnv == 1)
        {
            for (int l = 0; l < 12; l++)
            {
                socles[0].transform.GetChild(0).GetChild(l).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathNormalGAF + "support-centre", typeof(Texture)) as Texture;
            }
        }
        if (_randEnv == 2)
        {
            for (int l = 0; l < 12; l++)
            {
                socles[0].transform.GetChild(0).GetChild(l).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathGraveyardGAF + "support-centre-G", typeof(Texture)) as Texture;
            }
        }
        if (_randEnv == 3)
        {
            for (int l = 0; l < 12; l++)
            {
                socles[0].transform.GetChild(0).GetChild(l).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathVikingGAF + "support-centre-V", typeof(Texture)) as Texture;
            }
        }
        if (_randEnv == 4)
        {
            for (int l = 0; l < 12; l++)
            {
                socles[0].transform.GetChild(0).GetChild(l).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathCandyGAF + "support-centre-C", typeof(Texture)) as Texture;
            }
        }
    }

    /// <summary>
    /// Reloads the plain support texture for the current world onto the 12 children of supports 1
    /// to 4. Update calls it while any of those supports reports isReset.
    /// </summary>
    public void SetMTSupport()
    {
        if (_randEnv == 1)
        {
            for (int m = 0; m < 12; m++)
            {
                socles[1].transform.GetChild(0).GetChild(m).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathNormalGAF + "support", typeof(Texture)) as Texture;
                socles[2].transform.GetChild(0).GetChild(m).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathNormalGAF + "support", typeof(Texture)) as Texture;
                socles[3].transform.GetChild(0).GetChild(m).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathNormalGAF + "support", typeof(Texture)) as Texture;
                socles[4].transform.GetChild(0).GetChild(m).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathNormalGAF + "support", typeof(Texture)) as Texture;
            }
        }
        if (_randEnv == 2)
        {
            for (int m = 0; m < 12; m++)
            {
                socles[1].transform.GetChild(0).GetChild(m).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathGraveyardGAF + "support-G", typeof(Texture)) as Texture;
                socles[2].transform.GetChild(0).GetChild(m).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathGraveyardGAF + "support-G", typeof(Texture)) as Texture;
                socles[3].transform.GetChild(0).GetChild(m).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathGraveyardGAF + "support-G", typeof(Texture)) as Texture;
                socles[4].transform.GetChild(0).GetChild(m).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathGraveyardGAF + "support-G", typeof(Texture)) as Texture;
            }
        }
        if (_randEnv == 3)
        {
            for (int m = 0; m < 12; m++)
            {
                socles[1].transform.GetChild(0).GetChild(m).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathVikingGAF + "support-V", typeof(Texture)) as Texture;
                socles[2].transform.GetChild(0).GetChild(m).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathVikingGAF + "support-V", typeof(Texture)) as Texture;
                socles[3].transform.GetChild(0).GetChild(m).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathVikingGAF + "support-V", typeof(Texture)) as Texture;
                socles[4].transform.GetChild(0).GetChild(m).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathVikingGAF + "support-V", typeof(Texture)) as Texture;
            }
        }
        if (_randEnv == 4)
        {
            for (int m = 0; m < 12; m++)
            {
                socles[1].transform.GetChild(0).GetChild(m).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathCandyGAF + "support-C", typeof(Texture)) as Texture;
                socles[2].transform.GetChild(0).GetChild(m).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathCandyGAF + "support-C", typeof(Texture)) as Texture;
                socles[3].transform.GetChild(0).GetChild(m).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathCandyGAF + "support-C", typeof(Texture)) as Texture;
                socles[4].transform.GetChild(0).GetChild(m).GetComponent<Renderer>().material.mainTexture = Resources.Load(_pathCandyGAF + "support-C", typeof(Texture)) as Texture;
            }
        }
    }
}
