/*
 * Shows the player's coin total and animates it toward each new value. OnEnable reads the stored
 * total and shows it at once. EventManager coin events go to AddCoins, which updates and stores
 * the total, while Update counts the shown number toward it over half a second. OpenShop goes
 * through the end-game screen if one exists, else through the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsCounterController : MonoBehaviour
{
    private const float COINS_ANIM_DURATION = 0.5f;

    #region Attributes

    public Text textCoins;
    public Image icon;
    public Material material;
    private MenuController _menu;

    private int _coins;
    private int _displayedCoins;
    private int _lastDisplayedCoins;
    private float _coinsAnimTimer;
    private bool _isInitialized;

    #endregion

    #region Callbacks

    private void Awake()
    {

    }

    // Use this for initialization
    private void Start()
    {

        _menu = GameObject.Find("canvas_ui_menu").GetComponent<MenuController>();

        GetComponent<Image>().material = material;

        textCoins.material = material;
    }

    private void OnEnable()
    {
        //get reference to Coins prop
        _coins = Singleton<GameMain>.Instance.config.playerPrefsKeyCoins;
        _displayedCoins = _lastDisplayedCoins = _coins;
        UpdateText();

        // Add listeners to event
        if (!_isInitialized)
        {
            // Subscribes only on the first enable, so showing the counter again does not call
            // AddCoins twice per event.
            EventManager.OnUpdateCoin += AddCoins;
        }

        _isInitialized = true;
    }

    private void OnDestroy()
    {
        EventManager.OnUpdateCoin -= AddCoins;
    }

    // Update is called once per frame
    private void Update()
    {
        if (_displayedCoins != _coins)
        {
            _coinsAnimTimer += Time.deltaTime;
            // Mathf.Lerp clamps the ratio, so after 0.5 seconds the shown value equals the target
            // and stops changing. For example, going from 100 to 200, the ratio is 0.5 at 0.25
            // seconds and 150 is shown.
            float ratio = _coinsAnimTimer / COINS_ANIM_DURATION;
            _displayedCoins = Mathf.RoundToInt(Mathf.Lerp(_lastDisplayedCoins, _coins, ratio));
            UpdateText();
        }
    }

    #endregion

    /// <summary>
    /// Add coins to display
    /// </summary>
    /// <param name="value">Coins value</param>
    private void AddCoins(int value, bool updatePlayfab, UpdateCoinType type)
    {
        _coinsAnimTimer = 0;
        // The animation restarts from the previous target, not from the number on screen.
        _lastDisplayedCoins = _coins;
        _coins += value;

        if (_coins < 0)
        {
            // The total never goes below zero: 300 plus -500 stores 0.
            _coins = 0;
        }

        Singleton<GameMain>.Instance.config.playerPrefsKeyCoins = _coins;

        if (value < 0)
        {
            // Only spending is reported, and it is reported with the requested amount rather than
            // the clamped change.
            Singleton<HelperFacebookTracking>.Instance.LogSpentCredits(value, type.ToString());
            HelperTune.SpentCredits(value, type.ToString());
        }
    }

    /// <summary>
    /// Open shop at current id
    /// </summary>
    /// <param name="shopId">Current shop id</param>
    public void OpenShop(int shopId)
    {
        if (EndGameController.instance != null)
        {
            EndGameController.instance.GoToShop(true, 2);
        }
        else if (_menu.IsNavigationEnable())
        {
            _menu.ShopClicked(shopId);
            _menu.CoinsClicked();
        }
    }

    private void UpdateText()
    {
        textCoins.text = Utils.FormatInt(_displayedCoins);
    }
}
