/*
 * Drives the hero's physics and GAF animation together. Jump, double jump, stomp, attack, collect,
 * side moves, death and respawn each set the Rigidbody2D state and a named sequence, which
 * SetSequenceAnim mirrors to the skin. Update tracks falling and keeps GameController.IsJumping in
 * step, and landing happens on collision with the game_support objects. StopPlayAnim chains
 * one-shot sequences back to "fly" or "idle", and clip frame triggers start a camera shake and
 * report the end of the death animation to PlayerController.
 */
using UnityEngine;
using System.Collections;
using GAF.Core;
using GAF;
using GAFInternal.Core;


public class CharacterAnimController : MonoBehaviour
{
    /// <summary>
    /// Upward speed of a jump from the ground; the double jump uses 5300 and the pending-request
    /// boost in Update uses 4300.
    /// </summary>
    private const int Y_JUMP_FORCE = 3800;
    public AudioClip    landingSound, jumpSound, stompSound;

    private PlayerController _player;
    private Rigidbody2D _characterRigidBody;
    private GameController _gameController;
    private GAFMovieClip _clip;
    /// <summary>
    /// The double jump clears this flag, and landing or ResetSpeed sets it again, so only one air
    /// jump is possible per landing.
    /// </summary>
    private bool _canJump;
    private bool _isLoading;

    private bool _isGrounded;
    public bool IsGrounded {
        get { return _isGrounded; }
    }

    private bool _isFalling;
    public bool IsFalling {
        get { return _isFalling; }
    }

    private bool _isDashingDown;
    public bool IsDashingDown {
        get { return _isDashingDown; }
    }

    private bool _isDead;
    public bool IsDead {
        get { return _isDead; }
    }

    private bool _isMoving;
    public bool IsMoving {
        get { return _isMoving; }
    }

    /// <summary>
    /// Captured in Start and used as the reference height for stomping, the new-controls lock band
    /// and respawn.
    /// </summary>
    private Vector3 _initPosition;


    private float _newYPos;
    /// <summary>
    /// Holds the previous frame's height, because Update copies _newYPos here before storing the
    /// current height.
    /// </summary>
    private float _lastYPos;
    public float LastYPos {
        get { return _lastYPos; }
    }

    private bool _canMoveRL;
    public bool CanMoveRL {
        get { return _canMoveRL; }
        set { _canMoveRL = value; }
    }

    private CharacterSkinController _skin;
    private bool _isNewControls;
    private bool _canPlayStompSound;

    /// <summary>
    /// ResizeHat sets this during frames 114 to 120 of "dead", and only Reset clears it.
    /// </summary>
    private bool _canResize;
    public bool CanResize {
        get { return _canResize; }
    }



    void Start()
    {
        this._player                = GetComponentInParent<PlayerController>();
        this._skin                  = GetComponent<CharacterSkinController>();
        this._characterRigidBody    = GetComponent<Rigidbody2D>();
        this._gameController        = base.gameObject.GetComponentInParent<GameController>();
        this._clip                  = GetComponentInChildren<GAFMovieClip>();
        this._clip.setSequence("idle", true);
        this._clip.on_stop_play += StopPlayAnim;

        // Frame 84 starts the camera shake, and frames 130 and 228 both call EndDeadAnim.
        this._clip.addTrigger(ShakeScreen, 84);
        this._clip.addTrigger(EndDeadAnim, 130);
        this._clip.addTrigger(EndDeadAnim, 228);
        
        this._initPosition  = transform.position;
        this._canJump       = true;
        this._isGrounded    = true;
        this._isFalling     = false;
        this._isDashingDown = false;
        this._isDead        = false;
        this._canResize     = false;
        this._canMoveRL     = true;
    }

    void OnEnable() {
        // Read only in OnEnable, so a change to ppKeyControls applies the next time the object is
        // enabled; any value other than 0, including the default 1, selects the new controls.
        _isNewControls = (HelperPlayerPrefs.GetInt("ppKeyControls", 1) == 0) ? false : true;
        _canPlayStompSound = true;
    }

