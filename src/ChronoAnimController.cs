/*
 * Plays the timer pickup's "idle1" sequence and destroys the object when the clip reaches frame
 * 43.
 */
using UnityEngine;
using GAF.Core;
using GAF;
using GAFInternal.Core;

public class ChronoAnimController : MonoBehaviour
{
    void Start()
    {
        GAFMovieClip _clip = GetComponentInChildren<GAFMovieClip>();
        _clip.setSequence("idle1", true);
        _clip.addTrigger(AnimCompleted, 43);
    }


    void AnimCompleted(GAFBaseClip clip)
    {
        Destroy(this.gameObject);
    }
}
