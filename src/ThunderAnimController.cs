/*
 * Plays one lightning strike each time its object is enabled: a brief full-screen flash, a
 * randomly placed bolt animation with one of two sounds, and one second of camera shake. When the
 * GAF clip stops, the object deactivates itself eight seconds later, and OnDisable turns the
 * shared thunder audio source off again.
 */
using UnityEngine;
using System.Collections.Generic;
using GAF.Core;
using GAF.Animation.Modifiers;

public class ThunderAnimController : MonoBehaviour
{
    public AudioClip thunder1;
    public AudioClip thunder2;

    private GAFMovieClip _clip;
    float _timerFlash;
    bool _isFlashing;
    int _randThunder;
    List<int> _randPosX;
    int _index;

    int _xChosen;

    Camera _mCamera;
    Vector3 _originalCameraPos;
    float _timerShake;
    float _shakeAmount;

    void OnEnable()
    {
        SoundManager.Instance.thunderSource.enabled = true;

        _mCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        _originalCameraPos = _mCamera.transform.localPosition;

        GetComponent<GUITexture>().enabled = true;
        _isFlashing = true;
        // An int Random.Range excludes 2, so this picks variant 0 or 1 with equal odds.
        _randThunder = Random.Range(0, 2);

        _clip = GetComponentInChildren<GAFMovieClip>();
        // The flash lasts 0.075 s, about 5 frames at 60 fps, and the shake lasts 1 s with offsets
        // up to 30 units.
        _timerFlash = 0.075f;

        _timerShake = 1f;
        _shakeAmount = 30f;

        if (_randThunder == 0)
        {
            _randPosX = new List<int>();
            _randPosX.Add(-800);
            _randPosX.Add(-400);
            _randPosX.Add(0);
            _randPosX.Add(400);
            _randPosX.Add(800);

            // Index 0 to 4 picks one of five x positions 400 units apart. This variant spans -800
            // to 800 at height 1200, and the other spans -1200 to 400 at height 1000.
            _index = Random.Range(0, 5);
            _xChosen = _randPosX[_index];
            transform.GetChild(0).GetComponent<Transform>().position = new Vector3(_xChosen, 1200, 180);

            PlayThunderSound(thunder1);

            _clip.setSequence("eclair1", true);
            _clip.on_stop_play += StopPlayAnim;
        }
        else
        {
            _randPosX = new List<int>();
            _randPosX.Add(-1200);
            _randPosX.Add(-800);
            _randPosX.Add(-400);
            _randPosX.Add(0);
            _randPosX.Add(400);

            _index = Random.Range(0, 5);
            _xChosen = _randPosX[_index];
            transform.GetChild(0).GetComponent<Transform>().position = new Vector3(_xChosen, 1000, 180);

            PlayThunderSound(thunder2);
            _clip.setSequence("eclair2", true);
            _clip.on_stop_play += StopPlayAnim;
        }
    }

    void PlayThunderSound(AudioClip clip)
    {
        SoundManager.Instance.thunderSource.clip = clip;
        SoundManager.Instance.thunderSource.Play();
    }

    void Awake()
    {
        GetComponent<GUITexture>().pixelInset = new Rect(0, 0, Screen.width, Screen.height);
    }

    // Update is called once per frame
    void Update()
    {
        if (_isFlashing)
        {
            _timerFlash -= Time.deltaTime;
            if (_timerFlash <= 0f)
            {
                GetComponent<GUITexture>().enabled = false;
                _timerFlash = 0f;
                _isFlashing = false;
            }
        }

        if (_timerShake > 0)
        {
            // Each frame picks new x and y offsets within plus or minus 30, since insideUnitSphere
            // components lie between -1 and 1, and pins z at -500. When the second is over, the
            // camera goes back to where the strike found it.
            _mCamera.transform.localPosition = new Vector3(Random.insideUnitSphere.x * _shakeAmount, Random.insideUnitSphere.y * _shakeAmount, -500);
            _timerShake -= Time.deltaTime;
            if (_timerShake <= 0)
                _mCamera.transform.localPosition = _originalCameraPos;
        }
    }

    void OnDisable()
    {
        SoundManager.Instance.thunderSource.enabled = false;
        _clip.on_stop_play -= StopPlayAnim;
    }

    void StopPlayAnim(GAFInternal.Core.IGAFMovieClip clip)
    {
        uint indexSequence = clip.getCurrentSequenceIndex();
        string nameSequence = clip.sequenceIndexToName(indexSequence);

        if (nameSequence.CompareTo("eclair1") == 0)
        {
            // Both sequences wait 8 seconds before deactivating. Invoke finds
            // DestroyWhenSoundIsOver by name, so renaming it would stop the deactivation.
            Invoke("DestroyWhenSoundIsOver", 8);
        }
        else if (nameSequence.CompareTo("eclair2") == 0)
        {
            Invoke("DestroyWhenSoundIsOver", 8);
        }
    }

    void DestroyWhenSoundIsOver()
    {
        // The object is only deactivated, not destroyed, so the next activation runs OnEnable and
        // starts a fresh strike.
        gameObject.SetActive(false);
    }
}
