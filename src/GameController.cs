/*
 * Runs one play session of a lane-based arcade game: it starts and resets the session, plays a
 * scripted tutorial on first play, spawns pandas, coins and bonuses on timers, runs the timed
 * fever and fury modes, moves the player through numbered rounds by score, and handles pause,
 * revive, game over and in-game purchase buttons. Almost all timing is done with
 * MonoBehaviour.Invoke by method name, so spawners and tutorial steps reschedule themselves and
 * are stopped with CancelInvoke on the same names. The usual order is Awake, Start, Show,
 * StartGame, EndLoader, the missions popup, PlayMissionsClicked or SkipRounds, StartRounds and
 * then a self-rescheduling DynamicItem loop. The spawners, the sweep in Update and the tutorial
 * all share the _items list, the started, ended and paused flags, the fever and fury flags with
 * isModeEnded, and _roundData. Tuning values come from the static config table as strings and are
 * parsed each time they are used.
 */
using DataStatistics;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The class that represents the game itself while being played.
/// </summary>
public class GameController : GameSocleController
{
	/// <summary>
	/// Every tuning value is read from this table by key and parsed on use, so a missing key throws
	/// KeyNotFoundException and a badly formed number throws FormatException at the moment that
	/// spawn or ramp step runs.
	/// </summary>
	public new static Dictionary<string, string> config;

	/// <summary>
	/// Set in Awake and set back to null in OnDestroy; the double-coins button listener in Start
	/// reads IsStarted through it.
	/// </summary>
	public static GameController Instance;
	//Tutorial
	private bool isFinshTuto;
	// SONGS & SOUNDS
	public AudioClip musicGameFever;
	public AudioClip musicGameFurry;
	public AudioClip soundRound;
	public AudioClip soundSupportAppear;
	public AudioClip soundSupportDisappear;
	public AudioClip soundResume1;
	public AudioClip soundResume2;
	public AudioClip soundResume3;

	// PREFABS
	public GameObject prefabItemCoin;
	public GameObject prefabItemCoinX2;
	public GameObject prefabItemCoin2;
	public GameObject prefabItemPanda;
	public GameObject prefabItemPandaDown;
	public GameObject prefabItemPandaBad;
	public GameObject prefabItemPandaFurry;
	public GameObject prefabItemBonusShield;
	public GameObject prefabItemBonusMagnet;
	public GameObject prefabItemBonusFever;
	public GameObject prefabItemBonusFurry;
	public GameObject prebabRound;
	/// <summary>
	/// Looked up in Awake and hidden at once; NextRoundAnim and SkipRoundAnim show it, and
	/// DisRoundIcon hides it again one second later.
	/// </summary>
	private new Image roundIcon;
	// TO INSTANCIATE ITEMS
	public GameObject itemsContainer;

	// UI
	public GameObject hud;
	public GameObject title;
	public GameObject feverTitle;
	public GameObject furryTitle;
	public GameObject furryTitleEnd;

	public Text hudRoundLabel;
	public Text hudRound;
	public Image hudRoundJauge;

	public GameObject modeBackground;
	public SpriteRenderer modeRenderer;
	public Sprite rendererModeFever;
	public Sprite rendererModeFurry;

	// PANDA
	public GameObject playerObject;
	/// <summary>
	/// Cached in Start from playerObject; every move, jump, stomp, attack and score check goes
	/// through it.
	/// </summary>
	private PlayerController _player;

	// SUPPORTS (from left to right)
	public GameObject[] supports;
	/// <summary>
	/// Index of the support being warned, hidden and shown again; WarningSupport draws it from 0 to
	/// 4 and HideSupport and DisplaySupport reuse it, so supports needs at least five entries.
	/// </summary>
	private int _removedSupportId = 0;

	// VARIABLES
	private bool _isTutorial;
	private bool _isFirstLaunch;
	private int _numSessionGame;
	/// <summary>
	/// Time.time at which the next per-second mission tick is due; Update moves it forward one
	/// whole second at a time.
	/// </summary>
	private float _nextMissionSecond = 1.0f;
	public bool _isFeverMode;
	public bool _isFurryMode;
	private float _delayItemMode;
	private float _delayItem;
	private int _speedItem;
	private float _percentDownItem = 0;
	private float _percentIndestructibleItem = 0;
	/// <summary>
	/// Possible delays in seconds between two SpawnMode calls; one of the three is picked at random
	/// for each call.
	/// </summary>
	private float[] _spawnerModeSeconds = { 10, 20, 40 };
	private int _numItemCreated = 0;
	private float _delayCoin;
	private int _speedCoin;
	private int _speedBonus;
	/// <summary>
	/// Set on every NUM_ITEM_TO_CREATE_BONUS-th created item and when the fever background ends;
	/// cleared when fever launches and on each new game.
	/// </summary>
	private bool _createBonus = false;
	private float healthPanelTime = 20;
	/// <summary>
	/// Holds every spawned item still in play. Update sweeps out finished items, and ClearEndGame
	/// destroys them and sets the list to null. Spawners and tutorial steps add to it directly, so
	/// they must run only after StartGame or EndRevive has made a new list.
	/// </summary>
	private ArrayList _items;
	public bool isModeEnv = false;
	/// <summary>
	/// True while neither fever nor fury is running or fading out; DynamicItem spawns only while it
	/// is true, and SpawnMode offers a mode bonus only while it is true.
	/// </summary>
	public bool isModeEnded = true;
	public bool isRevive = false;

	public GameObject resManager;
	public int randLevel;
	public bool isEnvironnementController = false;
	public int randWeather;
	public bool playWeather;
	public float randWStart;
	public float randWEnd;
	public bool hideWeather;
	/// <summary>
	/// StartGame draws randLevel from these values once the tutorial is done; SetPause uses the
	/// value to find the weather object to cache.
	/// </summary>
	private int[] _levelList = { 1, 2, 3, 4 };

	public bool isGamePaused = false;

	/// <summary>
	/// Coin objects for the magnet to pull; the spawners append a new coin while the player's
	/// magnet is on or a magnet bonus is on screen.
	/// </summary>
	public List<GameObject> coins;
	public bool isMagnetOnScreen = false;

	public ArrayList Items
	{
		get { return _items; }
	}

	// UPGRADES
	private int _feverModeDuration;
	private int _furryModeDuration;
	private int _diamondPointValue;
	private int _hideSupportDuration;
	private int _magnetDuration;
	/// <summary>
	/// Countdown in seconds, reduced in Update outside the tutorial; while it is above zero the
	/// spawners make plain Coin items, and at zero or below they make CoinX2.
	/// </summary>
	private float _changeCoinValueDuration;

	public int FurryModeDuration
	{
		get { return _furryModeDuration; }
	}

	public int DiamondPointValue
	{
		get { return _diamondPointValue; }
	}

	public int MagnetDuration
	{
		get { return _magnetDuration; }
	}

	// Weather objects

	private GameObject _firefly;
	private GameObject _rain;
	private GameObject _snow;
	private GameObject _candy;

	// LOADER
	public GameObject uiGame;
	public GameObject canvasLoader;
	public GameObject birdLoader;

	// TUTORIAL
	public HelperTutorial tutorial;
	private int _tutorialStep = 0;

	// Control
	public Controls btnUp;
	public Controls btnDown;
	public Controls btnLeft;
	public Controls btnRight;
	public GameObject btnPause;
	private int _tutoCountControl = 0;
	private int _isJumping = 0;//0變數初始化，1按下，2放開

	public int IsJumping
	{
		get { return _isJumping; }
		set { _isJumping = value; }
	}

	/// <summary>
	/// True when playerPrefsKeyControls is 0; tutorial step 9 then needs five left presses instead
	/// of one before it moves on.
	/// </summary>
	private bool _isNewControls = false;

	// ROUND DATAS
	private int _currentRound = 1;
	public int CurrentRound
	{
		get { return _currentRound; }
	}
	/// <summary>
	/// True from NextRoundAnim until EndNextRoundAnim. DynamicItem neither spawns nor reschedules
	/// itself while it is true, so the Invoke in EndNextRoundAnim is what restarts the spawn loop.
	/// </summary>
	private bool _isNextRoundPlaying = false;
	/// <summary>
	/// Points earned inside the current round; UpdateScore adds to it and the round gauge shows it
	/// divided by _scoreMaxRound.
	/// </summary>
	private int _scoreRound;
	/// <summary>
	/// Points needed to cross the current round, i.e. this round's maxScore minus the previous
	/// round's maxScore (the whole maxScore in round 1).
	/// </summary>
	private int _scoreMaxRound;
	/// <summary>
	/// Null when GetRoundDatas finds no ROUND_n key; every reader uses .Value, which throws
	/// InvalidOperationException in that case.
	/// </summary>
	private RoundData? _roundData;
	private float _randModeDelay;
	/// <summary>
	/// Set to true when a mode launches and to false when a round is crossed; the fever and fury
	/// background teardowns restart the support warning cycle only while it is true, because
	/// EndNextRoundAnim restarts that cycle itself after a round change.
	/// </summary>
	private bool _canInvokeSupport = true;

	/// <summary>
	/// Blocks a second shield or magnet bonus until DelayedBonusInvoke clears it 5 seconds after
	/// one spawns.
	/// </summary>
	private bool _delayedBonus;

	// GAME ANALYTICS
	private float _lastGameDuration;

	// MISSIONS
	public GameObject popupMissions;

	/// <summary>
	/// Set by SkipRounds and cleared by StartLoader; StartRounds reads it to start at round 5, 10
	/// or 15 instead of 1.
	/// </summary>
	bool _isRoundSkip;
	Controls propShield;
	/// <summary>
	/// Set when BtnSheildClick uses a prop; while it is true, further clicks use nothing.
	/// </summary>
	bool isShield = false;
	public bool IsShield
	{
		get { return this.isShield; }
		set { this.isShield = value; }
	}

	private Button btnsuperpandaPackage;
	private Button btndoublecoinsPackage;
	private Button btnconfirmPackage;
	public Text shieldCount;
	/// <summary>
	/// Finds the HUD buttons by child name, subscribes to the GameMain events, and then dispatches
	/// OverTutorial with isFinshTuto, which is still false here. The subscription comes first so
	/// this instance's own handler gets that call and hides the shield and package buttons before
	/// play.
	/// </summary>
	private void Awake()
	{
		Instance = this;
		roundIcon = GlobalTools.FindChild<Image>(uiGame.transform, "roundIcon");
		if (roundIcon.gameObject.activeInHierarchy)
			roundIcon.gameObject.SetActive(false);
		this.btnsuperpandaPackage = GlobalTools.FindChild<Button>(uiGame.transform, "superpandaPackage");
		this.btndoublecoinsPackage = GlobalTools.FindChild<Button>(uiGame.transform, "doublecoinPackage");
		this.btnconfirmPackage = GlobalTools.FindChild<Button>(uiGame.transform, "confirmPackage");
		propShield = GlobalTools.FindChild<Controls>(uiGame.transform, "hud_btn_shield");
		// Undone in OnDestroy together with OverTutorial; DisappearIcon is subscribed later, in
		// Start.
		GameMain.WhichPackageBuy += this.GameMain_WhichPackageBuy;
		GameMain.OverTutorial += GameMain_OverTutorial;
		GameMain.DisPatchOverTutorial(isFinshTuto);

		this.btndoublecoinsPackage.gameObject.SetActive(false);
		this.btnsuperpandaPackage.gameObject.SetActive(false);
		this.btnconfirmPackage.gameObject.SetActive(false);
		Debug.LogError(Application.persistentDataPath);
	}

