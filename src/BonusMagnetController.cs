/*
 * Shows the magnet bonus on the hero and counts down its duration, which Start reads from
 * GameController.MagnetDuration. While the player's isUsingMagnet flag is set, the timer drains
 * each frame. When it runs out, or other code clears the flag, Break switches the GAF clip to its
 * "broken" sequence. When that sequence stops, the object destroys itself, and OnDestroy clears
 * the player's magnet flag and the controller's coin list.
 */
using UnityEngine;
using GAF.Core;
using GAF;
using GAFInternal.Core;

public class BonusMagnetController : MonoBehaviour
{
    public GameObject prefabDead;
    
    private GAFMovieClip _clip;

    public bool isMagnet;
    public float magnetBonusTimer;

    public AudioClip magnetOffSound;

    private GameObject playerObject;
    private PlayerController _player;
    private GameObject gameObj;
    private GameController _gc;


    void Start()
    {
        _clip = GetComponentInChildren<GAFMovieClip>();
        _clip.setSequence("idle", true);
        // Destruction is driven by this stop callback, which only acts when the sequence that
        // stopped is "broken".
        _clip.on_stop_play += StopPlayAnim;
        // EndMagnet stops the sound loop and plays the switch-off sound when the clip reaches
        // frame 61.
        _clip.addTrigger(EndMagnet, 61);

        this.playerObject = GameObject.Find("game_player");
        this._player = playerObject.GetComponent<PlayerController>();
        this.gameObj = GameObject.Find("canvas_game_2");
        this._gc = gameObj.GetComponent<GameController>();

        isMagnet = true;
        this.magnetBonusTimer = _gc.MagnetDuration;
    }


    void Update()
    {
        if (_player.isUsingMagnet && isMagnet)
        {
            magnetBonusTimer -= Time.deltaTime;
            // Clamping to 0 keeps the stored timer from going further negative once it has
            // expired.
            if (magnetBonusTimer <= 0) {
                Break();
                magnetBonusTimer = 0f;
            }
        }

        // This breaks the bonus even with time left when other code has already cleared the
        // player's magnet flag.
        if (!_player.isUsingMagnet && isMagnet) Break();
    }

    void OnDestroy() {
        this.isMagnet = false;
        // Unity's bool test skips objects that are already destroyed, for example during scene
        // unload, before clearing the player's flag and the collected coin list.
        if (_player) _player.isUsingMagnet = false;
        if (_gc && _gc.coins.Count != 0) _gc.coins.Clear();
    }


    void StopPlayAnim(IGAFMovieClip clip)
    {
        uint sequenceIndex = clip.getCurrentSequenceIndex();
        string sequenceName = clip.sequenceIndexToName(sequenceIndex);
        // Stops of any other sequence are ignored, so only the end of "broken" removes the object.
        if (sequenceName.CompareTo("broken") == 0) {
            Destroy(this.gameObject);
        }
    }


    public void MoveRightLeft() {

    }


    public void Break() {
        isMagnet = false;
        _clip.setSequence("broken", true);
    }


    void EndMagnet(GAFBaseClip clip)
    {
        SoundManager.Instance.StopSoundLoop();
        SoundManager.Instance.PlaySound(magnetOffSound);
    }


    void DisplayParticles()
    {
        ExploseMagnet(DeadType.Magnet, 1, 1200, 1000, 600, 0);
        ExploseMagnet(DeadType.Magnet, 1, 1200, 1000, 800, 1);
        ExploseMagnet(DeadType.Magnet, -1, 1500, 2000, 800, 1);
        ExploseMagnet(DeadType.Magnet, -1, 1500, 2000, 600, 2);
    }


    /// <summary>
    /// Spawns one break-effect piece at the bonus position and passes sens, dx, dy, dr and id
    /// unchanged to DeadController.
    /// </summary>
    void ExploseMagnet(DeadType deadType, int sens, int dx, int dy, int dr, int id)
    {
        GameObject explose      = Instantiate(prefabDead);
        DeadController deadcont = explose.GetComponentInChildren<DeadController>();
        explose.transform.position = this.gameObject.transform.position;
        // Parenting to the grandparent keeps the piece alive when this object is destroyed at the
        // end of "broken".
        explose.transform.parent = this.transform.parent.parent;
        deadcont.InitWithValues(deadType, sens, dx, dy, dr, id);
    }
}
