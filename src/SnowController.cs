/*
 * Runs a snow episode like the rain overlay, adding a second WhiteFilter texture and a wind cycle.
 * Update checks the GameController's time window and pause flags. StartSnow fades both tints, the
 * snow emitter and the snow volume in until both alphas reach 0.1. EndSnow fades them out and
 * destroys the object once both are near transparent. While the background controller's weather
 * animation is stopped, sound, cloud and snow renderer are paused or hidden, and they return when
 * it plays again. WindEffect runs every frame, and OnDestroy signals the end of weather to the
 * BackgroundController.
 */
using UnityEngine;

public class SnowController : MonoBehaviour {
    #region attributes
    public float opacitySpeed = 0.2f;
    /// <summary>
    /// Wind is always drawn from these four values, so it is never zero and blows left or right at
    /// strength 5 or 10.
    /// </summary>
    float[] _windList = { -10f, -5f, 5f, 10f };
    float max;
    bool _maxOpacity;
    GameObject _snow;
    GameObject _cloud;
    GameObject _filter;
    bool _isStarting;
    bool _firstTime;
    bool _isAnimPaused;

    //Background var
    private BackgroundController _bgc;
    private GameObject _background;

    //Game var
    private GameController _gameController;
    private GameObject _gc;

    //Player var
    private PlayerController _playerController;
    private GameObject _pc;

    //Wind var
    private float _WindTimer;
    private float _WindDuration;
    private float _WindForce;
    #endregion

    #region functions
    // Use this for initialization
    void Start()
    {
        // max is private and set only here, so the fade-in always stops at alpha 0.1.
        max = 0.1f;
        SoundManager.Instance.snowSource.enabled = true;
        SoundManager.Instance.snowSource.volume = 0;

        // Get The Snow, Cloud & Filter GameObject
        _snow = GameObject.Find("Snow");
        _cloud = GameObject.Find("Cloud");
        _filter = GameObject.Find("WhiteFilter");

        //Get BackgroundController
        _background = GameObject.Find("game_background");
        _bgc = _background.GetComponent<BackgroundController>();

        //Get GameController
        _gc = GameObject.Find("canvas_game_2");
        _gameController = _gc.GetComponent<GameController>();

        //Get PlayerController
        _pc = GameObject.Find("game_player");
        _playerController = _pc.GetComponent<PlayerController>();

        //For reconnection purpose
        _playerController.bonusCollected = 0;

        _firstTime = true;
        GetComponent<GUITexture>().enabled = true;
        // Only the cloud system is played here; snow output comes from a legacy ellipsoid emitter
        // whose emission ParticlesIncrease raises.
        _cloud.GetComponent<ParticleSystem>().Play();

        _WindTimer = 0.6f;
        _WindDuration = 5f;
        // An int Random.Range excludes its upper bound, so indexes 0 to 3 cover the whole list.
        _WindForce = _windList[Random.Range(0, _windList.Length)];
    }

    void Awake()
    {
        GetComponent<GUITexture>().pixelInset = new Rect(0, 0, Screen.width, Screen.height);
    }

    // Update is called once per frame
    void Update()
    {
        //Check if Game Mode Environnement changed
        if (!_gameController.isEnvironnementController)
        {
            SoundManager.Instance.snowSource.enabled = false;
            // Destroy is deferred to the end of the frame, so the rest of this Update still runs
            // once.
            Destroy(gameObject);
        }

        if (_gameController.GameDuration >= _gameController.randWStart && _gameController.GameDuration < _gameController.randWEnd && !_maxOpacity && _gameController.isModeEnded && !_gameController.isGamePaused)
        {
            StartSnow();
        }
        if (_gameController.GameDuration >= _gameController.randWEnd && _gameController.isModeEnded && !_gameController.isGamePaused)
        {
            EndSnow();
        }

        if (_gameController.isModeEnv)
        {
            if (!_bgc.isWeatherPlaying && !_isAnimPaused)
            {
                SoundManager.Instance.snowSource.Pause();
                // Disabling the legacy renderer only hides the snow; this line does not stop the
                // emitter itself.
                _snow.GetComponent<ParticleRenderer>().enabled = false;
                _cloud.GetComponent<ParticleSystem>().Pause();

                gameObject.GetComponent<GUITexture>().enabled = false;
                _filter.SetActive(false);

                // Clearing _firstTime lets the resume branch restore sound, snow and cloud. A
                // resume with no earlier pause skips that step.
                _firstTime = false;
                _isAnimPaused = true;
            }

            //Le Support Poster recommence son animation
            if (_bgc.isWeatherPlaying)
            {
                if (!_firstTime)
                {
                    SoundManager.Instance.snowSource.UnPause();
                    _snow.GetComponent<ParticleRenderer>().enabled = true;
                    _cloud.GetComponent<ParticleSystem>().Play();
                }

                gameObject.GetComponent<GUITexture>().enabled = true;
                _filter.SetActive(true);
                // Clearing isModeEnv stops this block until the GameController raises it again.
                _gameController.isModeEnv = false;
                _isAnimPaused = false;
            }
        }
        // WindEffect sits outside the pause checks, so the wind cycle keeps counting and applying
        // during a pause.
        WindEffect();
    }