	/// <summary>
	/// With true it shows the shield prop button; with false it hides that button and all three
	/// package buttons.
	/// </summary>
	private void GameMain_OverTutorial(bool obj)
	{
		if (obj == true)
		{
			propShield.gameObject.SetActive(true);
			if (Singleton<GameMain>.Instance.config.isDoubleCoins == true)
			{
				this.btndoublecoinsPackage.gameObject.SetActive(false);
			}

			if (Singleton<GameMain>.Instance.ifPackageExit(PackageType.SuperPanda) == false)
			{
				this.btnsuperpandaPackage.gameObject.SetActive(false);
			}
			else
			{
				this.btnsuperpandaPackage.gameObject.SetActive(false);
			}
			if (Singleton<GameMain>.Instance.ifPackageExit(PackageType.SuperPanda))
			{
				this.btnsuperpandaPackage.gameObject.SetActive(false);
			}

		}
		else
		{
			propShield.gameObject.SetActive(false);
			btnconfirmPackage.gameObject.SetActive(false);
			btndoublecoinsPackage.gameObject.SetActive(false);
			btnsuperpandaPackage.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Refreshes the shield count label from the prop list entry with propID 20002 after any
	/// package purchase. The entry must exist, since Find returns null and propCount is read
	/// straight from the result.
	/// </summary>
	private void GameMain_WhichPackageBuy(PackageType obj)
	{
		shieldCount.text = Singleton<GameMain>.Instance.config.propList.Find(p => p.propID == 20002).propCount.ToString();
		if (obj == PackageType.SuperPanda && btnsuperpandaPackage.gameObject.activeInHierarchy)
		{
			btnsuperpandaPackage.gameObject.SetActive(false);
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		Debug.LogError(Application.streamingAssetsPath);

	}

	/// <summary>
	/// Uses one prop 20002 only when the prop list exists, the prop is found, its count is above
	/// zero and no shield is active yet. It then sends the player through its BonusShield collision
	/// path at Vector3.zero, marks the shield active, lowers the stored count by one and refreshes
	/// the label.
	/// </summary>
	public void BtnSheildClick()
	{
		if (Singleton<GameMain>.Instance.config.propList != null)
		{
			if (Singleton<GameMain>.Instance.GetPropData(20002) == null)
			{
				Debug.LogError("");
				return;
			}

			if (Singleton<GameMain>.Instance.GetPropData(20002).propCount > 0 && isShield == false)
			{
				Debug.LogError("Enter this method!!");
				PlayerController.Instance.Collision(ItemType.BonusShield, Vector3.zero);
				isShield = true;
				Singleton<GameMain>.Instance.GetPropData(20002).propCount -= 1;
				RefreshShieldCount();
			}
		}

		else
		{
			Debug.LogError("Empty if Shield!!");
		}
	}

	/// <summary>
	/// Updates the label only once the step-by-step tutorial flag is 1, showing "0" when the list
	/// or the 20002 entry is missing.
	/// </summary>
	private void RefreshShieldCount()
	{
		if (Singleton<GameMain>.Instance.config.playerPrefsKeyTutoStepByStep == 1)
		{
			if (Singleton<GameMain>.Instance.config.propList != null && Singleton<GameMain>.Instance.config.propList.Find(p => p.propID == 20002) != null)
			{
				shieldCount.text = Singleton<GameMain>.Instance.config.propList.Find(p => p.propID == 20002).propCount.ToString();
			}
			else
			{
				shieldCount.text = "0";
			}
		}

	}

	/// <summary>
	/// Gives the shield through the same collision path but uses no prop and leaves isShield as it
	/// is.
	/// </summary>
	public void addShieldByGift()
	{
		PlayerController.Instance.Collision(ItemType.BonusShield, Vector3.zero);
	}


	/// <summary>
	/// Unsubscribes from the three static GameMain events and clears Instance, so the static events
	/// keep no reference to the destroyed controller.
	/// </summary>
	private void OnDestroy()
	{
		GameMain.DisappearIcon -= GameMain_DisappearIcon;
		GameController.Instance = null;
		GameMain.WhichPackageBuy -= this.GameMain_WhichPackageBuy;
		GameMain.OverTutorial -= this.GameMain_OverTutorial;
	}
	/// <summary>
	/// Only ever hides the double-coins button: after the tutorial it does so when the flag passed
	/// in is true, and before it in every case.
	/// </summary>
	private void GameMain_DisappearIcon(bool obj)
	{
		if (isFinshTuto)
		{
			if (obj == true)
			{
				this.btndoublecoinsPackage.gameObject.SetActive(false);
			}
		}
		else
		{
			this.btndoublecoinsPackage.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Wires the three package buttons, initializes and labels the HUD, resets the session flags
	/// and makes sure the stored stat keys exist.
	/// </summary>
	private void Start()
	{
		GameMain.DisappearIcon += GameMain_DisappearIcon;
		btnsuperpandaPackage.onClick.AddListener(() =>
		{

			SDKManager.OpenPackage(PackageType.SuperPanda);
			GameMain.DisPatchWhichPackageBuy(PackageType.SuperPanda);
			CharacterSkinController.Instance.GameMain_WhichPackageBuy(PackageType.SuperPanda);
		});
		// Freezes time if a game is running so the purchase prompt stops play. On a successful RMB
		// purchase it turns on isDoubleCoins and dispatches DisappearIcon so the button hides; a
		// failed payment sets timeScale back to 1 if needed.
		btndoublecoinsPackage.onClick.AddListener(() =>
		{
			if (GameController.Instance.IsStarted)
			{
				Time.timeScale = 0;
			}
			else
			{
				Time.timeScale = 1;
			}
			// The same constant goes into the prompt text and into CheckBuyItem, so the price
			// shown and the price charged match.
			const int price = 10;
			string content = string.Format("是否花费{0}元购买双倍金币增益？购买后永久享受特权，在游戏结算时得到双倍金币收益~~", price);
			ProupPromptManager.Instance.Show(content,
				() =>
				{
					GameMain.CheckBuyItem(price, Currency.RMB, () =>
					{
						Singleton<GameMain>.Instance.config.isDoubleCoins = true;
						GameMain.DisPatchDisappearIcon(Singleton<GameMain>.Instance.config.isDoubleCoins);
					}, () =>
					{
						if (Time.timeScale != 1)
						{
							Time.timeScale = 1;
						}

						DebugHelper.LogError("支付失败！！");
					});
				});
		});
		btnconfirmPackage.onClick.AddListener(() =>
		{
			SDKManager.OpenPackage(PackageType.Confirm);
		});
		Initialize();
		UpdateTexts();

		_isFirstLaunch = true;
		_isPaused = false;
		_isStarted = false;
		_isEnded = false;
		_numSessionGame = 0;
		isModeEnded = true;

		_player = playerObject.GetComponent<PlayerController>();

		hud.SetActive(false);

		// "score" is reset on every Start, while the other keys are written only when absent, so
		// lifetime totals carry over between runs.
		HelperPlayerPrefs.SetInt("score", 0);

		if (!PlayerPrefs.HasKey("bestScore"))
			HelperPlayerPrefs.SetInt("bestScore", 0);

		if (!PlayerPrefs.HasKey("totalPandaKilled"))
			HelperPlayerPrefs.SetInt("totalPandaKilled", 0);

		if (!PlayerPrefs.HasKey("totalCoins"))
			HelperPlayerPrefs.SetInt("totalCoins", 0);

		if (!PlayerPrefs.HasKey("totalGames"))
			HelperPlayerPrefs.SetInt("totalGames", 0);

		if (!PlayerPrefs.HasKey("numDisplayTuto"))
			HelperPlayerPrefs.SetInt("numDisplayTuto", 0);
	}

	/// <summary>
	/// Publishes whether a game is in progress to the SDK manager every frame; everything else runs
	/// only while the game is started, not ended and not paused.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		if (_isStarted && !_isEnded)
		{
			Singleton<SDKManager>.Instance.isOnGame = true;
		}
		else
		{
			Singleton<SDKManager>.Instance.isOnGame = false;
		}

		if (_isStarted && !_isEnded && !_isPaused)
		{
			// Debug builds only: pressing Space wipes all PlayerPrefs.
			if (DebugHelper.isDebug && Input.GetKeyDown(KeyCode.Space))
			{
				PlayerPrefs.DeleteAll();
			}

			// Mission "Play 1000 seconds": record a second
			var playSecondsMission = missionsController.GetMissionByTypeID(29);
			if (playSecondsMission != null)
			{
				// Both mission counters share _nextMissionSecond, so only one of them gets the tick
				// in a second when both are active.
				if (Time.time >= _nextMissionSecond)
				{
					// Rounds down to the current whole second and adds one, e.g. Time.time 12.3
					// gives the next tick at 13.0, so many frames within a second record at most
					// one tick.
					_nextMissionSecond = Mathf.FloorToInt(Time.time) + 1;
					UpdateMissionBySecond(29);
				}
			}

			// Mission 34: record a second
			var playSecondsInGameMission = missionsController.GetMissionByTypeID(34);
			if (playSecondsInGameMission != null)
			{
				if (Time.time >= _nextMissionSecond)
				{
					_nextMissionSecond = Mathf.FloorToInt(Time.time) + 1;
					UpdateMissionBySecond(34);
				}
			}

			// Removes finished items in place, advancing the index only when an item stays so the
			// element moved into slot i is not skipped; a fever or fury bonus that finishes
			// uncollected draws a fresh mode delay through InitNextMode.
			if (_items != null)
			{
				ItemController itemController;
				for (var i = 0; i < _items.Count;)
				{
					itemController = _items[i] as ItemController;
					if (itemController.IsFinished)
					{
						_items.RemoveAt(i);
						if (itemController.ItemType == ItemType.BonusFever || itemController.ItemType == ItemType.BonusFurry)
						{
							if (!itemController.IsCollected)
								InitNextMode();
						}
					}
					else
					{
						i++;
					}
				}
			}

			// Runs only outside the tutorial. Outside modes, weather plays from randWStart to
			// randWEnd seconds of game time, e.g. on from 14 s to 31 s; the draw ranges 10–20 and
			// 25–50 in StartGame always put the end after the start.
			if (_tutorialStep == 0)
			{

				if (!_isFeverMode && !_isFurryMode)
				{
					if (_gameDuration >= randWStart)
						playWeather = true;
					if (_gameDuration >= randWEnd)
						playWeather = false;
				}

				if (_changeCoinValueDuration > 0)
					_changeCoinValueDuration -= Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Adds one second to the mission while it is incomplete.
	/// </summary>
	public void UpdateMissionBySecond(int id)
	{
		if (!missionsController.IsMissionCompletedById(id))
			AddValueForMission(id, 1);
		else
		{
			// Once the mission is complete _nextMissionSecond goes back to 1, so the check runs
			// again on every frame but adds nothing.
			_nextMissionSecond = 1.0f;
		}
	}

	/// <summary>
	/// During the tutorial any left press resumes time and hides the hint. At step 9 it locks the
	/// left button and moves to step 10 after 0.5 s, at once in the old scheme or on the fifth
	/// press in the new scheme, which also sets the two frozen items moving again. The player moves
	/// left in every case, with the tutorial flag passed on.
	/// </summary>
	public void LeftClick()
	{
		if (!_isEnded && !_isPaused)
		{
			if (_tutorialStep > 0)
			{
				Time.timeScale = 1;
				tutorial.Hide();

				// Relies on _items positions matching the order in which tutorial steps added
				// items, once Update has swept out finished ones.
				if (_items.Count > 1)
					(_items[1] as ItemController).IsTutorial = false;

				if (_tutorialStep == 9)
				{
					if (_isNewControls)
					{
						if (++_tutoCountControl >= 5)
						{
							btnLeft.IsLocked = true;
							(_items[0] as ItemController).IsMoving = true;
							(_items[1] as ItemController).IsMoving = true;
							Invoke("TutorialStep10", 0.5f);
						}
					}
					else
					{
						btnLeft.IsLocked = true;
						Invoke("TutorialStep10", 0.5f);
					}
				}
			}

			_player.MoveLeft(_tutorialStep > 0);

		}
	}

	/// <summary>
	/// Same pattern as LeftClick for the right button; at step 12 it locks the button and moves to
	/// step 13 after 0.4 s.
	/// </summary>
	public void RightClick()
	{
		if (!_isEnded && !_isPaused)
		{
			if (_tutorialStep > 0)
			{
				Time.timeScale = 1;
				tutorial.Hide();

				if (_items.Count > 0)
					(_items[0] as ItemController).IsTutorial = false;

				if (_tutorialStep == 12)
				{
					if (_isNewControls)
					{
						if (++_tutoCountControl >= 0)
						{
							btnRight.IsLocked = true;
							Invoke("TutorialStep13", 0.4f);
						}
					}
					else
					{
						btnRight.IsLocked = true;
						Invoke("TutorialStep13", 0.4f);
					}
				}
			}

			_player.MoveRight(_tutorialStep > 0);

		}
	}

	/// <summary>
	/// During the tutorial the up button is locked again at steps 2, 4, 6, 7, 10 and 11. Steps 6,
	/// 10 and 11 schedule the next step here, while steps 2, 4 and 7 already queued their next step
	/// in their own methods, so the press only has to set timeScale back to 1 for those Invokes to
	/// count down. _isJumping is set to 1 before the jump starts.
	/// </summary>
	public void JumpClick()
	{
		if (!_isEnded && !_isPaused)
		{
			if (_tutorialStep > 0)
			{
				Time.timeScale = 1;
				tutorial.Hide();

				if (_items.Count > 0)
					(_items[0] as ItemController).IsTutorial = false;

				if (_tutorialStep == 2)
				{
					btnUp.IsLocked = true;
				}
				else if (_tutorialStep == 4)
				{
					btnUp.IsLocked = true;
				}
				else if (_tutorialStep == 6)
				{
					btnUp.IsLocked = true;
					Invoke("TutorialStep7", 0.45f);
				}
				else if (_tutorialStep == 7)
				{
					btnUp.IsLocked = true;
				}
				else if (_tutorialStep == 10)
				{
					btnUp.IsLocked = true;
					Invoke("TutorialStep11", 0.45f);
					(_items[1] as ItemController).IsTutorial = false;
				}
				else if (_tutorialStep == 11)
				{
					btnUp.IsLocked = true;
					Invoke("TutorialStep12", 0.2f);
					(_items[1] as ItemController).IsTutorial = false;
				}
			}
			_isJumping = 1;
			_player.Jump();
		}
	}

	/// <summary>
	/// Marks the jump button as released, which IsJumping then reports.
	/// </summary>
	public void StopJump()
	{
		if (!_isEnded && !_isPaused)
		{
			_isJumping = 2;
		}
	}

	/// <summary>
	/// At tutorial step 13 a stomp locks the down button and moves to step 14 after 0.5 s.
	/// </summary>
	public void StompClick()
	{
		if (!_isEnded && !_isPaused)
		{
			if (_tutorialStep > 0)
			{
				Time.timeScale = 1;
				tutorial.Hide();

				if (_items.Count > 0)
					(_items[0] as ItemController).IsTutorial = false;

				if (_tutorialStep == 13)
				{
					btnDown.IsLocked = true;
					Invoke("TutorialStep14", 0.5f);
				}
			}
			_player.Stomp();
		}
	}

	private void UpdateTexts()
	{
		hudRoundLabel.text = Localization.GetText("game.round").ToUpper();
	}

	/// <summary>
	/// The chained assignment sets IsInGame on all four controls, but only when the up control is
	/// not already in game.
	/// </summary>
	private void HideControls()
	{
		if (!btnUp.IsInGame)
			btnUp.IsInGame = btnRight.IsInGame = btnLeft.IsInGame = btnDown.IsInGame = true;
	}

	/// <summary>
	/// Turns off gameplay visuals, shows the title and marks the game ended before ClearEndGame
	/// stops all timers and destroys the items.
	/// </summary>
	public override void Hide()
	{
		base.Hide();

		hud.SetActive(false);
		playerObject.SetActive(false);

		foreach (var support in supports)
			support.SetActive(false);

		title.SetActive(true);

		_isStarted = false;
		_isEnded = true;
		_isPaused = false;
		isEnvironnementController = false;

		ClearEndGame();
	}

	/// <summary>
	/// Dispatches the tutorial state again so the prop and package buttons match it, refreshes the
	/// shield label, then starts a game.
	/// </summary>
	public override void Show()
	{
		base.Show();

		hud.SetActive(true);
		playerObject.SetActive(true);

		foreach (var support in supports)
			support.SetActive(true);

		GameMain.DisPatchOverTutorial(isFinshTuto);

		title.SetActive(false);
		RefreshShieldCount();
		StartGame();
	}

	/// <summary>
	/// Pauses only while running at timeScale exactly 1, so the tutorial's own freezes at timeScale
	/// 0 cannot be paused over. It also caches the active weather clones by name so StartLoader can
	/// destroy them.
	/// </summary>
	public override void SetPause()
	{
		if (_isStarted && !_isEnded && Time.timeScale == 1)
		{
			base.SetPause();

			Time.timeScale = 0;
			btnUp.IsInGame = btnRight.IsInGame = btnLeft.IsInGame = btnDown.IsInGame = false;
			isGamePaused = true;

			if (randLevel == 2)
				_firefly = GameObject.Find("firefly_env(Clone)");

			if (playWeather)
			{
				if (randLevel == 1 || randLevel == 2)
					_rain = GameObject.Find("rain_env(Clone)");

				if (randLevel == 3)
					_snow = GameObject.Find("snow_env(Clone)");

				if (randLevel == 4)
					_candy = GameObject.Find("candy_env(Clone)");
			}

		}
	}

	/// <summary>
	/// Acts only when paused; controls and HUD come back only if the game is still running, so
	/// quitting pause after the end leaves them off.
	/// </summary>
	public override void QuitPause()
	{
		if (_isPaused)
		{
			base.QuitPause();

			isGamePaused = false;
			Time.timeScale = 1;

			if (_isStarted && !_isEnded)
			{
				btnUp.IsInGame = btnRight.IsInGame = btnLeft.IsInGame = btnDown.IsInGame = true;
				hud.SetActive(true);
			}

			UpdateTexts();
		}
	}

	private void LaunchPopup()
	{
		popupMissions.SetActive(true);
	}

	/// <summary>
	/// Closes the missions popup, unpauses and starts the rounds without the tutorial, from round 1
	/// unless a skip was bought.
	/// </summary>
	public void PlayMissionsClicked()
	{
		popupMissions.GetComponent<PopupMissions>().ClosePopup(true);

		uiGame.SetActive(true);
		_isPaused = false;

		StartRounds(false);
	}

	/// <summary>
	/// Resets the session in this order: base start, flags, player and supports on every launch
	/// after the first, spawn tuning from config, and a new _items list, with EndLoader 1.25 s
	/// later. Once the tutorial is done it draws the weather window and level; otherwise it forces
	/// level 1 and starts the tutorial chain and rounds at once, with no DynamicItem scheduled
	/// until the tutorial ends.
	/// </summary>
	protected override void StartGame()
	{
		base.StartGame();

		_isNewControls = Singleton<GameMain>.Instance.config.playerPrefsKeyControls == 0;

		resManager.SetActive(true);
		uiGame.SetActive(false);

		btnUp.IsInGame = btnRight.IsInGame = btnLeft.IsInGame = btnDown.IsInGame = false;

		playWeather = false;
		isGamePaused = false;
		_delayedBonus = false;
		isEnvironnementController = true;
		isModeEnded = true;

		if (_isFirstLaunch)
		{
			_isFirstLaunch = false;
		}
		else
		{
			_player.Reset(false);
			ResetSupports();
		}

		_isStarted = true;
		_isEnded = false;
		// Keeps input and Update logic blocked until EndLoader; after the tutorial it stays true
		// until the player picks an option in the missions popup.
		_isPaused = true;

		_isFeverMode = false;
		_isFurryMode = false;
		_delayItemMode = float.Parse(config["ITEM_MODE_FIRST_LAUNCH"]);

		// Must exist before any spawner or tutorial step adds to it, since ClearEndGame leaves it
		// null.
		_items = new ArrayList();

		_delayItem = float.Parse(config["DELAY_ITEM_INITIAL"]);
		_speedItem = int.Parse(config["SPEED_ITEM_INITIAL"]);
		_percentDownItem = 0;
		_percentIndestructibleItem = 0;
		_numItemCreated = 0;
		_delayCoin = float.Parse(config["DELAY_COIN_INITIAL"]);
		_speedCoin = int.Parse(config["SPEED_COIN_INITIAL"]);
		_speedBonus = int.Parse(config["SPEED_BONUS_INITIAL"]);
		_createBonus = false;
		_lastGameDuration = 0;

		Invoke("EndLoader", 1.25f);

		AddValueForMission(35, 1);
		if (Singleton<GameMain>.Instance.config.playerPrefsKeyTutoStepByStep == 1)
		{
			isFinshTuto = true;
			GameMain.DisPatchOverTutorial(isFinshTuto);
			_tutorialStep = 0;
			randWStart = UnityEngine.Random.Range(10f, 20f);
			randWEnd = UnityEngine.Random.Range(25f, 50f);
			randWeather = UnityEngine.Random.Range(0, 100);
			// Picks one of the four values in _levelList with equal odds, because integer
			// Random.Range excludes its upper bound.
			randLevel = _levelList[UnityEngine.Random.Range(0, _levelList.Length)];
		}
		else
		{
			randLevel = 1;
			randWeather = 50;
			LaunchTutorialStepByStep();
			StartRounds(true);
		}
	}

	private void Go()
	{
	}

	/// <summary>
	/// Shows the loader, clears the revive and skip flags and destroys any weather objects SetPause
	/// cached; Unity's overloaded object test treats destroyed objects as false.
	/// </summary>
	public void StartLoader()
	{
		isRevive = false;
		_isRoundSkip = false;
		uiGame.SetActive(false);
		canvasLoader.SetActive(true);
		birdLoader.SetActive(false);

		if (_firefly)
		{
			Destroy(_firefly);
			_firefly = null;
		}
		if (_rain)
		{
			Destroy(_rain);
			_rain = null;
		}
		if (_snow)
		{
			Destroy(_snow);
			_snow = null;
		}
		if (_candy)
		{
			Destroy(_candy);
			_candy = null;
		}
	}

	/// <summary>
	/// Hides the loader. After the tutorial it keeps the game paused and opens the missions popup
	/// 0.4 s later; on the tutorial run play goes on at once.
	/// </summary>
	private void EndLoader()
	{
		uiGame.SetActive(true);
		canvasLoader.SetActive(false);
		birdLoader.SetActive(false);
		if (Singleton<GameMain>.Instance.config.playerPrefsKeyTutoStepByStep == 1)
		{
			uiGame.SetActive(false);
			_isPaused = true;
			Invoke("LaunchPopup", 0.4f);
		}
		else
		{
			_isPaused = false;
		}
	}

	/// <summary>
	/// Copies upgrade values with ids 1 to 6 into the mode, diamond, support-hide, magnet and
	/// coin-value settings; an upgrade that is not found keeps the previous value.
	/// </summary>
	protected override void GetUpgradesValues()
	{
		base.GetUpgradesValues();

		var feverUpgrade = UpgradeItemController.GetValueById(1);
		if (feverUpgrade != null)
		{
			_feverModeDuration = feverUpgrade.Value;
		}

		var furyUpgrade = UpgradeItemController.GetValueById(2);
		if (furyUpgrade != null)
		{
			_furryModeDuration = furyUpgrade.Value;
		}

		var diamondUpgrade = UpgradeItemController.GetValueById(3); ;
		if (diamondUpgrade != null)
		{
			_diamondPointValue = diamondUpgrade.Value;
		}

		var hideSupportUpgrade = UpgradeItemController.GetValueById(4); ;
		if (hideSupportUpgrade != null)
		{
			_hideSupportDuration = hideSupportUpgrade.Value;
		}

		var magnetUpgrade = UpgradeItemController.GetValueById(5);
		if (magnetUpgrade != null)
		{
			_magnetDuration = magnetUpgrade.Value;
		}

		var coinValueUpgrade = UpgradeItemController.GetValueById(6);
		if (coinValueUpgrade != null)
		{
			_changeCoinValueDuration = coinValueUpgrade.Value;
			// small fix for shake change 
			if (_changeCoinValueDuration < 0)
				_changeCoinValueDuration = 999999f;
		}
	}

	/// <summary>
	/// The _isEnded guard makes repeated losses count once. It clears items and timers, counts the
	/// session and the stored total of games, hides the HUD, then stores score and coins for
	/// EndGame.
	/// </summary>
	public void LoseGame(int score, int coins)
	{
		if (!_isEnded)
		{
			ClearEndGame();

			_numSessionGame++;

			var totalGames = HelperPlayerPrefs.GetInt("totalGames");
			HelperPlayerPrefs.SetInt("totalGames", ++totalGames);

			hud.transform.parent.gameObject.SetActive(false);

			_score = score;
			_coins = coins;

			EndGame(false);
		}
	}

	/// <summary>
	/// Disables the controls and stores the round reached under a key ending in the current game
	/// mode id before the base end-game logic runs.
	/// </summary>
	public override void EndGame(bool win)
	{
		btnUp.IsInGame = btnRight.IsInGame = btnLeft.IsInGame = btnDown.IsInGame = false;
		HelperPlayerPrefs.SetInt("ppKeyLastRound" + Singleton<GameMain>.Instance.config.playerPrefsKeyCurrentGameModeID, _currentRound);

		base.EndGame(win);
	}

	/// <summary>
	/// After the base step it restores HUD and controls, cancels the spawn, mode and support timers
	/// and shows every support. A revive restarts with a reset player and a new item list
	/// (ClearEndGame in LoseGame left it null), a support warning after 3 s if the round allows it,
	/// DynamicItem after 1 s and SpawnMode after a random delay. A declined revive clears
	/// everything and ends the game.
	/// </summary>
	protected override void EndRevive(bool revive)
	{
		base.EndRevive(revive);

		hud.transform.parent.gameObject.SetActive(true);

		btnUp.IsInGame = btnRight.IsInGame = btnLeft.IsInGame = btnDown.IsInGame = true;

		// stop everything
		CancelInvoke("DynamicItem");
		CancelInvoke("SpawnMode");
		CancelInvoke("WarningSupport");
		CancelInvoke("HideSupport");
		CancelInvoke("DisplaySupport");

		ResetSupports();

		if (revive)
		{
			isRevive = true;

			missionsController.AddValueForMission(37, 1); // revive once
			_player.Reset(true);
			_items = new ArrayList();

			if (_roundData.Value.canRemoveSupport)
				Invoke("WarningSupport", 3f);

			Invoke("DynamicItem", 1f);

			_randModeDelay = _spawnerModeSeconds[UnityEngine.Random.Range(0, _spawnerModeSeconds.Length)];
			Invoke("SpawnMode", _randModeDelay);
			InitNextMode();
		}
		else
		{
			isRevive = false;
			isEnvironnementController = false;
			ClearEndGame();
			EndGame(false);
		}
	}

	/// <summary>
	/// Runs the base game-over coroutine on its own, counts mission 8 and sends analytics tagged
	/// with the mode name and the round reached, using the seconds spent in that round.
	/// </summary>
	protected override IEnumerator GameOver(int score, int coins, float delayTime)
	{
		StartCoroutine(base.GameOver(score, coins, delayTime));

		missionsController.AddValueForMission(8, 1);

		// version amélioré pour récupérer le nom du mode de jeu à partir de l'id commençant à 1
		string gameModeName = Constants.gameModes[Singleton<GameMain>.Instance.config.playerPrefsKeyCurrentGameModeID - 1].modeName;

		// GAME ANALYTICS
		HelperGameAnalytics.NewDesignEvent("game:endGame:" + gameModeName + ":gameRound:round" + _currentRound, _currentRound);
		HelperGameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "round", "round" + _currentRound, string.Empty, (int)(_gameDuration - _lastGameDuration));

		yield return null;
	}

	/// <summary>
	/// Reports the current round as failed, then starts a new game.
	/// </summary>
	public override void Replay()
	{
		base.Replay();

		HelperGameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "round", "round" + _currentRound, string.Empty, (int)(_gameDuration - _lastGameDuration));

		StartGame();
	}

	/// <summary>
	/// QuitPause runs before the Invoke because Invoke counts scaled time: if the game was paused
	/// at timeScale 0, Replay would not fire until time resumed.
	/// </summary>
	public override void Restart()
	{
		base.Restart();

		isEnvironnementController = false;
		ClearEndGame();
		QuitPause();
		Invoke("Replay", 0.1f);
	}

	/// <summary>
	/// Cancels the spawn, support, mode and control timers, destroys every item's GameObject and
	/// sets _items to null, then tears down any running fever or fury through their cancel methods.
	/// </summary>
	private void ClearEndGame()
	{
		CancelInvoke("CreateItem");
		CancelInvoke("CreateCoin");
		CancelInvoke("WarningSupport");
		CancelInvoke("HideSupport");
		CancelInvoke("DisplaySupport");
		CancelInvoke("StopFurryMode");
		CancelInvoke("StopFeverMode");
		CancelInvoke("DisableFeverBackground");
		CancelInvoke("DynamicItem");
		CancelInvoke("HideControls");

		// destroy all items
		if (_items != null)
		{
			foreach (ItemController item in _items)
			{
				if (item != null) Destroy(item.gameObject);
			}
			_items.Clear();
			_items = null;
		}

		CancelFeverMode();
		CancelFurryMode();
	}

	/// <summary>
	/// Spawns one horizontal panda while fever is off and reschedules itself. Fury always gives
	/// PandaFurry every 0.9 s at speed 2000. Otherwise a roll at or below
	/// _percentIndestructibleItem gives PandaBad, e.g. 0.07 against 0.1, and any other roll gives
	/// PandaDown with chance _percentDownItem, or else Panda.
	/// </summary>
	private void CreateItem()
	{
		if (_isStarted && !_isEnded && !_isFeverMode)
		{
			ItemType type;
			GameObject item;
			var lane = UnityEngine.Random.Range(0, 2);
			var sens = UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
			// The nested conditional gives 3 in fury, 2 for the indestructible roll and 1
			// otherwise; the default case is never reached.
			var createMode = _isFurryMode ? 3 : UnityEngine.Random.Range(0f, 1f) <= _percentIndestructibleItem ? 2 : 1;

			switch (createMode)
			{
				case 1:
					if (UnityEngine.Random.Range(0f, 1f) <= _percentDownItem)
					{
						type = ItemType.PandaDown;
						item = Instantiate(prefabItemPandaDown);
					}
					else
					{
						type = ItemType.Panda;
						item = Instantiate(prefabItemPanda);
					}
					break;

				case 2:
					type = ItemType.PandaBad;
					item = Instantiate(prefabItemPandaBad);
					break;
				case 3:
					type = ItemType.PandaFurry;
					item = Instantiate(prefabItemPandaFurry);
					break;

				default:
					type = ItemType.Panda;
					item = Instantiate(prefabItemPanda);
					break;
			}

			item.transform.SetParent(itemsContainer.transform);
			// Flips the sign of the x scale so the sprite faces the way it travels, where sens -1
			// moves one way and +1 the other.
			item.transform.localScale = new Vector3((sens > 0 ? 1 : -1) * item.transform.localScale.x, item.transform.localScale.y, 1);

			var itemController = item.GetComponent<ItemController>();
			itemController.Initialization(type, ItemDirection.Horizontal, lane, sens, _isFurryMode ? 2000 : _speedItem);
			_items.Add(itemController);
			if (_isFurryMode)
			{
				Invoke("CreateItem", 0.9f);
			}
			else
			{
				// Next spawn after _delayItem plus a random shift within ±DELAY_ITEM_DELTA, e.g.
				// 1.2 ± 0.3 gives 0.9 to 1.5 s.
				var randDelay = UnityEngine.Random.Range(-float.Parse(config["DELAY_ITEM_DELTA"]), float.Parse(config["DELAY_ITEM_DELTA"]));
				Invoke("CreateItem", _delayItem + randDelay);


				// With NUM_ITEM_TO_CREATE_BONUS at 5, the 5th, 10th, 15th and later items set the
				// bonus flag.
				if (++_numItemCreated % int.Parse(config["NUM_ITEM_TO_CREATE_BONUS"]) == 0)
					_createBonus = true;
			}
		}
	}

	/// <summary>
	/// Breaks each item without reward and empties the list, but keeps the list object, unlike
	/// ClearEndGame.
	/// </summary>
	private void DestroyItemsOnScreen()
	{
		if (_items != null)
		{
			foreach (ItemController item in _items)
			{
				if (item != null) item.Break(false);
			}
			_items.Clear();
		}
	}

	/// <summary>
	/// Spawns one falling coin in lanes 0 to 4 outside fury. A roll below PROBA_COINS_2 gives
	/// Coin2, otherwise Coin or CoinX2 depending on the coin-value countdown. In fever it loops
	/// every 0.25 s; otherwise it cancels any pending call, so outside fever each call makes one
	/// coin.
	/// </summary>
	private void CreateCoin()
	{
		if (_isStarted && !_isEnded && !_isFurryMode)
		{
			ItemType type;
			GameObject item;
			var lane = UnityEngine.Random.Range(0, 5);

			var createBonus = UnityEngine.Random.Range(0f, 1f) <= float.Parse(config["PERCENT_TO_CREATE_BONUS"]);

			if (UnityEngine.Random.Range(0f, 1f) < float.Parse(config["PROBA_COINS_2"]))
			{
				type = ItemType.Coin2;
				item = Instantiate(prefabItemCoin2);
			}
			else
			{
				if (_changeCoinValueDuration > 0)
				{
					type = ItemType.Coin;
					item = Instantiate(prefabItemCoin);
				}
				else
				{
					type = ItemType.CoinX2;
					item = Instantiate(prefabItemCoinX2);

				}
			}

			item.transform.SetParent(itemsContainer.transform);

			if (_player.isUsingMagnet || isMagnetOnScreen)
				coins.Add(item);

			// While a mode is running or fading out the coin falls at the initial speed; otherwise
			// it uses the ramped _speedCoin.
			var speed = !isModeEnded ? int.Parse(config["SPEED_COIN_INITIAL"]) : _speedCoin;
			var itemController = item.GetComponent<ItemController>();
			itemController.Initialization(type, ItemDirection.Vertical, lane, 1, speed);
			_items.Add(itemController);

			if (_isFeverMode)
			{
				Invoke("CreateCoin", 0.25f);
			}
			else
			{
				CancelInvoke("CreateCoin");
			}
		}
	}

	private void InitNextMode()
	{
		// Integer Random.Range excludes its maximum, hence the +1: MIN 3 and MAX 5 give 3, 4 or 5.
		_delayItemMode = UnityEngine.Random.Range(int.Parse(config["ITEM_MODE_STEP_LAUNCH_MIN"]), int.Parse(config["ITEM_MODE_STEP_LAUNCH_MAX"]) + 1);
	}

	/// <summary>
	/// Starts the support cycle only when the hide upgrade gives a positive duration: warn, hide 2
	/// s later, show again after _hideSupportDuration seconds, then DisplaySupport warns again 3 s
	/// later while the round allows it.
	/// </summary>
	private void WarningSupport()
	{
		if (_hideSupportDuration > 0)
		{
			_removedSupportId = UnityEngine.Random.Range(0, 5);

			var support = supports[_removedSupportId].GetComponent<SupportController>();
			support.Warning();
			Invoke("HideSupport", 2f);

			Singleton<SoundManager>.Instance.PlaySound2(soundSupportDisappear);
		}
	}

	private void HideSupport()
	{
		if (_hideSupportDuration > 0)
		{
			var support = supports[_removedSupportId].GetComponent<SupportController>();
			support.Hide();

			Invoke("DisplaySupport", _hideSupportDuration);
		}
	}

	/// <summary>
	/// Has no duration check of its own, and reads _roundData.Value, so a round must be loaded.
	/// </summary>
	private void DisplaySupport()
	{
		Singleton<SoundManager>.Instance.PlaySound2(soundSupportAppear);
		var support = supports[_removedSupportId].GetComponent<SupportController>();
		support.Display(true);

		if (_roundData.Value.canRemoveSupport)
			Invoke("WarningSupport", 3f);
	}

	/// <summary>
	/// Shows every support again through Display(false) on its SupportController.
	/// </summary>
	private void ResetSupports()
	{
		foreach (var support in supports)
			support.GetComponent<SupportController>().Display(false);
	}

	/// <summary>
	/// Raises difficulty one step per call, outside fever and fury, with every value clamped to its
	/// config limit. For example, with SPEED_ITEM_STEP at 20, a score above 50 adds 30. The down
	/// and indestructible percentages start only after FIRST_ITEM_DOWN or FIRST_ITEM_INDESTRUCTIBLE
	/// items have been created: the first time they take the INITIAL value, then rise by STEP up to
	/// MAXIMAL.
	/// </summary>
	public void UpdateCreateItemDatas(int score)
	{
		if (!_isFeverMode && !_isFurryMode)
		{
			int addToSpeedItem = score > 50 ? 10 : 0;
			_speedItem += int.Parse(config["SPEED_ITEM_STEP"]) + addToSpeedItem;
			if (_speedItem > int.Parse(config["SPEED_ITEM_MAXIMAL"]))
			{
				_speedItem = int.Parse(config["SPEED_ITEM_MAXIMAL"]);
			}

			// Scores above 20 take another 0.01 s off the delay on top of DELAY_ITEM_STEP, and the
			// delay is then kept at or above DELAY_ITEM_MINIMAL.
			float addToDelayItem = score > 20 ? -0.01f : 0f;
			_delayItem += float.Parse(config["DELAY_ITEM_STEP"]) + addToDelayItem;
			if (_delayItem < float.Parse(config["DELAY_ITEM_MINIMAL"]))
			{
				_delayItem = float.Parse(config["DELAY_ITEM_MINIMAL"]);
			}

			if (_numItemCreated >= float.Parse(config["FIRST_ITEM_DOWN"]))
			{
				if (_percentDownItem == 0)
				{
					_percentDownItem = float.Parse(config["PERCENT_ITEM_DOWN_INITIAL"]);
				}
				else
				{
					_percentDownItem += float.Parse(config["PERCENT_ITEM_DOWN_STEP"]);
				}
				if (_percentDownItem > float.Parse(config["PERCENT_ITEM_DOWN_MAXIMAL"]))
				{
					_percentDownItem = float.Parse(config["PERCENT_ITEM_DOWN_MAXIMAL"]);
				}
			}

			_speedCoin += int.Parse(config["SPEED_COIN_STEP"]);
			if (_speedCoin > int.Parse(config["SPEED_COIN_MAXIMAL"]))
			{
				_speedCoin = int.Parse(config["SPEED_COIN_MAXIMAL"]);
			}

			_delayCoin += float.Parse(config["DELAY_COIN_STEP"]);
			if (_delayCoin < float.Parse(config["DELAY_COIN_MINIMAL"]))
			{
				_delayCoin = float.Parse(config["DELAY_COIN_MINIMAL"]);
			}

			_speedBonus += int.Parse(config["SPEED_BONUS_STEP"]);
			if (_speedBonus > int.Parse(config["SPEED_BONUS_MAXIMAL"]))
			{
				_speedBonus = int.Parse(config["SPEED_BONUS_MAXIMAL"]);
			}

			if (_numItemCreated >= int.Parse(config["FIRST_ITEM_INDESTRUCTIBLE"]))
			{
				if (_percentIndestructibleItem == 0)
				{
					_percentIndestructibleItem = float.Parse(config["PERCENT_ITEM_INDESTRUCTIBLE_INITIAL"]);
				}
				else
				{
					_percentIndestructibleItem += float.Parse(config["PERCENT_ITEM_INDESTRUCTIBLE_STEP"]);
				}
				if (_percentIndestructibleItem > float.Parse(config["PERCENT_ITEM_INDESTRUCTIBLE_MAXIMAL"]))
				{
					_percentIndestructibleItem = float.Parse(config["PERCENT_ITEM_INDESTRUCTIBLE_MAXIMAL"]);
				}
			}
		}
	}

	/// <summary>
	/// Plays the player's attack, then breaks every item within 700 units across and 250 units up
	/// or down of a point 200 units above the character, but only where the item's side and the
	/// direction sign differ. For example, diffX 300, diffY -100 and direction -1 is a hit. The
	/// loop runs from the end of the list.
	/// </summary>
	private void Attack(int direction)
	{
		_player.Attack(direction);

		if (_items != null)
		{
			float diffY, diffX;
			ItemController itemController;
			var characterAnimController = _player.GetComponentInChildren<CharacterAnimController>();
			for (var i = _items.Count - 1; i >= 0; i--)
			{
				itemController = _items[i] as ItemController;
				if (itemController != null)
				{
					diffX = (itemController.transform.position.x - characterAnimController.transform.position.x);
					diffY = (itemController.transform.position.y - (characterAnimController.transform.position.y + 200));
					if (Mathf.Abs(diffX) < 700 && Mathf.Abs(diffY) < 250)
					{
						if ((diffX > 0 && direction < 0) || (diffX < 0 && direction > 0))
						{
							_player.AttackCollision(itemController.ItemType, itemController.transform.position);
							itemController.Break(true);
						}
					}
				}
			}
		}
	}


	/// <summary>
	/// Reads activeSelf, so a support under an inactive parent still counts as active.
	/// </summary>
	public bool IsSupportIdActive(int id)
	{
		return supports[id].gameObject.activeSelf;
	}


	/// <summary>
	/// Drops a fever bonus in a random lane 0 to 4 at the round's coin speed, but not while fever
	/// is already running.
	/// </summary>
	private void CreateFeverItem()
	{
		if (_isStarted && !_isEnded)
		{
			var lane = UnityEngine.Random.Range(0, 5);

			if (!_isFeverMode)
			{
				var item = Instantiate(prefabItemBonusFever);
				item.transform.SetParent(itemsContainer.transform);
				var itemController = item.GetComponent<ItemController>();
				itemController.Initialization(ItemType.BonusFever, ItemDirection.Vertical, lane, 1, _roundData.Value.speedItemCoin);
				_items.Add(itemController);
			}
		}
	}

	/// <summary>
	/// Refuses while either mode is running. It switches flags, shows the background, ends fever
	/// after the upgrade's duration, stops the support cycle, breaks every item on screen and
	/// replaces normal spawning with the 0.25 s coin rain 0.5 s later. It also swaps the music and
	/// counts missions 19 and 20.
	/// </summary>
	public void LaunchFeverMode()
	{
		if (!_isFeverMode && !_isFurryMode)
		{
			_isFeverMode = true;
			_isFurryMode = false;
			_canInvokeSupport = true;

			_createBonus = false;
			hideWeather = true;
			isModeEnv = true;
			isModeEnded = false;

			modeBackground.SetActive(true);
			// Stretches the background tall and turns it 90 degrees for fever; fury uses a
			// 150-unit height with no rotation.
			modeBackground.transform.localScale = new Vector3(5000, 240, 1);
			modeBackground.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));

			modeRenderer.sprite = rendererModeFever;

			feverTitle.SetActive(true);

			Invoke("StopFeverMode", _feverModeDuration);

			CancelInvoke("WarningSupport");
			CancelInvoke("HideSupport");
			CancelInvoke("DisplaySupport");

			ResetSupports();

			DestroyItemsOnScreen();

			CancelInvoke("CreateItem");
			CancelInvoke("DynamicItem");
			CancelInvoke("CreateCoin");
			Invoke("CreateCoin", 0.5f);

			Singleton<SoundManager>.Instance.PauseMusic();
			Singleton<SoundManager>.Instance.PlayBonus(musicGameFever);

			missionsController.AddValueForMission(19, 1); // mission 19 : "Cross 3 missions BONUS"
			missionsController.AddValueForMission(20, 1); // mission 20 : "Cross 3 fever missions"
		}
	}

	/// <summary>
	/// Ends fever but leaves isModeEnded false until DisableFeverBackground runs 1.8 s later, so
	/// DynamicItem and SpawnMode stay idle while the last coins fall.
	/// </summary>
	private void StopFeverMode()
	{
		if (_isFeverMode)
		{
			_isFeverMode = false;
			InitNextMode();
			Invoke("DisableFeverBackground", 1.8f);
		}
	}

	/// <summary>
	/// Immediate teardown used at game end; !isModeEnded with no fury covers both a running fever
	/// and its 1.8 s tail.
	/// </summary>
	private void CancelFeverMode()
	{
		if (!isModeEnded && !_isFurryMode)
		{
			_isFeverMode = false;
			InitNextMode();
			Singleton<SoundManager>.Instance.StopBonus();
			Singleton<SoundManager>.Instance.UnPauseMusic();
			hideWeather = false;
			isModeEnded = true;

			modeBackground.SetActive(false);
		}
	}

	/// <summary>
	/// Skipped if fever was started again in the meantime. Otherwise it restores music, stops the
	/// coin rain and calls DynamicItem directly, since that loop stopped rescheduling itself while
	/// the mode was on.
	/// </summary>
	private void DisableFeverBackground()
	{
		if (!_isFeverMode)
		{
			Singleton<SoundManager>.Instance.StopBonus();
			Singleton<SoundManager>.Instance.UnPauseMusic();

			modeBackground.SetActive(false);
			hideWeather = false;
			isModeEnded = true;

			_createBonus = true;
			CancelInvoke("CreateCoin");
			DynamicItem();

			if (_canInvokeSupport)
				if (_roundData.Value.canRemoveSupport)
					Invoke("WarningSupport", 3f);
		}
	}


	/// <summary>
	/// Same as CreateFeverItem but drops the fury bonus, and not while fury is running.
	/// </summary>
	private void CreateFurryItem()
	{
		if (_isStarted && !_isEnded)
		{
			var lane = UnityEngine.Random.Range(0, 5);

			if (!_isFurryMode)
			{
				var item = Instantiate(prefabItemBonusFurry);
				item.transform.SetParent(itemsContainer.transform);
				var itemController = item.GetComponent<ItemController>();
				itemController.Initialization(ItemType.BonusFurry, ItemDirection.Vertical, lane, 1, _roundData.Value.speedItemCoin);
				_items.Add(itemController);
			}
		}
	}

	/// <summary>
	/// Mirrors LaunchFeverMode but schedules no stop: fury runs until StopFurryMode is called.
	/// Spawning switches to the CreateItem loop, which makes PandaFurry every 0.9 s.
	/// </summary>
	public void LaunchFurryMode()
	{
		if (!_isFurryMode && !_isFeverMode)
		{
			_isFurryMode = true;
			_isFeverMode = false;
			_canInvokeSupport = true;

			hideWeather = true;
			isModeEnv = true;
			isModeEnded = false;

			modeBackground.SetActive(true);
			modeBackground.transform.localScale = new Vector3(5000, 150, 1);
			modeBackground.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

			modeRenderer.sprite = rendererModeFurry;

			furryTitle.SetActive(true);

			CancelInvoke("WarningSupport");
			CancelInvoke("HideSupport");
			CancelInvoke("DisplaySupport");

			ResetSupports();

			DestroyItemsOnScreen();

			CancelInvoke("CreateCoin");
			CancelInvoke("DynamicItem");
			CancelInvoke("CreateItem");
			Invoke("CreateItem", 1f);

			Singleton<SoundManager>.Instance.PauseMusic();
			Singleton<SoundManager>.Instance.PlayBonus(musicGameFurry, 2f);

			missionsController.AddValueForMission(42, 1); // mission 42 : "Cross 5 fury missions"
			missionsController.AddValueForMission(43, 1); // mission 43 : "Cross 3 missions BONUS"
		}
	}

	/// <summary>
	/// Ends fury at once, with no fade delay, after breaking every item on screen; isComplete also
	/// shows the end title.
	/// </summary>
	public void StopFurryMode(bool isComplete)
	{
		if (_isFurryMode)
		{
			_isFurryMode = false;
			InitNextMode();
			DestroyItemsOnScreen(); // first destroy all objects: coins falling because of MagnetDuration.
			DisableFurryBackground();

			if (isComplete)
				furryTitleEnd.SetActive(true);
		}
	}

	/// <summary>
	/// Immediate teardown at game end, used only while fury is on.
	/// </summary>
	private void CancelFurryMode()
	{
		if (_isFurryMode)
		{
			_isFurryMode = false;
			InitNextMode();
			Singleton<SoundManager>.Instance.StopBonus();
			Singleton<SoundManager>.Instance.UnPauseMusic();
			hideWeather = false;
			isModeEnded = true;

			modeBackground.SetActive(false);
		}
	}

	/// <summary>
	/// Stops the fury CreateItem loop and restarts DynamicItem, then restarts the support cycle
	/// when both flags allow it.
	/// </summary>
	private void DisableFurryBackground()
	{
		if (!_isFurryMode)
		{
			Singleton<SoundManager>.Instance.StopBonus();
			Singleton<SoundManager>.Instance.UnPauseMusic();

			modeBackground.SetActive(false);
			hideWeather = false;
			isModeEnded = true;

			CancelInvoke("CreateItem");
			DynamicItem();

			if (_canInvokeSupport)
				if (_roundData.Value.canRemoveSupport)
					Invoke("WarningSupport", 3f);
		}
	}

	/// <summary>
	/// A mode counts as available when upgrade 1 (fever) or 2 (fury) has a positive value; when
	/// both are, each has a 50 % chance. The bonus item spawns only with no mode active, the game
	/// unpaused and the round allowing that mode. The method reschedules itself after 10, 20 or 40
	/// s, but stops for good when neither upgrade is available.
	/// </summary>
	private void SpawnMode()
	{
		var fever = UpgradeItemController.GetValueById(1);
		var isFever = fever != null && fever.Value > 0;

		var fury = UpgradeItemController.GetValueById(2);
		var isFury = fury != null && fury.Value > 0;

		int chosenMode = -1;
		_randModeDelay = _spawnerModeSeconds[UnityEngine.Random.Range(0, _spawnerModeSeconds.Length)];
		if (isFever && isFury)
			chosenMode = UnityEngine.Random.Range(0, 2);//0-1
		else if (isFever)
			chosenMode = 0;
		else if (isFury)
			chosenMode = 1;

		if (chosenMode != -1)
		{
			if (isModeEnded && !_isPaused)
			{
				if (chosenMode == 0)
				{
					if (_roundData.Value.canGetFever)
					{
						CreateFeverItem();
					}
				}

				else
				{
					if (_roundData.Value.canGetFury)
					{
						CreateFurryItem();
					}
				}
			}

			Invoke("SpawnMode", _randModeDelay);
		}
	}

	// Add missions quest for user
	public void AddValueForMission(int missionTypeId, int missionAddValue)
	{
		missionsController.AddValueForMission(missionTypeId, missionAddValue);
	}

	public void UpdateValueForMission(int missionTypeId, int newMissionValue)
	{
		missionsController.UpdateValueForMission(missionTypeId, newMissionValue);
	}

	/// <summary>
	/// Locks all four controls for the tutorial, hides the pause button and two background layers,
	/// and starts step 1 two seconds later.
	/// </summary>
	private void LaunchTutorialStepByStep()
	{
		btnUp.IsLockedForTuto = btnRight.IsLockedForTuto = btnLeft.IsLockedForTuto = btnDown.IsLockedForTuto = true;
		btnPause.SetActive(false);
		var background = GameObject.Find("game_background").GetComponent<BackgroundController>();
		background.background1_1.SetActive(false);
		background.background1_2.SetActive(false);

		Invoke("TutorialStep1", 2f);
	}

	/// <summary>
	/// Each tutorial step sets _tutorialStep and tells the helper. The steps that freeze time wait
	/// for the matching press, and an Invoke queued during a freeze runs only after that press sets
	/// timeScale back to 1. Step 1 sends a panda along lane 0 with sens -1.
	/// </summary>
	private void TutorialStep1()
	{
		_tutorialStep = 1;

		var sens = -1;
		var item = Instantiate(prefabItemPanda);
		item.transform.SetParent(itemsContainer.transform);
		item.transform.localScale = new Vector3(sens * item.transform.localScale.x, item.transform.localScale.y, 1);

		tutorial.Step = _tutorialStep;

		var itemController = item.GetComponent<ItemController>();
		itemController.Initialization(ItemType.Panda, ItemDirection.Horizontal, 0, sens, _speedItem);
		_items.Add(itemController);

		Invoke("TutorialStep2", 1.9f);
	}

	/// <summary>
	/// Freezes time and unlocks only the up button; step 3 is queued now but counts down only after
	/// the jump press resumes time.
	/// </summary>
	private void TutorialStep2()
	{
		_tutorialStep = 2;
		btnUp.IsLockedForTuto = false;
		Time.timeScale = 0;
		tutorial.Step = _tutorialStep;

		(_items[0] as ItemController).IsTutorial = true;

		Invoke("TutorialStep3", 1.2f);
	}

	/// <summary>
	/// Drops a coin in column 2 at the current coin speed.
	/// </summary>
	private void TutorialStep3()
	{
		_tutorialStep = 3;

		var item = Instantiate(prefabItemCoin);
		item.transform.SetParent(itemsContainer.transform);

		var itemController = item.GetComponent<ItemController>();
		itemController.Initialization(ItemType.Coin, ItemDirection.Vertical, 2, 1, _speedCoin);
		_items.Add(itemController);

		Invoke("TutorialStep4", 1.4f);
	}

	private void TutorialStep4()
	{
		_tutorialStep = 4;
		btnUp.IsLockedForTuto = false;
		Time.timeScale = 0;
		tutorial.Step = _tutorialStep;

		(_items[0] as ItemController).IsTutorial = true;

		Invoke("TutorialStep5", 1.2f);
	}

	/// <summary>
	/// Sends a panda along lane 1 with sens +1.
	/// </summary>
	private void TutorialStep5()
	{
		_tutorialStep = 5;

		var sens = 1;
		var item = Instantiate(prefabItemPanda);
		item.transform.SetParent(itemsContainer.transform);
		item.transform.localScale = new Vector3(sens * item.transform.localScale.x, item.transform.localScale.y, 1);

		var itemController = item.GetComponent<ItemController>();
		itemController.Initialization(ItemType.Panda, ItemDirection.Horizontal, 1, sens, _speedItem);
		_items.Add(itemController);

		Invoke("TutorialStep6", 1.3f);
	}

	/// <summary>
	/// Queues nothing; JumpClick at step 6 schedules step 7.
	/// </summary>
	private void TutorialStep6()
	{
		_tutorialStep = 6;
		btnUp.IsLockedForTuto = false;
		Time.timeScale = 0;
		tutorial.Step = _tutorialStep;

		(_items[0] as ItemController).IsTutorial = true;
	}

	/// <summary>
	/// Freezes again for a second jump and queues step 8 to follow 1.5 s after time resumes.
	/// </summary>
	private void TutorialStep7()
	{
		_tutorialStep = 7;
		btnUp.IsLockedForTuto = false;
		Time.timeScale = 0;
		tutorial.Step = _tutorialStep;

		(_items[0] as ItemController).IsTutorial = true;

		Invoke("TutorialStep8", 1.5f);
	}

	/// <summary>
	/// Adds a panda on lane 0 and, 0.8 s later, both a coin in column 1 and step 9.
	/// </summary>
	private void TutorialStep8()
	{
		_tutorialStep = 8;

		var sens = -1;
		var item = Instantiate(prefabItemPanda);
		item.transform.SetParent(itemsContainer.transform);
		item.transform.localScale = new Vector3(sens * item.transform.localScale.x, item.transform.localScale.y, 1);

		var itemController = item.GetComponent<ItemController>();
		itemController.Initialization(ItemType.Panda, ItemDirection.Horizontal, 0, sens, _speedItem);
		_items.Add(itemController);

		Invoke("TutorialStep8Bis", 0.8f);

		Invoke("TutorialStep9", 0.8f);
	}

	private void TutorialStep8Bis()
	{
		var item = Instantiate(prefabItemCoin);
		item.transform.SetParent(itemsContainer.transform);

		var itemController = item.GetComponent<ItemController>();
		itemController.Initialization(ItemType.Coin, ItemDirection.Vertical, 1, 1, _speedCoin);
		_items.Add(itemController);
	}

	/// <summary>
	/// Resets the press count, unlocks left and stops the first two items in place; LeftClick sets
	/// them moving again in the new control scheme.
	/// </summary>
	private void TutorialStep9()
	{
		_tutorialStep = 9;
		_tutoCountControl = 0;
		btnLeft.IsLockedForTuto = false;
		Time.timeScale = 0;
		tutorial.Step = _tutorialStep;

		var itemController = _items[0] as ItemController;
		itemController.IsTutorial = true;
		itemController.IsMoving = false;

		itemController = _items[1] as ItemController;
		itemController.IsMoving = false;
	}

	private void TutorialStep10()
	{
		_tutorialStep = 10;
		btnUp.IsLockedForTuto = false;
		Time.timeScale = 0;
		tutorial.Step = _tutorialStep;

		(_items[1] as ItemController).IsTutorial = true;
	}

	/// <summary>
	/// Freezes for a jump without marking any item; JumpClick queues step 12 0.2 s after the press.
	/// </summary>
	private void TutorialStep11()
	{
		_tutorialStep = 11;
		btnUp.IsLockedForTuto = false;
		Time.timeScale = 0;
		tutorial.Step = _tutorialStep;
	}

	/// <summary>
	/// Unlocks the right button and resets the press count used in RightClick.
	/// </summary>
	private void TutorialStep12()
	{
		_tutorialStep = 12;
		_tutoCountControl = 0;
		btnRight.IsLockedForTuto = false;
		Time.timeScale = 0;
		tutorial.Step = _tutorialStep;

		(_items[0] as ItemController).IsTutorial = true;
	}

	private void TutorialStep13()
	{
		_tutorialStep = 13;
		btnDown.IsLockedForTuto = false;
		Time.timeScale = 0;
		tutorial.Step = _tutorialStep;

		(_items[0] as ItemController).IsTutorial = true;
	}

	/// <summary>
	/// Needs no press: the coroutine started here waits 3 s and then sets timeScale back to 1
	/// itself, even though time is frozen right after it starts.
	/// </summary>
	private void TutorialStep14()
	{
		_tutorialStep = 14;
		tutorial.Step = _tutorialStep;

		(_items[0] as ItemController).IsTutorial = true;

		StartCoroutine(TutorialStep15(3f));

		Time.timeScale = 0;
	}

	/// <summary>
	/// Ends the guided part by restoring time, unlocking every control, showing the background
	/// layers again and calling EndTutorialStep 2 s later.
	/// </summary>
	private IEnumerator TutorialStep15(float time)
	{
		yield return StartCoroutine(Utils.WaitForRealTime(time));

		_tutorialStep = 15;
		Time.timeScale = 1;
		tutorial.Hide();
		tutorial.Step = _tutorialStep;
		btnUp.IsLocked = btnRight.IsLocked = btnLeft.IsLocked = btnDown.IsLocked = false;
		var background = GameObject.Find("game_background").GetComponent<BackgroundController>();
		background.background1_1.SetActive(true);
		background.background1_2.SetActive(true);

		Invoke("EndTutorialStep", 2f);
	}

	/// <summary>
	/// Stores the tutorial as done in the config, starts the normal spawn loop 1.5 s later and the
	/// in-game control layout 3 s later, then dispatches the state so the prop buttons appear.
	/// </summary>
	private void EndTutorialStep()
	{
		btnPause.SetActive(true);
		_tutorialStep = 0;
		tutorial.Hide();

		Singleton<GameMain>.Instance.config.playerPrefsKeyTutoStepByStep = 1;
		isFinshTuto = true;
		Invoke("DynamicItem", 1.5f);
		Invoke("HideControls", 3f);
		GameMain.DisPatchOverTutorial(isFinshTuto);
	}

	/// <summary>
	/// Allowed only when the best round of this game mode is at least 5. It charges 50 coins, sets
	/// the skip flag and starts the rounds from the popup, like PlayMissionsClicked.
	/// </summary>
	public void SkipRounds()
	{
		var bestRoundData = Singleton<GameMain>.Instance.GetBestRoundData(Singleton<GameMain>.Instance.config.playerPrefsKeyCurrentGameModeID);
		if (bestRoundData != null && bestRoundData.BestRound >= 5)
		{
			_isRoundSkip = true;
			EventManager.UpdateCoin(-50, true, UpdateCoinType.skipRound);
			HelperGameAnalytics.NewDesignEvent("game:playGame:" + Constants.gameModes[Singleton<GameMain>.Instance.config.playerPrefsKeyCurrentGameModeID - 1].modeName + ":skipRound");

			popupMissions.GetComponent<PopupMissions>().ClosePopup(true);

			uiGame.SetActive(true);
			_isPaused = false;

			StartRounds(false);
		}
	}

	/// <summary>
	/// A normal start opens round 1 with an empty gauge. A skip starts at 5 times the skip level,
	/// gives the player the previous round's maxScore, and sizes the gauge from there. Without the
	/// tutorial, DynamicItem is queued after 1 s and the control layout after 3 s.
	/// </summary>
	private void StartRounds(bool isTuto)
	{
		if (!_isRoundSkip)
		{
			_currentRound = 1;
			hudRound.text = _currentRound.ToString();
			_roundData = GetRoundDatas(_currentRound);
			_scoreRound = 0;
			_scoreMaxRound = _roundData.Value.maxScore;
			hudRoundJauge.fillAmount = (float)_scoreRound / _scoreMaxRound;
			missionsController.AddValueForMission(7, 1);

			if (!isTuto)
			{
				Invoke("HideControls", 3f);
				Invoke("DynamicItem", 1f);
			}
		}
		else
		{
			var bestRoundData = Singleton<GameMain>.Instance.GetBestRoundData(Singleton<GameMain>.Instance.config.playerPrefsKeyCurrentGameModeID);
			if (bestRoundData != null)
			{
				// skip 1 : from round 5, skip 2 : from round 10, skip 3 : from round 15
				int skip = 0;
				if (bestRoundData.BestRound >= 15)
					skip = 3;
				else if (bestRoundData.BestRound >= 10)
					skip = 2;
				else if (bestRoundData.BestRound >= 5)
					skip = 1;

				if (skip > 0)
				{
					// Best round 12 gives skip level 2, so play starts at round 10.
					_currentRound = skip * 5;
					hudRound.text = _currentRound.ToString();

					// the score starts from the end of the previous round
					_roundData = GetRoundDatas(_currentRound - 1);
					_player.Score = _roundData.Value.maxScore;

					_roundData = GetRoundDatas(_currentRound);
					_scoreRound = 0;
					// For example, ROUND_9 maxScore 900 and ROUND_10 maxScore 1000 give a span of
					// 100 points for round 10.
					_scoreMaxRound = _roundData.Value.maxScore - _player.Score;
					hudRoundJauge.fillAmount = (float)_scoreRound / _scoreMaxRound;
					missionsController.AddValueForMission(7, 1);

					if (!isTuto)
					{
						Invoke("HideControls", 3f);
						Invoke("DynamicItem", 1f);
					}

					StartCoroutine(SkipRoundAnim(skip));
				}
			}
		}

		HelperGameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "round", "round" + _currentRound, string.Empty, 0);
	}

	public void UpdateScore(int addPoints)
	{
		_scoreRound += addPoints;
		hudRoundJauge.fillAmount = (float)_scoreRound / _scoreMaxRound;
	}

	/// <summary>
	/// The main spawner. Each call first advances the round if the player's score reached its
	/// maxScore, then spawns one item chosen by cumulative round percentages and reschedules itself
	/// with that item's delay ± delta. While a round animation or a mode runs it spawns nothing and
	/// queues nothing, so EndNextRoundAnim and the fever and fury teardowns must restart it.
	/// </summary>
	private void DynamicItem()
	{
		// next round reached; round 21, the last, is never completed
		if (_currentRound < 21 && _player.Score >= _roundData.Value.maxScore)
		{
			if (_currentRound < 21)
			{
				NextRoundAnim();
				_canInvokeSupport = false;
				CancelInvoke("WarningSupport");
				CancelInvoke("HideSupport");
				CancelInvoke("DisplaySupport");
				ResetSupports();

				CancelInvoke("SpawnMode");
				_randModeDelay = _spawnerModeSeconds[UnityEngine.Random.Range(0, _spawnerModeSeconds.Length)];
				Invoke("SpawnMode", _randModeDelay);
			}

			HelperGameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "round", "round" + _currentRound, string.Empty, (int)(_gameDuration - _lastGameDuration));
			_lastGameDuration = _gameDuration;

			// Round 21 is the ceiling.
			if (++_currentRound > 21)
				_currentRound = 21;

			HelperGameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "round", "round" + _currentRound, string.Empty, 0);
			missionsController.AddValueForMission(7, 1);

			// Carries the excess into the next round. With _scoreRound 120 and _scoreMaxRound 100,
			// the next round starts at 20; with maxScores 1000 and 1500 its span is 500, so the
			// gauge shows 0.04.
			var scoreOverflow = _scoreRound - _scoreMaxRound;
			var previousMaxScore = _roundData.Value.maxScore;
			_roundData = GetRoundDatas(_currentRound);
			_scoreRound = scoreOverflow;
			_scoreMaxRound = _roundData.Value.maxScore - previousMaxScore;
			hudRoundJauge.fillAmount = (float)_scoreRound / _scoreMaxRound;
		}

		if (!_isNextRoundPlaying && isModeEnded)
		{
			var rand = UnityEngine.Random.Range(0f, 1f);
			var roundData = _roundData.Value;

			// Builds cumulative thresholds, e.g. good 0.4, bad 0.2, down 0.1, coin 0.2 and diamond
			// 0.05 give 0.4, 0.6, 0.7, 0.9 and 0.95; a roll of 0.65 picks PandaDown. Rolls at or
			// above percentAll log an error and retry after 1 s.
			var percentGood = roundData.percentItemGood;
			var percentBad = percentGood + roundData.percentItemBad;
			var percentDown = percentBad + roundData.percentItemDown;
			var percentCoin = percentDown + roundData.percentItemCoin;
			var percentDiamond = percentCoin + roundData.percentItemDiamond;
			var percentAll = percentDiamond + roundData.percentBonus + roundData.percentItemGift;

			var lane = UnityEngine.Random.Range(0, 2);
			var sens = UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
			// Falling items use columns 0 to 5, while horizontal pandas use lanes 0 and 1.
			var column = UnityEngine.Random.Range(0, 6);

			GameObject item;
			ItemType type;

			if (rand >= 0f && rand < percentGood)
			{
				item = Instantiate(prefabItemPanda);
				item.transform.SetParent(itemsContainer.transform);
				item.transform.localScale = new Vector3((sens > 0 ? 1 : -1) * item.transform.localScale.x, item.transform.localScale.y, 1);

				var itemController = item.GetComponent<ItemController>();
				itemController.Initialization(ItemType.Panda, ItemDirection.Horizontal, lane, sens, _isFurryMode ? 2000 : roundData.speedItemGood);
				_items.Add(itemController);

				if (_isFurryMode)
				{
					Invoke("CreateItem", 0.9f);
				}
				else
				{
					var randDelay = UnityEngine.Random.Range(-roundData.deltaDelayItemGood, roundData.deltaDelayItemGood);
					Invoke("DynamicItem", roundData.delayItemGood + randDelay);
				}
			}
			else if (rand >= percentGood && rand < percentBad)
			{
				item = Instantiate(prefabItemPandaBad);
				item.transform.SetParent(itemsContainer.transform);
				item.transform.localScale = new Vector3((sens > 0 ? 1 : -1) * item.transform.localScale.x, item.transform.localScale.y, 1);

				var itemController = item.GetComponent<ItemController>();
				itemController.Initialization(ItemType.PandaBad, ItemDirection.Horizontal, lane, sens, _isFurryMode ? 2000 : roundData.speedItemBad);
				_items.Add(itemController);

				if (_isFurryMode)
				{
					Invoke("CreateItem", 0.9f);
				}
				else
				{
					var randDelay = UnityEngine.Random.Range(-roundData.deltaDelayItemBad, roundData.deltaDelayItemBad);
					Invoke("DynamicItem", roundData.delayItemBad + randDelay);

					if (++_numItemCreated % int.Parse(config["NUM_ITEM_TO_CREATE_BONUS"]) == 0)
						_createBonus = true;
				}
			}
			else if (rand >= percentBad && rand < percentDown)
			{
				item = Instantiate(prefabItemPandaDown);
				item.transform.SetParent(itemsContainer.transform);
				item.transform.localScale = new Vector3((sens > 0 ? 1 : -1) * item.transform.localScale.x, item.transform.localScale.y, 1);

				var itemController = item.GetComponent<ItemController>();
				// Down pandas always run on lane 1, whatever lane was drawn.
				itemController.Initialization(ItemType.PandaDown, ItemDirection.Horizontal, 1, sens, _isFurryMode ? 2000 : roundData.speedItemDown);
				_items.Add(itemController);

				if (_isFurryMode)
				{
					Invoke("CreateItem", 0.9f);
				}
				else
				{
					var randDelay = UnityEngine.Random.Range(-roundData.deltaDelayItemDown, roundData.deltaDelayItemDown);
					Invoke("DynamicItem", roundData.delayItemDown + randDelay);

					if (++_numItemCreated % int.Parse(config["NUM_ITEM_TO_CREATE_BONUS"]) == 0)
						_createBonus = true;
				}
			}
			else if (rand >= percentDown && rand < percentCoin)
			{
				if (_changeCoinValueDuration > 0)
				{
					type = ItemType.Coin;
					item = Instantiate(prefabItemCoin);
				}
				else
				{
					type = ItemType.CoinX2;
					item = Instantiate(prefabItemCoinX2);
				}
				item.transform.SetParent(itemsContainer.transform);

				// In fever, coins fall at the initial config speed instead of the round's coin
				// speed.
				var speed = _isFeverMode ? int.Parse(config["SPEED_COIN_INITIAL"]) : roundData.speedItemCoin;
				var itemController = item.GetComponent<ItemController>();
				itemController.Initialization(type, ItemDirection.Vertical, column, 1, speed);
				_items.Add(itemController);

				if (_isFeverMode)
				{
					Invoke("CreateCoin", 0.25f);
				}
				else
				{
					var randDelay = UnityEngine.Random.Range(-roundData.deltaDelayItemCoin, roundData.deltaDelayItemCoin);
					Invoke("DynamicItem", roundData.delayItemCoin + randDelay);
				}

				if (_player.isUsingMagnet || isMagnetOnScreen)
					coins.Add(item);
			}
			else if (rand >= percentCoin && rand < percentDiamond)
			{
				item = Instantiate(prefabItemCoin2);
				item.transform.SetParent(itemsContainer.transform);

				var speed = _isFeverMode ? int.Parse(config["SPEED_COIN_INITIAL"]) : roundData.speedItemDiamond;
				var itemController = item.GetComponent<ItemController>();
				itemController.Initialization(ItemType.Coin2, ItemDirection.Vertical, column, 1, speed);
				_items.Add(itemController);

				if (_isFeverMode)
				{
					Invoke("CreateCoin", 0.25f);
				}
				else
				{
					var randDelay = UnityEngine.Random.Range(-roundData.deltaDelayItemDiamond, roundData.deltaDelayItemDiamond);
					Invoke("DynamicItem", roundData.delayItemDiamond + randDelay);
				}

				if (_player.isUsingMagnet || isMagnetOnScreen)
					coins.Add(item);
			}
			else if (rand >= percentDiamond && rand < percentAll)
			{
				// Spawns at most one shield or magnet per 5 seconds. A bonus roll past both the
				// shield and magnet shares spawns nothing and clears the block at once; every path
				// queues DynamicItem again after 1 s.
				if (!_delayedBonus)
				{
					_delayedBonus = true;

					var randBonus = UnityEngine.Random.Range(0f, 1f);
					var percentShield = roundData.percentBonusShield;
					var percentMagnet = percentShield + roundData.percentBonusMagnet;

					if (randBonus >= 0f && randBonus < percentShield)
					{
						item = Instantiate(prefabItemBonusShield);
						item.transform.SetParent(itemsContainer.transform);

						var itemController = item.GetComponent<ItemController>();
						itemController.Initialization(ItemType.BonusShield, ItemDirection.Vertical, column, 1, roundData.speedItemCoin);
						_items.Add(itemController);

						Invoke("DynamicItem", 1f);
						Invoke("DelayedBonusInvoke", 5f);
					}
					else if (randBonus >= percentShield && randBonus < percentMagnet)
					{
						item = Instantiate(prefabItemBonusMagnet);
						item.transform.SetParent(itemsContainer.transform);

						var itemController = item.GetComponent<ItemController>();
						itemController.Initialization(ItemType.BonusMagnet, ItemDirection.Vertical, column, 1, roundData.speedItemCoin);
						_items.Add(itemController);

						// Flags the magnet as on screen and adds every coin already present to the
						// coins list; from then on the spawners add new coins as well.
						isMagnetOnScreen = true;
						foreach (ItemController itemOnScreen in _items)
						{
							if (itemOnScreen != null)
							{
								if (itemOnScreen.ItemType == ItemType.Coin || itemOnScreen.ItemType == ItemType.CoinX2 || itemOnScreen.ItemType == ItemType.Coin2)
									coins.Add(itemOnScreen.gameObject);
							}
						}

						Invoke("DynamicItem", 1f);
						Invoke("DelayedBonusInvoke", 5f);
					}
					else
					{
						_delayedBonus = false;
						Invoke("DynamicItem", 1f);
					}
				}
				else
				{
					Invoke("DynamicItem", 1f);
				}
			}
			else
			{
				Debug.LogError("ERROR PCT : " + rand);
				Invoke("DynamicItem", 1f);
			}
		}
	}

