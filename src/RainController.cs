/*
 * Runs one rain episode as a full-screen tinted overlay. Each frame Update reads the
 * GameController's game time, weather window and pause flags. Inside the window, StartRain fades
 * the tint, rain particles and rain volume in until the alpha reaches max. After the window,
 * EndRain fades them out and destroys the object. While the background controller reports its
 * weather animation stopped, sound, particles and tint are paused, and they resume when it plays
 * again. A ten-second countdown activates the thunder prefab, and OnDestroy tells the
 * BackgroundController the weather has ended.
 */
using UnityEngine;

public class RainController : MonoBehaviour
{
    #region attributes
    public float opacitySpeed = 0.2f;
    public float max = 0.5f;
    bool _maxOpacity;
    GameObject _rain;
    GameObject _cloud;
    public GameObject _thunderPrefab;
    Vector3 _thunderPos;
    bool _isStarting;
    bool _firstTime;
    bool _isAnimPaused;
    public bool muteThunderSound;

    //Background var
    private BackgroundController _bgc;
    private GameObject _background;

    //Game var
    private GameController _gameController;
    private GameObject _gc;

    //Player var
    private PlayerController _playerController;
    private GameObject _pc;

    //Thunder var
    private bool _isThunder;
    private float _thunderTimerSpawn;

    //Rain var
    private bool _isRainFading;
    #endregion

    #region functions
    // Use this for initialization
    void Start()
    {
        // The source starts enabled but silent, and only StartRain raises its volume.
        SoundManager.Instance.rainSource.enabled = true;
        SoundManager.Instance.rainSource.volume = 0;

        // Get The Rain & Cloud GameObject
        _rain = GameObject.Find("Rain");
        _cloud = GameObject.Find("Cloud");

        //Get BackgroundController
        _background = GameObject.Find("game_background");
        // Each lookup assumes the named object and component exist in the scene; Update
        // dereferences these references every frame.
        _bgc = _background.GetComponent<BackgroundController>();

        //Get GameController
        _gc = GameObject.Find("canvas_game_2");
        _gameController = _gc.GetComponent<GameController>();

        //Get PlayerController
        _pc = GameObject.Find("game_player");
        _playerController = _pc.GetComponent<PlayerController>();

        _thunderPos = new Vector3(0, 0, 180);

        //For reconnection purpose
        _playerController.bonusCollected = 0;

        //For Adaptation tuto purpose
        _firstTime = true;

        _isThunder = false;
        // The first thunder comes after 10 seconds of unpaused, unfaded rain, and later ones
        // follow every 10 seconds.
        _thunderTimerSpawn = 10;
        GetComponent<GUITexture>().enabled = true;
        _rain.GetComponent<ParticleSystem>().Play();
        _cloud.GetComponent<ParticleSystem>().Play();
        _thunderPrefab.SetActive(false);
    }

    void Awake()
    {
        // Awake runs before Start, so the overlay already covers the whole screen when the tint is
        // first enabled.
        GetComponent<GUITexture>().pixelInset = new Rect(0, 0, Screen.width, Screen.height);
    }

    // Update is called once per frame
    void Update()
    {
        //Check if Game Mode Environnement changed
        if (!_gameController.isEnvironnementController)
        {
            SoundManager.Instance.rainSource.enabled = false;
            // Destroy takes effect at the end of the frame, so the rest of this Update still runs
            // once.
            Destroy(gameObject);
        }

        // Both fades require isModeEnded and an unpaused game. Fade-in covers the window from
        // randWStart up to but excluding randWEnd, and _maxOpacity stops it once the tint is dense
        // enough.
        if (_gameController.GameDuration >= _gameController.randWStart && _gameController.GameDuration < _gameController.randWEnd && !_maxOpacity && _gameController.isModeEnded && !_gameController.isGamePaused)
        {
            StartRain();
        }
        if (_gameController.GameDuration >= _gameController.randWEnd && _gameController.isModeEnded && !_gameController.isGamePaused)
        {
            EndRain();
        }

        if (_gameController.isModeEnv)
        {
            //Si le joueur fail pour la premiere fois pour l'animation de rain
            if (!_bgc.isWeatherPlaying && !_isAnimPaused)
            {
                // The _isAnimPaused check makes this pause block run only once per stop of the
                // background weather animation.
                muteThunderSound = true;

                _thunderPrefab.SetActive(false);

                SoundManager.Instance.rainSource.Pause();
                _rain.GetComponent<ParticleSystem>().Pause();
                _cloud.GetComponent<ParticleSystem>().Pause();

                gameObject.GetComponent<GUITexture>().enabled = false;
                // Clearing _firstTime is what lets the resume branch restart sound and particles.
                // A resume with no earlier pause skips the restart because Start already played
                // them.
                _firstTime = false;
                _isAnimPaused = true;
            }

            //Le Support Poster recommence son animation
            if (_bgc.isWeatherPlaying)
            {
                if (!_firstTime)
                {
                    SoundManager.Instance.rainSource.UnPause();
                    _rain.GetComponent<ParticleSystem>().Play();
                    _cloud.GetComponent<ParticleSystem>().Play();
                }

                gameObject.GetComponent<GUITexture>().enabled = true;
                muteThunderSound = false;
                // Clearing isModeEnv ends this pause and resume handling until the GameController
                // sets it again.
                _gameController.isModeEnv = false;
                _isAnimPaused = false;
            }
        }

        //Thunder Part
        if (!_isAnimPaused && !_isRainFading)
        {
            // The countdown freezes while paused and stops for good once EndRain has set
            // _isRainFading.
            _thunderTimerSpawn -= Time.deltaTime;
            if (_thunderTimerSpawn <= 0)
            {
                _isThunder = true;
                _thunderTimerSpawn = 10;
            }

            if (_isThunder)
            {
                SpawnThunder();
            }
        }
    }