    void OnDestroy()
    {
        _bgc.isWeathering = false;
        _bgc.endWeather = true;
    }

    void AtmosphereOpacity()
    {
        GetComponent<GUITexture>().color = Color.Lerp(GetComponent<GUITexture>().color, HSBColor.ToColor(new HSBColor(0.55f, 1.0f, 0.3f)), opacitySpeed * Time.deltaTime);
        // The filter's new colour is one Lerp step from this object's colour as just updated on
        // the line above, not from the filter's own previous colour.
        _filter.GetComponent<GUITexture>().color = Color.Lerp(GetComponent<GUITexture>().color, HSBColor.ToColor(new HSBColor(0.55f, 1.0f, 0.3f)), opacitySpeed * Time.deltaTime);
    }

    void AtmosphereClear()
    {
        GetComponent<GUITexture>().color = Color.Lerp(GetComponent<GUITexture>().color, new Color32(0, 0, 0, 0), 0.4f * Time.deltaTime);
        // The fade-out chains the same way: the filter moves toward transparent starting from the
        // main overlay's updated colour.
        _filter.GetComponent<GUITexture>().color = Color.Lerp(GetComponent<GUITexture>().color, new Color32(0, 0, 0, 0), 0.4f * Time.deltaTime);
    }

    void WindEffect()
    {
        // The cycle waits out _WindTimer, then counts _WindDuration down, then applies wind and
        // resets both to 5 s. The first wind comes after 0.6 + 5 = 5.6 s, and later winds every 10
        // s.
        _WindTimer -= Time.deltaTime;
        if (_WindTimer <= 0)
        {
            _WindDuration -= Time.deltaTime;
            if (_WindDuration <= 0)
            {
                // Lerping toward 0 with t = 2 * deltaTime barely reduces the force. At 60 fps t is
                // about 0.033, so a force of 10 becomes about 9.67, and z is always -10. The force
                // used here is the one drawn at the previous reset, and a new one is drawn for the
                // next cycle.
                _snow.GetComponent<ParticleAnimator>().force = new Vector3(Mathf.Lerp(_WindForce, 0, Time.deltaTime * 2f), 0, -10);

                _WindTimer = 5;
                _WindDuration = 5;
                _WindForce = _windList[Random.Range(0, _windList.Length)];
            }
        }

    }

    void ParticlesDecrease()
    {
        // EndSnow calls this every frame, so both emission bounds fall by 2 per frame.
        _snow.GetComponent<EllipsoidParticleEmitter>().minEmission -= 2f;
        _snow.GetComponent<EllipsoidParticleEmitter>().maxEmission -= 2f;
        _cloud.GetComponent<ParticleSystem>().startLifetime = 0;
    }

    void ParticlesIncrease()
    {
        // Both bounds must be at or under 30 before adding, so they can end as high as 35. At
        // alpha exactly 0.1 both branches run and add 5.5.
        if (_snow.GetComponent<EllipsoidParticleEmitter>().minEmission <= 30 && _snow.GetComponent<EllipsoidParticleEmitter>().maxEmission <= 30)
        {
            if (GetComponent<GUITexture>().color.a <= 0.1)
            {
                _snow.GetComponent<EllipsoidParticleEmitter>().minEmission += 0.5f;
                _snow.GetComponent<EllipsoidParticleEmitter>().maxEmission += 0.5f;
            }
            if (GetComponent<GUITexture>().color.a >= 0.1)
            {
                _snow.GetComponent<EllipsoidParticleEmitter>().minEmission += 5f;
                _snow.GetComponent<EllipsoidParticleEmitter>().maxEmission += 5f;
            }
        }
    }
    #endregion

    #region public functions

    public void StartSnow()
    {
        AtmosphereOpacity();
        ParticlesIncrease();

        SoundManager.Instance.DecreaseVolumeSnow();
        // The volume steps by 0.05 per frame, five times the rain step, so it can reach full in
        // about 20 frames.
        SoundManager.Instance.snowSource.volume += 0.05f;

        // The fade-in finishes only when both the overlay and the filter have reached 0.1.
        if (GetComponent<GUITexture>().color.a >= max)
        {
            if (_filter.GetComponent<GUITexture>().color.a >= max)
            {
                Debug.Log("Starting is over...");
                _maxOpacity = true;
            }
        }
    }

    public void EndSnow()
    {
        // EndSnow keeps running every frame after randWEnd until both textures drop below 0.001
        // alpha.
        AtmosphereClear();
        ParticlesDecrease();

        SoundManager.Instance.IncreaseVolumeSnow();
        SoundManager.Instance.snowSource.volume -= 0.05f;
        _bgc.ResetFadeBackgroundColor();

        if (GetComponent<GUITexture>().color.a < 0.001)
        {
            if (_filter.GetComponent<GUITexture>().color.a < 0.001)
            {
                GetComponent<GUITexture>().enabled = false;
                SoundManager.Instance.snowSource.enabled = false;
                // Destroying the object runs OnDestroy, which clears isWeathering and sets
                // endWeather on the background controller.
                Destroy(gameObject);
            }
        }
    }
    #endregion
}
