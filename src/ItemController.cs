/*
 * Moves a spawned item or panda across the screen and resolves what happens when the player's
 * character touches it or when it is broken. Initialization sets type, lane, _sens and speed and
 * places the item. Update then slides it each frame along y or x, pulls it toward the player under
 * a magnet, resizes panda colliders and destroys it past the edge. OnTriggerEnter2D either stomps
 * a panda through Break or calls Collect and informs PlayerController; both play a clip sequence
 * whose stop event leads to End, EndWithShield or EndWithMode. _isCollected keeps a touch from
 * being handled twice.
 */
using UnityEngine;


public class ItemController : MonoBehaviour
{
    //CONST
    private const int X_MIN = -2600;
    private const int X_MAX = 2600;

    /// <summary>
    /// Horizontal items use Y_LINE_1 when line is 0 and Y_LINE_2 for any other line.
    /// </summary>
    private const int Y_LINE_1 = -400;
    private const int Y_LINE_2 = 300;


    /// <summary>
    /// Set in Awake by every instance, so it refers to whichever item awoke most recently.
    /// </summary>
    public static ItemController Instance;

    /// <summary>
    /// Child movie clip found in Initialization; Collect, Break and End all drive it, so
    /// Initialization must run before any of them.
    /// </summary>
    private GAF.Core.GAFMovieClip _clip;


    private int _line;
    /// <summary>
    /// The sign picks the travel direction: positive moves a vertical item down from y 1500 and a
    /// horizontal item right from X_MIN; negative does the reverse.
    /// </summary>
    private int _sens;
    private int _speed;

    public  GameObject prefabDead;
    public GameObject itemTuto;


    
    /// <summary>
    /// Last y computed by the falling path of Update; the off-screen check reads it, and it is not
    /// refreshed while the magnet lerp moves the item.
    /// </summary>
    private float yPosNew;


    private ItemDirection _itemDirection;
    private ItemType _itemType;

    public ItemType ItemType
    {
        get
        {
            return _itemType;
        }
    }


    private bool _isMoving;

    public bool IsMoving
    {
        set
        {
            _isMoving = value;
        }
    }

    /// <summary>
    /// Set once an item is collected or broken; OnTriggerEnter2D, Collect and Break skip items
    /// already marked.
    /// </summary>
    private bool _isCollected;

    public bool IsCollected
    {
        get
        {
            return _isCollected;
        }
    }

    /// <summary>
    /// Set just before the object is destroyed, on leaving the screen or at the end of a removing
    /// animation.
    /// </summary>
    private bool _isFinished;

    public bool IsFinished
    {
        get
        {
            return _isFinished;
        }
    }

    private bool _isTutorial;
    private GameObject _playerObject;
    private PlayerController _player;
    private CharacterAnimController _character;

    /// <summary>
    /// Setting the flag also shows or hides itemTuto to match, when itemTuto is assigned.
    /// </summary>
    public bool IsTutorial
    {
        get
        {
            return _isTutorial;
        }
        set
        {
            _isTutorial = value;
            if (itemTuto)
            {
                itemTuto.SetActive(_isTutorial);
            }
        }
    }

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        _isFinished = false;
        _isCollected = false;
        _isTutorial = false;