	/// <summary>
	/// Lifts the block set in the bonus branch of DynamicItem.
	/// </summary>
	private void DelayedBonusInvoke()
	{
		_delayedBonus = false;
	}

	#region RoundDatas

	/// <summary>
	/// Parses one round from its ROUND_n config row, or returns null when that key is absent.
	/// </summary>
	private RoundData? GetRoundDatas(int roundID)
	{
		if (config.ContainsKey("ROUND_" + roundID))
		{
			// The row holds 11 fields split by '|', with lists split by ';': id, maxScore,
			// can-remove-support flag, fever;fury flags, shield;magnet percents, item percents,
			// speeds, delays, deltas, lines and cols. A short row throws IndexOutOfRangeException
			// and a non-number throws FormatException.
			var data = config["ROUND_" + roundID];
			var fields = data.Split('|');//按 ' | ' 分割开
			int _roundID = int.Parse(fields[0]);//回合id
			int _maxScore = int.Parse(fields[1]);//最大分数
			int _canRemoveSupport = int.Parse(fields[2]);
			var _getModes = fields[3].Split(';');
			var _bonusAndProba = fields[4].Split(';');
			var _percentItemList = fields[5].Split(';');
			var _createItemSpeeds = fields[6].Split(';');
			var _spawnerModeDelay = fields[7].Split(';');
			var _spawnerModeDelta = fields[8].Split(';');//delta
			var _linesSpawnerItem = fields[9].Split(';');
			var _colsSpawnerItem = fields[10].Split(';');

			// Percentages are stored as integers and scaled by 0.01, so "40" becomes 0.4; a flag
			// is false only for 0 or "0".
			return new RoundData()
			{
				roundID = _roundID,//回合ID
				maxScore = _maxScore,//最大分数
				canRemoveSupport = _canRemoveSupport == 0 ? false : true,
				canGetFever = _getModes[0] == "0" ? false : true,//FEVER
				canGetFury = _getModes[1] == "0" ? false : true,//FURRY

				percentBonusShield = int.Parse(_bonusAndProba[0]) * 0.01f,
				percentBonusMagnet = int.Parse(_bonusAndProba[1]) * 0.01f,

				percentItemGood = int.Parse(_percentItemList[0]) * 0.01f,// Probability to get a good panda
				speedItemGood = int.Parse(_createItemSpeeds[0]),	// Speed of this item on screen
				delayItemGood = float.Parse(_spawnerModeDelay[0]),	// Time between creation of two items
				deltaDelayItemGood = float.Parse(_spawnerModeDelta[0]), // Delta time 

				percentItemBad = int.Parse(_percentItemList[1]) * 0.01f,// Probability to get a bad panda
				speedItemBad = int.Parse(_createItemSpeeds[1]),		// Speed of this item on screen
				delayItemBad = float.Parse(_spawnerModeDelay[1]),	// Time between creation of two items
				deltaDelayItemBad = float.Parse(_spawnerModeDelta[1]), // Delta time 

				percentItemDown = int.Parse(_percentItemList[2]) * 0.01f,	// Probability to get a down panda
				speedItemDown = int.Parse(_createItemSpeeds[2]),	// Speed of this item on screen
				delayItemDown = float.Parse(_spawnerModeDelay[2]),	// Time between creation of two items
				deltaDelayItemDown = float.Parse(_spawnerModeDelta[2]), // Delta time 

				percentItemCoin = int.Parse(_percentItemList[3]) * 0.01f,// Probability to get a coin
				speedItemCoin = int.Parse(_createItemSpeeds[3]),	// Speed of this item on screen
				delayItemCoin = float.Parse(_spawnerModeDelay[3]),	// Time between creation of two items
				deltaDelayItemCoin = float.Parse(_spawnerModeDelta[3]), // Delta time 

				percentItemDiamond = int.Parse(_percentItemList[4]) * 0.01f,// Probability to get a mega coin
				speedItemDiamond = int.Parse(_createItemSpeeds[4]),	// Speed of this item on screen
				delayItemDiamond = float.Parse(_spawnerModeDelay[4]),	// Time between creation of two items
				deltaDelayItemDiamond = float.Parse(_spawnerModeDelta[4]), // Delta time 

				percentItemGift = int.Parse(_percentItemList[5]) * 0.01f,// Probability to get a gift on board
				percentBonus = int.Parse(_percentItemList[5]) * 0.01f,      // Probability to get bonus

				lines = _linesSpawnerItem.Select(n => Convert.ToInt32(n)).ToArray<int>(),
				cols = _colsSpawnerItem.Select(n => Convert.ToInt32(n)).ToArray<int>(),

			};
		}

		return null;
	}
	#endregion

