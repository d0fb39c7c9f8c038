/*
 * Plays a child GAF clip each time the object is enabled. At its last frame, the clip either
 * deactivates the object for reuse or destroys it.
 */
using UnityEngine;
using GAF.Core;

public class SimpleAnimController : MonoBehaviour {
    private GAFMovieClip _clip;
    public bool reusable = true;
	// Use this for initialization
	void Awake () {
        _clip = GetComponentInChildren<GAFMovieClip>();
        _clip.gotoAndStop(0);
        // reusable is read only here in Awake, so changing it later does not change which trigger
        // fires.
        if (reusable)
            _clip.addTrigger(EndAnim, _clip.getFramesCount());
        else
            _clip.addTrigger(DestroyAnim, _clip.getFramesCount());
	}

    //Pour les animations qui utilisent le meme objet
    void OnEnable()
    {
        _clip.play();
    }

    //Les animations en cours meurent
    private void EndAnim(GAFInternal.Core.GAFBaseClip clip)
    {
        gameObject.SetActive(false);
        _clip.stop();
    }

    //Les animations en cours meurent
    private void DestroyAnim(GAFInternal.Core.GAFBaseClip clip)
    {
        Destroy(_clip);
        Destroy(gameObject);
        _clip = null;
    }
}