        // Caches the player and its character; Update reads _character to resize panda colliders.
        // This throws if no object named game_player exists.
        _playerObject = GameObject.Find("game_player");
        _player = _playerObject.GetComponent<PlayerController>();
        _character = _player.GetComponentInChildren<CharacterAnimController>();
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing moves until Initialization sets _isMoving, and a touch or Break stops most items
        // by clearing it.
        if (_isMoving)
        {

            if (_itemDirection == ItemDirection.Vertical)
            {
                GameObject player = GameObject.Find("game_player");
                PlayerController playerController = player.GetComponent<PlayerController>();

                //check bonus magnet
                if (playerController.isUsingMagnet == true)
                {
                    // Distances are taken to the player's posX and posY, while the pull target is
                    // the player's first child.
                    float xDistanceBetween = Mathf.Abs(playerController.posX - gameObject.transform.position.x);
                    float yDistanceBetween = Mathf.Abs(playerController.posY - gameObject.transform.position.y);
                    //move object to player when he's under him
                    if (xDistanceBetween <= 1000 && yDistanceBetween <= 1000)
                    {
                        // Bonus items keep falling even inside the magnet range; only other types
                        // are pulled, each frame covering 7.5% of the remaining gap, so a 200-unit
                        // gap shrinks by 15 units.
                        if (_itemType == ItemType.BonusShield || _itemType == ItemType.BonusMagnet
                            || _itemType == ItemType.BonusFurry || _itemType == ItemType.BonusFever)
                        {
                            yPosNew = gameObject.transform.position.y - _speed * _sens * Time.deltaTime;
                            gameObject.transform.position = new Vector3(gameObject.transform.position.x, yPosNew, gameObject.transform.position.z);
                        }
                        else
                            transform.position = Vector3.Lerp(transform.position, playerController.transform.GetChild(0).position, .075f);
                    }
                    else
                    {
                        yPosNew = gameObject.transform.position.y - _speed * _sens * Time.deltaTime;
                        gameObject.transform.position = new Vector3(gameObject.transform.position.x, yPosNew, gameObject.transform.position.z);
                    }
                }
                else
                {
                    // Worked: speed 600, _sens 1 and a 0.02 s frame lower y by 12 units.
                    yPosNew = gameObject.transform.position.y - _speed * _sens * Time.deltaTime;
                    gameObject.transform.position = new Vector3(gameObject.transform.position.x, yPosNew, gameObject.transform.position.z);
                }

                // Positive _sens falls from 1500 and ends below -1500; negative rises from -1500
                // and ends above 1500.
                if (_sens > 0)
                {
                    if (yPosNew < -1500)
                    {
                        _isFinished = true;
                        // Destroy takes effect at the end of the frame, so the magnet reset below
                        // and the collider sizing later in Update still run.
                        Destroy(gameObject);
                        //reset magnet at end of item
                        if (_itemType == ItemType.BonusMagnet)
                        {
                            // Only a downward-moving magnet bonus clears isMagnetOnScreen when it
                            // leaves; the upward exit does not.
                            GameObject canvasGame = GameObject.Find("canvas_game_2");
                            GameController gameController = canvasGame.GetComponent<GameController>();

                            gameController.isMagnetOnScreen = false;
                        }
                    }
                }
                else
                {
                    if (yPosNew > 1500)
                    {
                        _isFinished = true;
                        Destroy(gameObject);
                    }
                }
            }
            else
            {
                // Worked: _sens -1 starting at X_MAX 2600 with speed 1000 moves left 1000 units
                // per second and is removed once x drops under -2600, after about 5.2 s.
                float xValue = gameObject.transform.position.x + _speed * _sens * Time.deltaTime;
                gameObject.transform.position = new Vector3(xValue, gameObject.transform.position.y, gameObject.transform.position.z);

                if (_sens > 0)
                {
                    if (xValue > X_MAX)
                    {
                        _isFinished = true;
                        Destroy(gameObject);
                    }
                }
                else
                {
                    if (xValue < X_MIN)
                    {
                        _isFinished = true;
                        Destroy(gameObject);
                    }
                }
            }


            // Widens the collider to 400 while the character is falling (LastYPos above its
            // current y) from a point above this panda, and keeps it at about 284 otherwise; this
            // matches the stomp test in OnTriggerEnter2D.
            if (_itemType == ItemType.Panda || _itemType == ItemType.PandaFurry)
            {
                if (_character.LastYPos > _character.transform.position.y)
                {
                    if (_character.LastYPos > transform.position.y)
                    {
                        GetComponent<BoxCollider2D>().size = new Vector2(400f, 152.4341f);
                    }
                    else
                    {
                        GetComponent<BoxCollider2D>().size = new Vector2(284.0729f, 152.4341f);
                    }
                }
                else
                {
                    GetComponent<BoxCollider2D>().size = new Vector2(284.0729f, 152.4341f);
                }
            }



            // Mirror of the panda sizing for PandaDown: widened while the character rises from a
            // point below the item.
            if (_itemType == ItemType.PandaDown)
            {
                if (_character.LastYPos < _character.transform.position.y)
                {
                    if (_character.LastYPos < transform.position.y)
                    {
                        GetComponent<BoxCollider2D>().size = new Vector2(400f, 152.4341f);
                    }
                    else
                    {
                        GetComponent<BoxCollider2D>().size = new Vector2(284.0729f, 152.4341f);
                    }
                }
                else
                {
                    GetComponent<BoxCollider2D>().size = new Vector2(284.0729f, 152.4341f);
                }
            }
        }

    }

    /// <summary>
    /// Ignored once collected, for anything not tagged Character, and while the character is dead.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (_isCollected == false)
        {
            if (other.CompareTag("Character"))
            {
                GameObject player = GameObject.Find("game_player");
                PlayerController playerController = player.GetComponent<PlayerController>();

                CharacterAnimController characterController = playerController.GetComponentInChildren<CharacterAnimController>();

                if (characterController.IsDead == false)
                {
                    // A falling character whose previous y was above the panda stomps it: the
                    // player handles the top attack and Break(true) bursts the panda, skipping
                    // Collect.
                    if (_itemType == ItemType.Panda || _itemType == ItemType.PandaFurry)
                    {
                        if (characterController.LastYPos > characterController.transform.position.y)
                        {
                            if (characterController.LastYPos > transform.position.y)
                            {
                                _isMoving = false;
                                playerController.AttackCollisionByTop(_itemType, transform.position);

                                Break(true);
                                return;
                            }
                        }
                    }

                    // PandaDown is stomped from below: the character is rising and its previous y
                    // was under the item.
                    if (_itemType == ItemType.PandaDown)
                    {
                        if (characterController.LastYPos < characterController.transform.position.y)
                        {
                            if (characterController.LastYPos < transform.position.y)
                            {
                                _isMoving = false;
                                playerController.AttackCollisionByBottom(_itemType, transform.position);

                                Break(true);
                                return;
                            }
                        }
                    }

                    // Any other touch is collected here; a stomp above was broken by Break instead.
                    Collect(playerController);

                    // A PandaBad keeps moving after a touch; every other item stops.
                    if (_itemType != ItemType.PandaBad)
                        _isMoving = false;

                    // The player is told about the touch after Collect has started the item's
                    // animation.
                    playerController.Collision(_itemType, transform.position);
                }
            }
        }
    }


    /// <summary>
    /// Sets every field that Update, Collect and Break rely on, starts movement, and places the
    /// item at its start point.
    /// </summary>
    public void Initialization(ItemType itemType, ItemDirection itemDirection, int line, int sens, int speed)
    {
        _itemType = itemType;
        _itemDirection = itemDirection;
        _line = line;
        _sens = sens;
        _speed = speed;

        _isMoving = true;

        int xPos;
        int yPos;

        if (_itemDirection == ItemDirection.Vertical)
        {
            // Lanes 0 to 4 map to x -700, -350, 0, 350 and 700; any other line value falls back to
            // the middle lane, x 0.
            switch (line)
            {
                case 0:
                    xPos = -700;
                    break;
                case 1:
                    xPos = -350;
                    break;
                case 2:
                    xPos = 0;
                    break;
                case 3:
                    xPos = 350;
                    break;
                case 4:
                    xPos = 700;
                    break;
                default:
                    xPos = 0;
                    break;
            }

            yPos = _sens > 0 ? 1500 : -1500;
        }
        else
        {
            // Horizontal items enter from the side opposite their travel, so _sens 1 starts at
            // X_MIN.
            xPos = _sens > 0 ? X_MIN : X_MAX;
            yPos = _line == 0 ? Y_LINE_1 : Y_LINE_2;
        }

        int zIndex;

        // Panda kinds get z 50 and every other type z -50.
        if (_itemType == ItemType.Panda || _itemType == ItemType.PandaDown || _itemType == ItemType.PandaBad || _itemType == ItemType.PandaFurry)
        {
            zIndex = 50;
        }

        else
        {
            zIndex = -50;
        }

        gameObject.transform.position = new Vector3(xPos, yPos, zIndex);

        _clip = gameObject.GetComponentInChildren<GAF.Core.GAFMovieClip>();
        // Loops the idle sequence until a touch or Break switches it.
        _clip.setSequence("idle", true);

    }

    /// <summary>
    /// Called only from OnTriggerEnter2D after the stomp checks; it marks the item collected and
    /// picks the animation, leaving gameplay effects to PlayerController.
    /// </summary>
    private void Collect(PlayerController player)
    {
        if (!_isCollected)
        {
            _isCollected = true;

            // Against a shielded player a PandaBad breaks the shield and bursts, then
            // EndWithShield destroys it; without a shield it plays impact and End returns it to
            // idle, and since _isCollected stays true, later touches and Break calls are ignored.
            if (_itemType == ItemType.PandaBad)
            {
                if (player.Shield)
                {
                    player.BreakShield();

                    _clip.setSequence("collect", true);
                    ExplosePanda(DeadType.PandaBad, false, 0);
                    _clip.on_stop_play += EndWithShield;
                }
                else
                {
                    _clip.setSequence("impact", true);
                    _clip.on_stop_play += End;
                }
            }
            else if (_itemType == ItemType.Panda)
            {
                // Each panda kind plays collect, spawns one debris piece with isAttack false and
                // is destroyed by End when the clip stops.
                _clip.setSequence("collect", true);

                ExplosePanda(DeadType.Panda, false, 0);
                _clip.on_stop_play += End;
            }

            else if (_itemType == ItemType.PandaDown)
            {
                _clip.setSequence("collect", true);
                ExplosePanda(DeadType.PandaDown, false, 0);
                _clip.on_stop_play += End;
            }

            else if (_itemType == ItemType.PandaFurry)
            {
                _clip.setSequence("collect", true);
                ExplosePanda(DeadType.PandaFurry, false, 0);
                _clip.on_stop_play += End;
            }

            else
            {
                // Remaining types, such as coins and bonuses, just play collect and are destroyed
                // by End.
                _clip.setSequence("collect", true);
                _clip.on_stop_play += End;
            }
        }
    }

    /// <summary>
    /// Destroys or bursts an item that has not been collected yet. withParticles only controls the
    /// debris; the item is removed either way, except a PandaBad once the mode has ended, which
    /// returns to idle.
    /// </summary>
    public void Break(bool withParticles)
    {
        GameObject canvasGame = GameObject.Find("canvas_game_2");
        GameController gameController = canvasGame.GetComponent<GameController>();

        if (!_isCollected)
        {
            // Coins are removed at once; End destroys at the end of the frame, so the debris below
            // still spawns at the coin's position.
            if (_itemType == ItemType.Coin || _itemType == ItemType.CoinX2)
            {
                _isCollected = true;

                End(null);

                if (withParticles)
                {
                    // Four debris pieces with alternating sign and ids 0 to 3; the other values
                    // differ per piece.
                    ExploseParticles(DeadType.Coins, 1, 500, 2000, 800, 0);
                    ExploseParticles(DeadType.Coins, -1, 400, 2500, 700, 1);
                    ExploseParticles(DeadType.Coins, 1, 600, 3500, 500, 2);
                    ExploseParticles(DeadType.Coins, -1, 700, 3000, 600, 3);
                }
            }

            else if (_itemType == ItemType.Coin2)
            {
                // Coin2 matches Coin but with its own debris values.
                _isCollected = true;

                End(null);

                if (withParticles)
                {
                    ExploseParticles(DeadType.Coins2, 1, 500, 3000, 800, 0);
                    ExploseParticles(DeadType.Coins2, -1, 500, 3000, 700, 1);
                    ExploseParticles(DeadType.Coins2, 1, 800, 4000, 500, 2);
                    ExploseParticles(DeadType.Coins2, -1, 800, 4000, 600, 3);
                }
            }

            else if (_itemType == ItemType.BonusShield)
            {
                // Shield and magnet bonuses ignore withParticles: they play broken, and End
                // destroys them when the clip stops.
                _isCollected = true;

                _clip.setSequence("broken", true);
                _clip.on_stop_play += End;
            }

            else if (_itemType == ItemType.BonusMagnet)
            {
                _isCollected = true;

                _clip.setSequence("broken", true);
                _clip.on_stop_play += End;
            }

            else if (_itemType == ItemType.BonusFever)
            {
                // Fever and furry bonuses are removed at once with three debris pieces, ids 0 to
                // 2.
                _isCollected = true;

                End(null);

                if (withParticles)
                {
                    ExploseParticles(DeadType.Fever, 1, 500, 2000, 800, 0);
                    ExploseParticles(DeadType.Fever, -1, 400, 2500, 700, 1);
                    ExploseParticles(DeadType.Fever, 1, 600, 3500, 500, 2);
                }
            }

            else if (_itemType == ItemType.BonusFurry)
            {
                _isCollected = true;

                End(null);

                if (withParticles)
                {
                    ExploseParticles(DeadType.Furry, 1, 500, 2000, 800, 0);
                    ExploseParticles(DeadType.Furry, -1, 400, 2500, 700, 1);
                    ExploseParticles(DeadType.Furry, 1, 600, 3500, 500, 2);
                }
            }

            else if (_itemType == ItemType.Panda)
            {
                // Stomped or broken pandas stop and spawn debris with isAttack true, which flips
                // the sign passed to the debris.
                _isCollected = true;
                _isMoving = false;

                if (withParticles)
                {
                    ExplosePanda(DeadType.Panda, true, 0);
                }

                _clip.setSequence("collect", true);
                _clip.on_stop_play += End;
            }

            else if (_itemType == ItemType.PandaDown)
            {
                _isCollected = true;
                _isMoving = false;

                if (withParticles)
                {
                    ExplosePanda(DeadType.PandaDown, true, 0);
                }

                _clip.setSequence("collect", true);
                _clip.on_stop_play += End;
            }

            else if (_itemType == ItemType.PandaBad)
            {
                // Once the mode has ended, a PandaBad stays uncollected and moving, so it can be
                // hit again later.
                if (gameController.isModeEnded)
                {
                    _clip.setSequence("impact", true);
                    _clip.on_stop_play += End; //normal
                }
                else
                {
                    // Before the mode ends, a PandaBad bursts and EndWithMode destroys it.
                    _isCollected = true;
                    _isMoving = false;

                    if (withParticles)
                    {
                        ExplosePanda(DeadType.PandaBad, true, 0);
                    }

                    _clip.setSequence("collect", true);
                    _clip.on_stop_play += EndWithMode;
                }
            }

            else if (_itemType == ItemType.PandaFurry)
            {
                // PandaFurry spawns two debris pieces, ids 0 and 1, that receive opposite signs in
                // ExplosePanda.
                _isCollected = true;
                _isMoving = false;

                if (withParticles)
                {
                    ExplosePanda(DeadType.PandaFurry, true, 0);
                    ExplosePanda(DeadType.PandaFurry, true, 1);
                }

                _clip.setSequence("collect", true);
                _clip.on_stop_play += End;
            }
        }
    }

    /// <summary>
    /// Stop handler for most sequences; Break also calls it directly with null for coins and the
    /// fever and furry bonuses.
    /// </summary>
    private void End(GAFInternal.Core.IGAFMovieClip clip)
    {
        GameObject canvasGame = GameObject.Find("canvas_game_2");
        GameController gameController = canvasGame.GetComponent<GameController>();

        // A PandaBad goes back to idle instead of being destroyed, both after the unshielded touch
        // and after the impact once the mode has ended.
        if (_itemType == ItemType.PandaBad)
        {
            _clip.setSequence("idle", true);
        }
        else
        {
            _isFinished = true;
            Destroy(gameObject);
        }

    }

    /// <summary>
    /// Destroys the PandaBad after the shield burst; other types are left alone.
    /// </summary>
    private void EndWithShield(GAFInternal.Core.IGAFMovieClip clip)
    {
        if (_itemType == ItemType.PandaBad)
        {
            _isFinished = true;
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Destroys the PandaBad after it is broken before the mode ends.
    /// </summary>
    private void EndWithMode(GAFInternal.Core.IGAFMovieClip clip)
    {
        if (_itemType == ItemType.PandaBad)
        {
            _isFinished = true;
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Spawns one prefabDead at the item's position under the same parent, so it outlives the
    /// item's Destroy, and passes _sens, negated when isAttack is true.
    /// </summary>
    private void ExplosePanda(DeadType deadType, bool isAttack, int id)
    {
        GameObject deadObject = Instantiate(prefabDead);
        DeadController deadController = deadObject.GetComponentInChildren<DeadController>();
        deadObject.transform.position = gameObject.transform.position;
        deadObject.transform.parent = transform.parent;

        // For PandaFurry, id 1 gets the opposite sign of id 0: with _sens 1 and isAttack true, id
        // 0 gets -1 and id 1 gets 1.
        if (deadType == DeadType.PandaFurry)
        {
            if (id == 0)
                deadController.Init(deadType, isAttack ? -_sens : _sens, id);
            else
                deadController.Init(deadType, isAttack ? _sens : -_sens, id);
        }
        else
        {
            deadController.Init(deadType, isAttack ? -_sens : _sens, id);
        }
    }

    /// <summary>
    /// Same spawning as ExplosePanda, but it passes the caller's values straight to InitWithValues
    /// instead of deriving the sign from _sens.
    /// </summary>
    private void ExploseParticles(DeadType deadType, int sens, int dx, int dy, int dr, int id)
    {
        GameObject deadObject = Instantiate(prefabDead);
        DeadController deadController = deadObject.GetComponentInChildren<DeadController>();
        deadObject.transform.position = gameObject.transform.position;
        deadObject.transform.parent = transform.parent;

        deadController.InitWithValues(deadType, sens, dx, dy, dr, id);
    }
}
