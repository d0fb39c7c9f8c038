/*
 * Turns controls and item contacts into movement, score and game events. Controls change a target
 * column, and Update slides the character toward it each frame while also counting down furry
 * mode. Collision sorts each item type into a knock-out, death, coins or a bonus. KnockOut adds
 * points with the rising combo and reports score and mission progress to the GameController found
 * among the parents. Death runs from Dead through the character's animation to DeadCompleted, and
 * Reset either starts over or revives.
 */
using UnityEngine;

/// <summary>
/// The player ("game_player"). Its first child is the character (CharacterAnimController), moved
/// between the five columns of the supports, 350 apart. Every item touched turns into score with
/// its combo and pop-up, coins, a bonus, or death; the results go to GameController.
/// </summary>
public class PlayerController : MonoBehaviour
{
    private const float COLUMN_WIDTH = 350f;
    /// <summary>
    /// Units per second; at 60 frames a step is about 58, so crossing one column takes about six
    /// frames.
    /// </summary>
    private const float MOVE_SPEED = 3500f;

    public static PlayerController Instance;

    public GameObject prefabScore;
    public GameObject prefabShield;
    public GameObject prefabMagnet;
    public GameObject furryPunch;
    public AudioClip coinSound;
    public AudioClip bonusSound;
    public AudioClip magnetSound;

    public bool isUsingMagnet;
    public int bonusCollected;

    private CharacterAnimController _character;
    private GameController _gameController;
    private BonusShieldController _shieldObject;
    private BonusMagnetController _magnetObject;
    private float _initX;
    /// <summary>
    /// Ranges from 0 to 4; Move keeps it in range, and 2 is the middle column where the character
    /// starts.
    /// </summary>
    private int _column = 2;
    private bool _isDead;
    private bool _shield;
    /// <summary>
    /// Set by BreakShield so that the bad panda which broke the shield is knocked out instead of
    /// killing.
    /// </summary>
    private bool _isShieldBroken;
    private uint _combo;
    private int _coins;
    /// <summary>
    /// Seconds left in furry mode; zero means no countdown.
    /// </summary>
    private float _furryTime;

    public int Score { get; set; }

    public bool Shield
    {
        get { return _shield; }
    }

    public float posX
    {
        get { return _character.transform.position.x; }
    }

    public float posY
    {
        get { return _character.transform.position.y; }
    }

    void Awake()
    {
        Instance = this;
        _character = GetComponentInChildren<CharacterAnimController>();
        _gameController = GetComponentInParent<GameController>();
        _initX = _character.transform.position.x;
    }

    void Update()
    {
        if (_isDead)
            return;

        // Slides the character to its column.
        Vector3 position = _character.transform.position;
        float targetX = ColumnX();
        if (position.x != targetX)
        {
            float step = MOVE_SPEED * Time.deltaTime;
            // The last step snaps exactly onto targetX, which Move's exact position check depends
            // on.
            if (Mathf.Abs(targetX - position.x) <= step)
                position.x = targetX;
            else
                position.x += targetX > position.x ? step : -step;
            _character.transform.position = position;
        }

        if (_furryTime > 0)
        {
            _furryTime -= Time.deltaTime;
            // Reaches zero or below once, so StopFurryMode is called a single time per furry
            // period.
            if (_furryTime <= 0)
                _gameController.StopFurryMode(true);
        }
    }

    #region Controls

    public void MoveLeft(bool isTuto)
    {
        Move(-1, isTuto);
    }

    public void MoveRight(bool isTuto)
    {
        Move(1, isTuto);
    }

    float ColumnX()
    {
        // Column 0 gives _initX - 700, column 4 gives _initX + 700.
        return _initX + (_column - 2) * COLUMN_WIDTH;
    }

    /// <summary>
    /// One column per move, once the character has reached the last one, so a held button (called
    /// every frame with the new controls) slides column after column.
    /// </summary>
    void Move(int direction, bool isTuto)
    {
        int column = _column + direction;
        // isTuto skips the character's CanMoveRL check. Out-of-range columns and a character still
        // sliding are both refused.
        if (!_isDead && (isTuto || _character.CanMoveRL) && column >= 0 && column <= 4 && _character.transform.position.x == ColumnX())
        {
            _column = column;
            _character.MoveRightLeft();
        }
    }

    public void Jump()
    {
        if (!_isDead)
            _character.Jump();
    }

    public void Stomp()
    {
        if (!_isDead)
            _character.Stomp();
    }

    public void Attack(int direction)
    {
        if (!_isDead)
            _character.Attack();
    }

    #endregion

    #region Collisions

    public void AttackCollision(ItemType type, Vector3 position)
    {
        KnockOut(type, position);
    }

    /// <summary>
    /// A panda stomped from above: the character bounces off it.
    /// </summary>
    public void AttackCollisionByTop(ItemType type, Vector3 position)
    {
        KnockOut(type, position);
        // Runs after KnockOut, so the bounce follows the score update.
        _character.ResetSpeed();
    }

    public void AttackCollisionByBottom(ItemType type, Vector3 position)
    {
        KnockOut(type, position);
    }