	/// <summary>
	/// Blocks spawning, shows the round banner and plays it from frame 0. Frame 25 calls AnimPop to
	/// update the number with a pop, frame 58 calls EndNextRoundAnim, and the icon hides after 1 s.
	/// </summary>
	private void NextRoundAnim()
	{
		_isNextRoundPlaying = true;

		prebabRound.SetActive(true);
		roundIcon.gameObject.SetActive(true);
		Singleton<SoundManager>.Instance.PlaySound(soundRound);
		var clip = prebabRound.GetComponentInChildren<GAF.Core.GAFMovieClip>();
		clip.gotoAndPlay(0);
		clip.addTrigger(AnimPop, 25);
		clip.addTrigger(EndNextRoundAnim, 58);
		Invoke("DisRoundIcon", 1);
	}

	private void DisRoundIcon()
	{
		roundIcon.gameObject.SetActive(false);
	}

	private void AnimPop(GAFInternal.Core.GAFBaseClip clip)
	{
		hudRound.text = _currentRound.ToString();
		StartCoroutine(PopRound(0.2f, 1));
	}

	/// <summary>
	/// Removes all triggers so the next play of the clip does not fire old callbacks twice, then
	/// resumes spawning after 1 s and the support cycle after 3 s if the new round allows it.
	/// </summary>
	private void EndNextRoundAnim(GAFInternal.Core.GAFBaseClip clip)
	{
		var mcClip = prebabRound.GetComponentInChildren<GAF.Core.GAFMovieClip>();
		mcClip.removeAllTriggers();
		_isNextRoundPlaying = false;
		prebabRound.SetActive(false);
		Invoke("DynamicItem", 1);

		if (_roundData.Value.canRemoveSupport)
			Invoke("WarningSupport", 3f);
	}

