/*
 * On-screen touch button that forwards pointer events for its chosen MouseOverType to the
 * GameController. Entering the button fires left or right once and sets a hover flag. While the
 * flag is set, Update repeats left, right or stomp: every frame when the controls setting is 0,
 * otherwise every ACTION_DELAY seconds. Jump, stomp and shield fire on press, and releasing ends
 * the jump. A shared lock flag blocks every handler and Update, and the in-game flag fades the
 * button image toward alpha 0.2.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * Controlle de touche des boutons sur l'ecran que appuie quand on touch l'ecran a manette 
 * */
public class Controls : MonoBehaviour
{
    /// <summary>
    /// Repeat interval in seconds for the delayed scheme: 0.2 gives at most five repeats per
    /// second.
    /// </summary>
    private const float ACTION_DELAY = 0.2f;
    /// <summary>
    /// Static, so all buttons share the same fade target.
    /// </summary>
    private static Color _colorAlpha = new Color(1f, 1f, 1f, 0.2f);

    public enum MouseOverType
    {
        ActionLeft,
        ActionRight,
        ActionTop,
        ActionBottom,
        ActionShield
    }

    public MouseOverType mouseOverType;
    public bool IsMouseOver
    {
        get { return _isMouseOver; }
    }
    public GameController gameController;
    public Material whiteMaterial;

    private bool _isMouseOver;
    private float _delay;

    private Image image;

    /// <summary>
    /// Backing field for both IsLockedForTuto and IsLocked; while true, Update and all four
    /// handlers do nothing.
    /// </summary>
    private bool _isLocked = false;
    public bool IsLockedForTuto
    {
        // Locking removes the material and dims the image to alpha 0.7; unlocking restores
        // whiteMaterial at full alpha. Clearing hover stops a repeat that began before the change.
        set
        {
            _isLocked = value;

            _isMouseOver = false;
            if (image)
            {
                image.material = value ? null : whiteMaterial;
                image.color = new Color(1, 1, 1, value ? 0.7f : 1);
            }
        }
        get
        {
            return _isLocked;
        }
    }

    public bool IsLocked
    {
        // Removes the material and dims the image to 0.7 whether value is true or false.
        set
        {
            _isLocked = value;

            _isMouseOver = false;
            if (image)
            {
                image.material = null;
                image.color = new Color(1, 1, 1, 0.7f);
            }
        }
        get
        {
            return _isLocked;
        }
    }

    private bool _isInGame = false;
    public bool IsInGame
    {
        get
        {
            return _isInGame;
        }
        set
        {
            // Acts only on a change of value; leaving the game resets alpha to 0.7, so the fade
            // starts again from there next time.
            if (_isInGame != value)
            {
                _isInGame = value;
                if (!_isInGame)
                {
                    image.color = new Color(1, 1, 1, 0.7f);
                }
            }
        }
    }

    private void Awake()
    {
        GameObject go = gameObject.transform.GetChild(0).gameObject;
        if (go)
        {
            image = go.GetComponent<Image>();
        }
    }

    private bool _isNewControls;
    private void OnEnable()
    {
        _isMouseOver = false;

        // Clearing hover stops a re-enabled button from resuming an old repeat. A setting of 0
        // selects per-frame repeats; any other value selects delayed repeats.
        _isNewControls = (Singleton<GameMain>.Instance.config.playerPrefsKeyControls == 0) ? true : false;
    }

    private void Update()
    {
        if (!_isLocked)
        {
            if (_isInGame)
            {
                // Each frame the lerp closes a deltaTime×0.5 share of the gap, e.g. about 0.8% at
                // 60 fps, so alpha only approaches 0.2; the 0.21 check stops updating once it is
                // close.
                if (image.color.a > 0.21)
                {
                    image.color = Color.Lerp(image.color, _colorAlpha, Time.deltaTime * 0.5f);
                }
            }

            if (_isMouseOver)
            {
                // Calls the action once every frame while hovered; Shield has no case, so it never
                // repeats.
                if (_isNewControls)
                {
                    switch (mouseOverType)
                    {
                        case MouseOverType.ActionLeft:
                            gameController.LeftClick();
                            break;
                        case MouseOverType.ActionRight:
                            gameController.RightClick();
                            break;
                        case MouseOverType.ActionTop:
                            // jump only once
                            break;
                        case MouseOverType.ActionBottom:
                            gameController.StompClick();
                            break;
                    }
                }
                else
                {
                    // At 60 fps this fires about every 12 frames. Setting the delay to 0 rather
                    // than subtracting drops the leftover time.
                    _delay += Time.deltaTime;
                    if (_delay >= ACTION_DELAY)
                    {
                        _delay = 0;
                        switch (mouseOverType)
                        {
                            case MouseOverType.ActionLeft:
                                gameController.LeftClick();
                                break;
                            case MouseOverType.ActionRight:
                                gameController.RightClick();
                                break;
                            case MouseOverType.ActionTop:
                                // jump only once
                                break;
                            case MouseOverType.ActionBottom:
                                gameController.StompClick();
                                break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The immediate call here comes before any Update repeat. In the delayed scheme, resetting the
    /// delay makes the first repeat wait a full ACTION_DELAY.
    /// </summary>
    public void OnMouseEnterAction()
    {
        if (!_isLocked)
        {
            _isMouseOver = true;

            if (!_isNewControls)
            {
                _delay = 0;
            }

            switch (mouseOverType)
            {
                case MouseOverType.ActionLeft:
                    gameController.LeftClick();
                    break;
                case MouseOverType.ActionRight:
                    gameController.RightClick();
                    break;
                case MouseOverType.ActionTop:
                    break;
                case MouseOverType.ActionBottom:
                    break;
            }
        }
    }

    public void OnMouseExitAction()
    {
        if (!_isLocked)
        {
            _isMouseOver = false;
        }
    }

    /// <summary>
    /// One-shot actions on press; left and right act through enter and hover instead.
    /// </summary>
    public void OnMouseDownAction()
    {
        if (!_isLocked)
        {
            switch (mouseOverType)
            {
                case MouseOverType.ActionLeft:
                    break;
                case MouseOverType.ActionRight:
                    break;
                case MouseOverType.ActionTop:
                    gameController.JumpClick();
                    break;
                case MouseOverType.ActionBottom:
                    gameController.StompClick();
                    break;
                case MouseOverType.ActionShield:
                    gameController.BtnSheildClick();
                    break;
            }
        }
    }

    /// <summary>
    /// Ends the jump that OnMouseDownAction started for the top button.
    /// </summary>
    public void OnMouseUpAction()
    {
        if (!_isLocked)
        {
            switch (mouseOverType)
            {
                case MouseOverType.ActionLeft:
                    break;
                case MouseOverType.ActionRight:
                    break;
                case MouseOverType.ActionTop:
                    gameController.StopJump();
                    break;
                case MouseOverType.ActionBottom:
                    break;
            }
        }
    }
}