    public void Collision(ItemType type, Vector3 position)
    {
        switch (type)
        {
            case ItemType.Panda:
            case ItemType.PandaDown:
            case ItemType.PandaFurry:
                // A head-on panda plays the attack and counts as a knock-out, like a direct
                // attack.
                _character.Attack();
                KnockOut(type, position);
                break;

            case ItemType.PandaBad:
                // The shield was broken by this same panda just before (ItemController.Collect).
                if (_isShieldBroken)
                {
                    // The flag is used once, so a later bad panda without a shield kills.
                    _isShieldBroken = false;
                    KnockOut(type, position);
                }
                else
                {
                    Dead(true);
                }
                break;

            case ItemType.Coin:
                CollectCoins(1);
                break;

            case ItemType.CoinX2:
                CollectCoins(2);
                break;

            case ItemType.Coin2:
                CollectCoins(_gameController.DiamondPointValue);
                break;

            case ItemType.BonusShield:
                CollectBonus();
                // A second shield while one is active only plays the collect effects; no second
                // object is attached.
                if (!_shield)
                {
                    _shield = true;
                    _shieldObject = Attach(prefabShield).GetComponent<BonusShieldController>();
                }
                break;

            case ItemType.BonusMagnet:
                CollectBonus();
                // Marks that no magnet item is left on screen.
                _gameController.isMagnetOnScreen = false;
                if (_magnetObject)
                {
                    // An active magnet gets its timer refilled instead of a second object and a
                    // second sound loop.
                    _magnetObject.magnetBonusTimer = _gameController.MagnetDuration;
                }
                else
                {
                    _magnetObject = Attach(prefabMagnet).GetComponent<BonusMagnetController>();
                    Singleton<SoundManager>.Instance.PlaySoundLoop(magnetSound);
                }
                isUsingMagnet = true;
                break;

            case ItemType.BonusFever:
                CollectBonus();
                _gameController.LaunchFeverMode();
                break;

            case ItemType.BonusFurry:
                CollectBonus();
                // Furry is ignored while furry or fever mode runs; only here does the Update
                // countdown start.
                if (!_gameController._isFurryMode && !_gameController._isFeverMode)
                {
                    _gameController.LaunchFurryMode();
                    _furryTime = _gameController.FurryModeDuration;
                }
                break;
        }
    }

    GameObject Attach(GameObject prefab)
    {
        GameObject bonus = Instantiate(prefab);
        bonus.transform.SetParent(_character.transform);
        bonus.transform.localPosition = Vector3.zero;
        return bonus;
    }

    void CollectBonus()
    {
        _character.Collect();
        Singleton<SoundManager>.Instance.PlaySound(bonusSound);
    }

    void CollectCoins(int value)
    {
        // Coins add up over the game and go to LoseGame at the end. Mission type 3 counts them by
        // value, so a CoinX2 adds 2.
        _coins += value;
        _character.Collect();
        Singleton<SoundManager>.Instance.PlaySound(coinSound);
        _gameController.AddValueForMission(3, value);
    }

    /// <summary>
    /// Points by panda (1, 2 for a down panda, 3 for a bad one) plus the combo, the number of pandas
    /// already knocked out since the character left the ground.
    /// </summary>
    void KnockOut(ItemType type, Vector3 position)
    {
        if (_isDead)
            return;

        // With combo 0, a down panda adds 2. A normal panda next adds 1 + 1 = 2, and a bad panda
        // after that adds 3 + 2 = 5. The popup gets the base points and the combo separately.
        int points = type == ItemType.PandaDown ? 2 : type == ItemType.PandaBad ? 3 : 1;
        int addPoints = points + (int)_combo;
        Score += addPoints;

        GameObject popup = Instantiate(prefabScore);
        popup.transform.SetParent(transform.parent);
        popup.transform.position = position;
        popup.GetComponent<ScoreAnimController>().Init(points, _combo);
        // Keeps rising with each knock-out until ResetCombo is called.
        _combo++;

        if (_gameController._isFurryMode)
            furryPunch.SetActive(true);

        _gameController.UpdateScore(addPoints);
        // Gets the running total, while UpdateScore got only this knock-out's points.
        _gameController.UpdateCreateItemDatas(Score);
        _gameController.AddValueForMission(1, 1);
        // Mission types 1 and 2 count one per knock-out, and type 4 is set to the running score
        // instead of adding to it.
        _gameController.AddValueForMission(2, 1);
        _gameController.UpdateValueForMission(4, Score);
    }

    public void ResetCombo()
    {
        _combo = 0;
    }

    public void BreakShield()
    {
        _shield = false;
        _isShieldBroken = true;
        _gameController.IsShield = false;
        if (_shieldObject)
            _shieldObject.Break();
    }

    #endregion

    #region Death

    void Dead(bool collision)
    {
        if (!_isDead)
        {
            // Calls made while already dead are ignored, so the death animation starts only once.
            _isDead = true;
            // Clearing the countdown here keeps a revive from resuming the furry period.
            _furryTime = 0;
            isUsingMagnet = false;
            _character.Dead(collision);
        }
    }

    public void DeadOutOfScreen()
    {
        Dead(false);
    }

    /// <summary>
    /// End of the death animation.
    /// </summary>
    public void DeadCompleted()
    {
        // Hands the final score and the coins gathered during the game to GameController.
        _gameController.LoseGame(Score, _coins);
    }

    /// <summary>
    /// Back on the middle column; a revive keeps the score, the coins and the shield.
    /// </summary>
    public void Reset(bool isRevive)
    {
        _isDead = false;
        _isShieldBroken = false;
        _column = 2;
        // Both paths clear the combo, the furry countdown and the broken-shield flag, and return
        // to the middle column.
        _combo = 0;
        _furryTime = 0;
        if (!isRevive)
        {
            // A full restart also clears the score, the coins, the magnet flag and the shield,
            // destroying the shield object.
            isUsingMagnet = false;
            Score = 0;
            _coins = 0;
            _shield = false;
            _gameController.IsShield = false;
            if (_shieldObject)
                Destroy(_shieldObject.gameObject);
        }
        _character.Reset();
    }

    #endregion
}