	/// <summary>
	/// Plays the banner segment for the skip level after a 0.1 s wait: frames 59–123, 124–202 or
	/// 203–292 for levels 1, 2 and 3, with EndSkipRoundAnim on the last frame. Any other level
	/// leaves both frames at 0.
	/// </summary>
	private IEnumerator SkipRoundAnim(int skip)
	{
		yield return new WaitForSeconds(0.1f);

		prebabRound.SetActive(true);
		roundIcon.gameObject.SetActive(true);
		Invoke("DisRoundIcon", 1);

		uint startFrame = 0;
		uint endFrame = 0;

		if (skip == 1)
		{
			Singleton<SoundManager>.Instance.PlaySound(soundResume1);
			startFrame = 59;
			endFrame = 123;
		}
		else if (skip == 2)
		{
			Singleton<SoundManager>.Instance.PlaySound(soundResume2);
			startFrame = 124;
			endFrame = 202;
		}
		else if (skip == 3)
		{
			Singleton<SoundManager>.Instance.PlaySound(soundResume3);
			startFrame = 203;
			endFrame = 292;
		}

		var clip = prebabRound.GetComponentInChildren<GAF.Core.GAFMovieClip>();
		clip.gotoAndPlay(startFrame);
		clip.addTrigger(EndSkipRoundAnim, endFrame);
	}