    void OnDestroy()
    {
        _bgc.isWeathering = false;
        _bgc.endWeather = true;
    }

    void AtmosphereOpacity()
    {
        // A Lerp with t = opacitySpeed * deltaTime moves the colour a small share of the remaining
        // gap each frame. At 60 fps and 0.2 that is about 0.33 percent, so the fade slows as it
        // nears the target.
        GetComponent<GUITexture>().color = Color.Lerp(GetComponent<GUITexture>().color, HSBColor.ToColor(new HSBColor(0.55f, 1.0f, 0.5f)), opacitySpeed * Time.deltaTime);
    }

    void AtmosphereClear()
    {
        // Fade-out uses a fixed 0.4 per second toward fully transparent black, twice the default
        // fade-in rate.
        GetComponent<GUITexture>().color = Color.Lerp(GetComponent<GUITexture>().color, new Color32(0, 0, 0, 0), 0.4f * Time.deltaTime);
    }

    void ParticlesDecrease()
    {
        // EndRain calls this every frame, so emission drops by 2 per frame. A zero cloud start
        // lifetime affects only newly emitted cloud particles.
        _rain.GetComponent<ParticleSystem>().emissionRate -= 2f;
        _cloud.GetComponent<ParticleSystem>().startLifetime = 0;
    }

    void ParticlesIncrease()
    {
        // The cap is checked before adding, so the rate can pass 200 by one step, e.g. 198 + 4 =
        // 202. At alpha exactly 0.1 both branches run and add 4.5.
        if (_rain.GetComponent<ParticleSystem>().emissionRate <= 200)
        {
            if (GetComponent<GUITexture>().color.a <= 0.1)
            {
                _rain.GetComponent<ParticleSystem>().emissionRate += 0.5f;
            }
            if (GetComponent<GUITexture>().color.a >= 0.1)
            {
                _rain.GetComponent<ParticleSystem>().emissionRate += 4f;
            }
        }
    }
    #endregion

    #region public functions

    public void StartRain()
    {
        AtmosphereOpacity();
        ParticlesIncrease();

        SoundManager.Instance.DecreaseVolumeRain();
        // StartRain runs every frame in the window, so after DecreaseVolumeRain the volume climbs
        // 0.01 per frame, about 0.6 per second at 60 fps.
        SoundManager.Instance.rainSource.volume += 0.01f;

        // Once alpha reaches max (0.5 by default), _maxOpacity blocks further StartRain calls from
        // Update.
        if (GetComponent<GUITexture>().color.a >= max)
        {
            Debug.Log("Starting is over...");
            _maxOpacity = true;
        }
    }

    public void EndRain()
    {
        // Setting _isRainFading at once stops new thunder from being scheduled during the fade-out.
        _isRainFading = true;
        AtmosphereClear();
        ParticlesDecrease();

        SoundManager.Instance.IncreaseVolumeRain();
        SoundManager.Instance.rainSource.volume -= 0.01f;
        _bgc.ResetFadeBackgroundColor();

        // Below 0.001 alpha the overlay counts as gone. The rain source is disabled and the object
        // destroyed, which runs OnDestroy.
        if (GetComponent<GUITexture>().color.a < 0.001)
        {
            SoundManager.Instance.rainSource.enabled = false;
            GetComponent<GUITexture>().enabled = false;
            Destroy(gameObject);
        }
    }

    public void SpawnThunder()
    {
        // Clearing _isThunder means the prefab is activated once per countdown, not on every frame
        // after it expires.
        _thunderPrefab.SetActive(true);
        _isThunder = false;
    }

    #endregion
}
