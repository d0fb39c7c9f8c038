/*
 * Plays a GAF clip each time the object is enabled, plays furryPunchSound through SoundManager at
 * frame 22, and deactivates the object at the last frame. Awake rewinds to frame 0 and registers
 * both triggers once.
 */
using UnityEngine;
using GAFInternal.Core;

/**
 * Affichage des animations sur le coup de poing : fever ? powerup ?
 * */
public class FurryAnimController : MonoBehaviour
{
    public AudioClip furryPunchSound;

    private GAF.Core.GAFMovieClip _clip;

    private void Awake()
    {
        _clip = GetComponentInChildren<GAF.Core.GAFMovieClip>();
        _clip.gotoAndStop(0);
        _clip.addTrigger(PlaySound, 22);
        _clip.addTrigger(EndAnim, _clip.getFramesCount());
    }

    private void OnEnable()
    {
        _clip.play();
    }

    private void EndAnim(GAFBaseClip clip)
    {
        gameObject.SetActive(false);
        _clip.stop();
    }

    private void PlaySound(GAFBaseClip clip)
    {        
        Singleton<SoundManager>.Instance.PlaySound(furryPunchSound);
    }
}