    void Update()
    {
        if (!_isDead)
        {
            _lastYPos   = _newYPos;
            _newYPos    = transform.position.y;

            // Falling is detected only at a downward speed below -1500 and stays latched until
            // landing. Attack and move sequences keep playing, and a stomp keeps its dash
            // sequence.
            if (_characterRigidBody.velocity.y < -1500 && !_isFalling) {
                _isFalling = true;
                if (_clip.currentSequence.name.CompareTo("attack") != 0 && _clip.currentSequence.name.CompareTo("move") != 0) {
                    if (!_isDashingDown) this.SetSequenceAnim("fall", true);
                }
            }

            // Below -1850 the hero counts as having dropped out of the screen.
            if (transform.position.y <= -1850)
                _player.DeadOutOfScreen();

            // While grounded, the combo resets and any pending jump request is cleared every
            // frame.
            if (_isGrounded) {
                _player.ResetCombo();
                _gameController.IsJumping = 0;
            }

            // A pending request (IsJumping 1) waits while the hero is at or below -400. In the
            // first frame above -400, velocity is set to 4300 if an air jump remains, and the
            // request is then cleared.
            if (!_isDashingDown) {
                if (_gameController.IsJumping == 1) {     
                    if (transform.position.y > -400 && _canJump)
                        _characterRigidBody.velocity = new Vector2(_characterRigidBody.velocity.x, 4300);
                }
                if (transform.position.y > -400) {
                    _gameController.IsJumping = 0;
                }
            }

            // new controls
            if (_isNewControls) {
                // With the new controls, side moves are locked in a band below the start height;
                // for a start y of -600, the lock applies strictly between -950 and -625.
                if (transform.position.y < _initPosition.y - 25 && transform.position.y > _initPosition.y - 350) {
                    _canMoveRL = false; 
                } else {
                    _canMoveRL = true; 
                }
            }
        }

        // This check runs even after death, so frames 114 to 120 of "dead" still set CanResize.
        if (_clip.currentSequence.name.CompareTo("dead") == 0) {
            if (_clip.internalFrameNumber >= 114 && _clip.internalFrameNumber <= 120) { 
                ResizeHat();
            }
        }
    }


    void ResizeHat() {
        _canResize =

         true;
    }


    void OnCollisionEnter2D(Collision2D collision)
    {
        if (!_isDead && _isFalling) {
            // A landing counts only when the hero is latched as falling and touches one of the
            // five support objects, matched by name.
            if (collision.gameObject.name == "game_support_0" || collision.gameObject.name == "game_support_1" ||
                collision.gameObject.name == "game_support_2" || collision.gameObject.name == "game_support_3" || collision.gameObject.name == "game_support_4") {
                _characterRigidBody.velocity = Vector2.zero;
                // A contact above -652 snaps the hero to -651, so every landing ends at the same
                // height.
                if (transform.position.y > -652) transform.position = new Vector2(transform.position.x, -651);
                _canJump = true;
                _isGrounded = true;
                _isFalling = false;
                _isDashingDown = false;
                _canPlayStompSound = true;
                SetSequenceAnim("landing", true);
                SoundManager.Instance.PlaySound(landingSound, 0.1f);
            }
        }
    }

    void OnCollisionStay2D(Collision2D collision)
    {
    }

    IEnumerator ReactivateCollision(Collision2D collision, float delay) {
        yield return new WaitForSeconds(delay);
        Physics2D.IgnoreCollision(collision.collider, GetComponent<Collider2D>(), false);
    }


    public bool Jump()
    {
        if (!_isDead)
        {
            // A ground jump needs IsJumping to be 1. In the air, the single double jump is used,
            // and it adds 1 to mission entries 23 and 24.
            if (_isGrounded) {
                if (_gameController.IsJumping == 1) {
                    SoundManager.Instance.PlaySound(jumpSound, 0.6f);
                    _characterRigidBody.velocity    = new Vector2(_characterRigidBody.velocity.x, Y_JUMP_FORCE); // 3800
                    _isGrounded     = false;
                    _isFalling      = false;
                    _isDashingDown  = false;
                    SetSequenceAnim("take-off", true);
                    return true;
                }
            } else if (!_isGrounded && _canJump) {
                SoundManager.Instance.PlaySound(jumpSound, 0.6f);
                _characterRigidBody.velocity    = new Vector2(_characterRigidBody.velocity.x, 5300);
                _canJump        = false;
                _isFalling      = false;
                _isDashingDown  = false;
                SetSequenceAnim("take-off", true);
                
                _gameController.AddValueForMission(23, 1);
                _gameController.AddValueForMission(24, 1);
            }
        }
        // Only a ground jump returns true; a double jump also returns false.
        return false;
    }


    public bool Stomp()
    {
        if (!_isDead)
        {
            // A stomp works only above the start height. It zeroes horizontal speed and drops at
            // -11400. Its sound plays once, until landing or ResetSpeed re-arms it.
            if (transform.position.y > _initPosition.y) {
                _characterRigidBody.velocity   = new Vector2(0, -11400);
                _isDashingDown                 = true;
                SetSequenceAnim("dash", true);
                if (_canPlayStompSound) {
                    SoundManager.Instance.PlaySound(stompSound);
                    _canPlayStompSound = false;
                }
                return true;
            }
        }
        return false;
    }


    public void Attack()
    {
        if (!_isDead) SetSequenceAnim("attack", true);
    }


    public void Dead(bool collision)
    {
        if (!_isDead)
        {
            // _isDead blocks every other action; _isLoading is cleared later by Loader.
            _isDead = true;
            _isDashingDown = false;
            _isLoading = true;

            transform.position = new Vector3(
                transform.position.x,
                transform.position.y,
                -100
            );
            // The death sequences play at 40 fps: "dead" after a collision and "dead2" otherwise.
            // Sleep then stops simulating the body.
            _clip.settings.targetFPS = 40;
            
            if (collision) SetSequenceAnim("dead", true);
            else           SetSequenceAnim("dead2", true);
        
            _characterRigidBody.Sleep();
        }
    }


