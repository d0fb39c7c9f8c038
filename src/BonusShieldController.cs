/*
 * Plays the shield bonus animation. A "collect" sequence hands over to "idle" when it stops. Once
 * outside code calls Break, a "broken" sequence plays, and its end destroys the object. Break also
 * stops the second sound loop, plays the shield-off sound, and 0.15 s later spawns four
 * break-effect pieces from prefabDead.
 */
using UnityEngine;
using GAF.Core;
using GAF;
using GAFInternal.Core;

public class BonusShieldController : MonoBehaviour
{
    public GameObject prefabDead;
    
    public AudioClip shieldOffSound;

    private GAFMovieClip _clip;


    void Start()
    {
        _clip = GetComponentInChildren<GAFMovieClip>();
        _clip.setSequence("collect", true);
        _clip.on_stop_play += StopPlayAnim;
    }


    void StopPlayAnim(IGAFMovieClip clip)
    {
        uint sequenceIndex = clip.getCurrentSequenceIndex();
        string sequenceName = clip.sequenceIndexToName(sequenceIndex);
        if (sequenceName.CompareTo("collect") == 0) clip.setSequence("idle", true);
        else if (sequenceName.CompareTo("broken") == 0) Destroy(this.gameObject);
    }


    public void MoveRightLeft()
    {

    }


    public void Break()
    {
        _clip.setSequence("broken", true);
        // Invoke finds the method by its name string, so renaming DisplayParticles would silently
        // drop the effect.
        Invoke("DisplayParticles", 0.15f);
        SoundManager.Instance.StopSoundLoop2();
        SoundManager.Instance.PlaySound(shieldOffSound);
    }


    void DisplayParticles() {
        ExploseShield(DeadType.Shield, 1, 1200, 1000, 600, 0);
        ExploseShield(DeadType.Shield, 1, 1200, 1000, 800, 1);
        ExploseShield(DeadType.Shield, -1, 1500, 2000, 800, 1);
        ExploseShield(DeadType.Shield, -1, 1500, 2000, 600, 2);
    }


    /// <summary>
    /// Each piece is placed at the shield and parented to its grandparent, so it outlives this
    /// object once "broken" ends.
    /// </summary>
    void ExploseShield(DeadType deadType, int sens, int dx, int dy, int dr, int id) {
        GameObject explose      = Instantiate(prefabDead);
        DeadController deadcont = explose.GetComponentInChildren<DeadController>();
        explose.transform.position = this.gameObject.transform.position;
        explose.transform.parent = this.transform.parent.parent;
        deadcont.InitWithValues(deadType, sens, dx, dy, dr, id);
    }
}
