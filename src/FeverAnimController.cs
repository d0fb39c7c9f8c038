/*
 * Plays a GAF clip each time the object is enabled and deactivates the object at the clip's last
 * frame. Awake rewinds to frame 0 and registers the end trigger once.
 */
using UnityEngine;
using GAFInternal.Core;

/**
 * Affichage des animations : ecran fever
 * */
public class FeverAnimController : MonoBehaviour
{
    private GAF.Core.GAFMovieClip _clip;
    private void Awake()
    {
        _clip = GetComponentInChildren<GAF.Core.GAFMovieClip>();
        _clip.gotoAndStop(0);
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
}