    public void Reset()
    {
        _canResize      = false;
        _isDead         = false;
        _isDashingDown  = false;

        // Unless this is a revive, Y stays frozen until Loader, one second later, replaces the
        // constraint with rotation-only freezing.
        if (!_gameController.isRevive) _characterRigidBody.constraints = RigidbodyConstraints2D.FreezePositionY;
        // Respawns 300 units above the start position.
        transform.position = new Vector3(
            _initPosition.x,
            _initPosition.y + 300,
            _initPosition.z
        );
        _characterRigidBody.WakeUp();
        SetSequenceAnim("idle", true);
        _clip.play();

        // Invoke finds the method by name, so renaming Loader would stop the constraints from
        // being released.
        Invoke("Loader", 1f);
    }


    public void Loader()
    {
        Debug.Log("Finish loading...");
        _isLoading = false;
        _characterRigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;

        // A hero still below -652 after the delay is lifted by 300.
        if (transform.position.y < -652) { 
            Debug.Log("Saving bounderies...");
            transform.position = new Vector3(
                transform.position.x,
                transform.position.y + 300,
                transform.position.z
            );
        }
    }


    public void ResetSpeed()
    {
            // Gives a small upward push of 2500 and re-arms the double jump and the stomp sound.
            _characterRigidBody.velocity    = new Vector2(0, 2500);
            SetSequenceAnim("idle", true);
            _isDashingDown  = false;
            _canJump        = true;
            _canPlayStompSound = true;
    }


    public void Collect()
    {
        if (!_isDead) SetSequenceAnim("collect", true);
    }


    public void MoveRightLeft()
    {
        if (!_isDead) {
            // New controls play "move3" at 60 fps on the ground, or "move" from frame 177 at 40
            // fps in the air, and do not interrupt a stomp. Old controls always play "move".
            if (_isNewControls) {
                if (_isGrounded) {
                    SetSequenceAnim("move3", true);
                    _clip.settings.targetFPS = 60;
                    _isMoving = true;
                } else if (!_isDashingDown) {
                    SetSequenceAnim("move", true);
                    _clip.settings.targetFPS = 40;
                    _clip.gotoAndPlay(177);
                    _isMoving = true;
                }
            } else {
                SetSequenceAnim("move", true);
                _isMoving = true;
            }
        }
    }
    

    /// <summary>
    /// Every sequence change goes through here, so the skin controller always receives the same
    /// sequence name as the clip.
    /// </summary>
    void SetSequenceAnim(string sequenceName, bool playImmediately)
    {
        _clip.setSequence(sequenceName, playImmediately);
        _skin.UpdateAnim(sequenceName);
    }
    

    void StopPlayAnim(IGAFMovieClip clip)
    {
        // After death nothing is chained, so the death sequences are never replaced from here.
        if (!_isDead) {
            uint sequenceIndex  = clip.getCurrentSequenceIndex();
            string sequenceName = clip.sequenceIndexToName(sequenceIndex);
            if (sequenceName.CompareTo("take-off") == 0) {
                SetSequenceAnim("fly", true);
            } else if (sequenceName.CompareTo("landing") == 0) {
                SetSequenceAnim("idle", true);
            } else if (sequenceName.CompareTo("attack") == 0) {
                SetSequenceAnim("idle", true);
            } else if (sequenceName.CompareTo("collect") == 0) {
                SetSequenceAnim("idle", true);
            } else if (sequenceName.CompareTo("move") == 0) {
                _isMoving = false;
                SetSequenceAnim("idle", true);
            } else if (sequenceName.CompareTo("move3") == 0) {
                // "move3" raised the clip to 60 fps, so this returns it to 40.
                _clip.settings.targetFPS = 40;
                _isMoving = false;
                SetSequenceAnim("idle", true);
            }
        }
    }
    

    void EndDeadAnim (GAFBaseClip clip)
    {
        // Stops the clip before reporting the finished death to PlayerController.
        _clip.stop();
        _player.DeadCompleted();
    }


    void ShakeScreen (GAFBaseClip clip)
    {
        // Half a second of shake with up to 20 units of horizontal offset.
        StartCoroutine(Shake(0.5f, 20.0f));
    }


    IEnumerator Shake (float duration, float magnitude) {
        float elapsed = 0.0f;
        Vector3 originalCamPos = Camera.main.transform.position;

        while (elapsed < duration) {
            elapsed += Time.deltaTime;   
            float percentComplete = elapsed / duration;         
            // The damper stays 1 for the first 75 percent and then falls linearly to 0; at 80
            // percent it is 1 - (3.2 - 3) = 0.8.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
            
            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;
            x *= magnitude * damper;
            y *= magnitude * damper;
            
            // Only x is randomised, and it is set as an offset around 0 rather than around the
            // original x; y follows the camera's current value and z is held.
            Camera.main.transform.position = 
                new Vector3(x, 
                            Camera.main.transform.position.y, 
                            originalCamPos.z);
            
            yield return null;
        }
        
        // Restores the original x and z after the shake, leaving y as the camera has it.
        Camera.main.transform.position = 
            new Vector3(originalCamPos.x, 
                        Camera.main.transform.position.y, 
                        originalCamPos.z);
    }
}