	private void EndSkipRoundAnim(GAFInternal.Core.GAFBaseClip clip)
	{
		var mcClip = prebabRound.GetComponentInChildren<GAF.Core.GAFMovieClip>();
		mcClip.removeAllTriggers();
		prebabRound.SetActive(false);
	}

	/// <summary>
	/// Step 1 scales the round label to 3×, turns it and tints it over 0.2 s, then starts step 2.
	/// Step 2 takes 0.4 s to go from that state back to scale 1, white and no rotation, and starts
	/// nothing further.
	/// </summary>
	private IEnumerator PopRound(float time, int step)
	{
		GameObject roundObject = hudRound.gameObject;
		Vector3 originalScale = roundObject.transform.localScale;
		Vector3 targetScale = step == 1 ? new Vector3(3, 3, 1) : new Vector3(1, 1, 1);

		Quaternion originalRotation = step == 1 ? Quaternion.Euler(0, 0, 0) : Quaternion.Euler(0, 0, 0);
		Quaternion targetRotation = step == 1 ? Quaternion.Euler(0, 0, -180) : Quaternion.Euler(0, 0, 0);

		Text roundTxt = hudRound.GetComponent<Text>();
		Color originalColor = roundTxt.color;
		Color targetColor = step == 1 ? new Color(0.18f, 0.9f, 1, 1) : new Color(1, 1, 1, 1);

		float originalTime = time;

		while (time > 0.0f)
		{
			time -= Time.deltaTime;

			// time/originalTime goes from 1 to 0, so scale and colour move from the original
			// values toward the target, and the rotation from targetRotation back to originalRotation.
			roundObject.transform.localScale = Vector3.Lerp(targetScale, originalScale, time / originalTime);
			roundObject.transform.localRotation = Quaternion.Lerp(originalRotation, targetRotation, time / originalTime);
			roundTxt.color = Color.Lerp(targetColor, originalColor, time / originalTime);
			yield return null;
		}

		// time is zero or negative after the loop, so the wait lasts at most 0.1 s, e.g. -0.016
		// gives 0.084 s.
		yield return new WaitForSeconds(time + 0.1f);

		if (step == 1)
		{
			StartCoroutine(PopRound(0.4f, 2));
		}
	}
}
