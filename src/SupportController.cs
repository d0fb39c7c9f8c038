/*
 * Shows and hides a support platform through one GAF clip whose sequences are chosen by name.
 * Frame triggers at 97 and 135 end the hide and the appear animations. Hide and Display toggle the
 * collider and set isReset, which stays true until one second after a display completes. The
 * trigger callbacks either deactivate the object or return the clip to a stopped warning sequence.
 */
using UnityEngine;
using GAF.Core;

public class SupportController : MonoBehaviour
{
    #region attributes
    private BoxCollider2D _supportBoxCollider;
    private GAFMovieClip _clip;
    private Vector3 _initPosition;

    public bool isReset;
    bool _isHide;
    bool _isAppear;
    #endregion

    #region functions
    // Use this for initialization
    void Start()
    {
        _initPosition = transform.position;
        _supportBoxCollider = GetComponent<BoxCollider2D>();
        _clip = GetComponentInChildren<GAFMovieClip>();
        _clip.gotoAndStop(1);
        // Both triggers are registered once here and stay in place for every later Hide and
        // Display.
        _clip.addTrigger(EndHide, 97);
        _clip.addTrigger(EndDisplay, 135);
    }

    // Update is called once per frame
    void Update()
    {
    }
    #endregion

    #region public functions
    public void Warning()
    {
        _clip.setSequence("warning", true);
    }

    public void Hide()
    {
        _supportBoxCollider.enabled = false;
        isReset = true;
        _isHide = true;
        // The platform snaps back to the position recorded in Start before the hide animation
        // plays.
        transform.position = _initPosition;
        _clip.setSequence("disparition", true);
    }

    void EndHide(GAFInternal.Core.GAFBaseClip clip)
    {
        _isHide = false;
        gameObject.SetActive(false);
    }

    public void Display(bool withAnim)
    {
        _supportBoxCollider.enabled = true;
        gameObject.SetActive(true);
        isReset = true; //reset a true pour eviter la courutine, a remettre a false dans l'evnt a la fin de l'anim
        //et d'empecher au joueur de bouger jusqu'à la fin de l'apparition

        if (withAnim)
        {
            _clip.setSequence("apparition", true);
            _isAppear = true;
        }
        else
        {
            /* Si le player a fail l'environnement Rain alors que le support 
             * etait en train de disparaitre, l'appel de disparait sera appelé pendant 
             * la transition entre warning et apparition puisqu'on attend EndAnim() pour le reapparaitre
             * 
             * Si le player a fail l'environnement Snow alors que le support 
             * etait en train d'apparaitre, l'appel de disparait sera appelé pendant 
             * l'apparition du support avec le frame 135 comme callback appelé.
             * 
             * Il faut appeler le EndAnim si l'animation est a l'etat disparition pour le sortir de l'animation 
             */
            if (_isHide && (_clip.currentFrameNumber > 65) && (_clip.currentFrameNumber < 97))
            {
                Debug.Log("Didn't finish Hide animation at frame : " + _clip.currentFrameNumber);
                _clip.reload();
            }
            if (_isAppear && (_clip.currentFrameNumber > 97) && (_clip.currentFrameNumber < 135))
            {
                Debug.Log("Didn't finish the Appear animation at frame : " + _clip.currentFrameNumber);
                _clip.reload();
            }
            // EndDisplay ignores its argument, so calling it with null has the same effect as the
            // frame-135 trigger.
            EndDisplay(null);
        }
    }

    void EndDisplay(GAFInternal.Core.GAFBaseClip clip)
    {
        _clip.setSequence("warning", true);
        _clip.stop();
        isReset = true;
        _isAppear = false;
        _isHide = false;
        // Invoke finds EndReset by name, so renaming that method would leave isReset stuck at
        // true. Otherwise it stays true for one second after each display.
        Invoke("EndReset", 1);
    }

    void EndReset()
    {
        isReset = false;
    }

    #endregion
}
