using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of GameController: the game state flags, the game duration, the final score and coins, the
/// revive offer (at most once per game, when the player can pay it) and the game over that stores
/// the results of the current mode and opens the end screen.
/// </summary>
public class GameSocleController : MonoBehaviour
{
    public static Dictionary<string, string> config;

    public MissionsController missionsController;
    public GameObject popupRevive;
    public Text reviveCostText;
    public int reviveCost = 100;

    protected Image roundIcon;
    protected bool _isPaused;
    protected bool _isStarted;
    protected bool _isEnded;
    protected float _gameDuration;
    protected int _score;
    protected int _coins;

    private MenuController _menu;
    private bool _isReviveOffered;
    private bool _isGivenUp;

    public bool IsStarted
    {
        get { return _isStarted; }
    }

    public float GameDuration
    {
        get { return _gameDuration; }
    }

    protected void Initialize()
    {
        _menu = GameObject.Find("canvas_ui_menu").GetComponent<MenuController>();
        popupRevive.SetActive(false);
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void Update()
    {
        if (_isStarted && !_isPaused && !_isEnded)
            _gameDuration += Time.deltaTime;
    }

    public virtual void Show()
    {
        Time.timeScale = 1;
    }

    public virtual void Hide()
    {
        StopAllCoroutines();
        popupRevive.SetActive(false);
    }

    public virtual void SetPause()
    {
        _isPaused = true;
    }

    public virtual void QuitPause()
    {
        _isPaused = false;
    }

    protected virtual void StartGame()
    {
        _gameDuration = 0;
        _score = 0;
        _coins = 0;
        _isReviveOffered = false;
        _isGivenUp = false;
        GetUpgradesValues();
        missionsController.GetMissionsWinInTheGame().Clear();
        missionsController.CheckContinousMissions();
    }

    protected virtual void GetUpgradesValues()
    {
        if (Singleton<GameMain>.Instance.config.playerPrefsKeyUpgradesValues == null)
            Singleton<GameMain>.Instance.config.playerPrefsKeyUpgradesValues = ShopUpgradesController.GetDefaultUpgradesValues();
    }

    /// <summary>
    /// A lost game first offers the revive once, if the player has the coins for it; otherwise, or
    /// the second time, it is given up at once, so every game over passes through EndRevive(false).
    /// </summary>
    public virtual void EndGame(bool win)
    {
        _isEnded = true;
        if (!win && !_isReviveOffered && Singleton<GameMain>.Instance.config.playerPrefsKeyCoins >= reviveCost)
        {
            _isReviveOffered = true;
            reviveCostText.text = reviveCost.ToString();
            popupRevive.SetActive(true);
        }
        else if (!_isGivenUp)
        {
            EndRevive(false);
        }
        else
        {
            StartCoroutine(GameOver(_score, _coins, 1f));
        }
    }

    public void ReviveClicked()
    {
        EndRevive(true);
    }

    public void GiveUpClicked()
    {
        EndRevive(false);
    }

    protected virtual void EndRevive(bool revive)
    {
        popupRevive.SetActive(false);
        _isGivenUp = !revive;
        if (revive)
        {
            EventManager.UpdateCoin(-reviveCost, true, UpdateCoinType.game);
            _isEnded = false;
        }
    }

    protected virtual IEnumerator GameOver(int score, int coins, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        _isStarted = false;
        if (Singleton<GameMain>.Instance.config.isDoubleCoins)
            coins *= 2;

        int mode = HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId");
        HelperPlayerPrefs.SetInt("ppKeyLastScore" + mode, score);
        HelperPlayerPrefs.SetInt("ppKeyLastCoins" + mode, coins);

        _menu.DisplayEnd();
    }

    public virtual void Replay()
    {
        popupRevive.SetActive(false);
    }

    public virtual void Restart()
    {
        _isEnded = true;
    }
}
