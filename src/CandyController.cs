/*
 * Runs a timed weather overlay made of a full-screen GUITexture tinted toward a fixed HSB colour,
 * plus the "Candy" and "Cloud" particle effects. Each frame, Update compares
 * GameController.GameDuration with the randWStart to randWEnd window. Inside the window,
 * StartCandy raises the tint and emission until alpha reaches max. After the window, EndCandy
 * fades the tint out and destroys the object. While isModeEnv is set, the overlay pauses or
 * resumes to follow BackgroundController.isWeatherPlaying, and OnDestroy tells
 * BackgroundController the weather has ended.
 */
using UnityEngine;

public class CandyController : MonoBehaviour {
	
	/// <summary>
	/// Alpha at which the fade-in stops; Start sets it to 0.1.
	/// </summary>
	private float max;
	/// <summary>
	/// Latched once alpha reaches max, so StartCandy is not called again for the rest of the
	/// window.
	/// </summary>
	private bool _maxOpacity = false;
	private GameObject _candy;
	private GameObject _cloud;

	public float opacitySpeed = 0.1f;
	private bool _isStarting = false;
	/// <summary>
	/// Cleared on the first pause, so the resume branch restarts sound and particles only after a
	/// pause has actually stopped them.
	/// </summary>
	private bool _firstTime;

	private bool _isAnimPaused = false;

	private BackgroundController _bgc;
	private GameObject _background;
	private GameController _gameController;
	private GameObject _gc;

	private PlayerController _playerController;
	private GameObject _pc;

	void Start () {

		max  = 0.1f;
		_candy = GameObject.Find("Candy");
		_cloud = GameObject.Find("Cloud");

		this._background = GameObject.Find("game_background");
		this._bgc        = _background.GetComponent<BackgroundController>();
		this._gc         = GameObject.Find("canvas_game_2");
		this._gameController = _gc.GetComponent<GameController>();
		this._pc         = GameObject.Find("game_player");
		this._playerController = _pc.GetComponent<PlayerController>();
		this._playerController.bonusCollected = 0;

		_firstTime = true;
        GetComponent<GUITexture>().enabled = true;
        _cloud.GetComponent<ParticleSystem>().Play();
	}


    void Awake() {
		// Awake runs before Start, so the overlay is sized to the whole screen before Start
		// enables it.
		GetComponent<GUITexture>().pixelInset = new Rect(0,0,Screen.width,Screen.height);
	}
	

	void Update() {

		// Clearing isEnvironnementController removes the overlay at once, and OnDestroy then
		// resets the background weather flags.
		if (!_gameController.isEnvironnementController) 
			Destroy(this.gameObject); 

		if (_gameController.GameDuration >= _gameController.randWStart && _gameController.GameDuration < _gameController.randWEnd && !_maxOpacity && _gameController.isModeEnded && !_gameController.isGamePaused) 
			StartCandy();

		// This runs every frame after the window ends, until alpha drops below 0.001 and EndCandy
		// destroys the object.
		if (_gameController.GameDuration >= _gameController.randWEnd && _gameController.isModeEnded && !_gameController.isGamePaused) {
			EndCandy();
		}

		if (_gameController.isModeEnv) {
			if (!_bgc.isWeatherPlaying && !_isAnimPaused) {
				_candy.GetComponent<ParticleRenderer>().enabled = false;
				_cloud.GetComponent<ParticleSystem>().Pause();
				this.gameObject.GetComponent<GUITexture>().enabled = false;
				_firstTime = false;
				_isAnimPaused = true;
			}

			if (_bgc.isWeatherPlaying) {
				if (!_firstTime) {
					Singleton<SoundManager>.Instance.snowSource.UnPause();
					_candy.GetComponent<ParticleRenderer>().enabled = true;
					_cloud.GetComponent<ParticleSystem>().Play();
				}
				
				this.gameObject.GetComponent<GUITexture>().enabled = true;
				_gameController.isModeEnv = false;
				_isAnimPaused = false;
			}
		}

	}


	void OnDestroy() {
        this._bgc.isWeathering = false;
        this._bgc.endWeather = true;
	}


	void AtmosphereOpacity() {
		// Lerp moves only a fraction of the remaining gap each frame, so alpha approaches the
		// target gradually; at 60 fps with opacitySpeed 0.1, the fraction is about 0.17 percent
		// per frame.
		GetComponent<GUITexture>().color = Color.Lerp(GetComponent<GUITexture>().color, HSBColor.ToColor( new HSBColor( 0.1f, 1, 0.5f )), opacitySpeed * Time.deltaTime);
	}


	void AtmosphereClear() { 
		// This fades toward full transparency at 0.4 times deltaTime per frame, four times the
		// default fade-in rate, which is what eventually brings alpha under EndCandy's 0.001
		// threshold.
		GetComponent<GUITexture>().color = Color.Lerp(GetComponent<GUITexture>().color, new Color32(0x00, 0x00, 0x00, 0x00), 0.4f * Time.deltaTime);
	}


	void ParticlesDecrease() {
		// Emission drops by 2 on every frame that EndCandy runs.
		_candy.GetComponent<EllipsoidParticleEmitter>().minEmission    -= 2;
		_candy.GetComponent<EllipsoidParticleEmitter>().maxEmission    -= 2;
		_cloud.GetComponent<ParticleSystem>().startLifetime    = 0;
    }

	void ParticlesIncrease() {
		// Emission grows only while both limits are at most 30. The step is 0.5 while the tint is
		// fainter than 0.1 and 5 once alpha is above it; at exactly 0.1, both steps apply in the
		// same frame.
		if (_candy.GetComponent<EllipsoidParticleEmitter>().minEmission <= 30 && _candy.GetComponent<EllipsoidParticleEmitter>().maxEmission <= 30) {
			if (GetComponent<GUITexture>().color.a <= 0.1f) {
				_candy.GetComponent<EllipsoidParticleEmitter>().minEmission    += 0.5f;
				_candy.GetComponent<EllipsoidParticleEmitter>().maxEmission    += 0.5f;
			}
			if (GetComponent<GUITexture>().color.a >= 0.1f) {
				_candy.GetComponent<EllipsoidParticleEmitter>().minEmission    += 5f;
				_candy.GetComponent<EllipsoidParticleEmitter>().maxEmission    += 5f;
			}
		}
	}


	public void StartCandy() {
		AtmosphereOpacity();
		ParticlesIncrease();
		
		if (GetComponent<GUITexture>().color.a >= max) {
			Debug.Log("Starting is over..."); 
			_maxOpacity = true;
		}
	}
	
	public void EndCandy() {
		AtmosphereClear();
		ParticlesDecrease();
		_bgc.ResetFadeBackgroundColor();

        if (GetComponent<GUITexture>().color.a < 0.001f)
        {
            GetComponent<GUITexture>().enabled        = false;
			Destroy(this.gameObject);
		}
    }
}
