/*
 * Plays music and effects, each kind on its own audio source so it can be stopped, paused or
 * repitched without touching the others. Start applies the saved mute flags, then starts the
 * looping music. Bonus music starts through a cancellable Invoke, and the weather calls step the
 * music volume between musicWeatherVolume and musicVolume.
 */
using UnityEngine;

/// <summary>
/// Plays the music, the sounds and the weather loops on its audio sources. The saved settings
/// (1 = muted) are applied at start.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    public AudioClip music;

    public AudioSource musicSource;
    public AudioSource bonusSource;
    public AudioSource soundSource;
    public AudioSource sound2Source;
    public AudioSource comboSource;
    public AudioSource loopSource;
    public AudioSource rainSource;
    public AudioSource snowSource;
    public AudioSource thunderSource;

    public float musicVolume = 1f;
    public float musicWeatherVolume = 0.4f;

    void Start()
    {
        SetMusicMute(Singleton<GameMain>.Instance.config.playerPrefsKeyMusic == 1);
        SetSoundMute(Singleton<GameMain>.Instance.config.playerPrefsKeySound == 1);
        // A muted source keeps playing silently, so unmuting later resumes the music from its
        // current position.
        musicSource.clip = music;
        musicSource.loop = true;
        musicSource.volume = musicVolume;
        musicSource.Play();
    }

    public void SetMusicMute(bool mute)
    {
        // The bonus music follows the music setting, not the sound setting.
        musicSource.mute = bonusSource.mute = mute;
    }

    public void SetSoundMute(bool mute)
    {
        soundSource.mute = sound2Source.mute = comboSource.mute = loopSource.mute = mute;
        rainSource.mute = snowSource.mute = thunderSource.mute = mute;
    }

    public void PlaySound(AudioClip clip, float volume = 1f)
    {
        soundSource.PlayOneShot(clip, volume);
    }

    public void PlaySound2(AudioClip clip)
    {
        sound2Source.PlayOneShot(clip);
    }

    public void PlaySoundComboWithPitch(AudioClip clip, float pitch)
    {
        // The pitch stays on comboSource afterwards, so later combo sounds keep it until another
        // call changes it.
        comboSource.pitch = pitch;
        comboSource.PlayOneShot(clip);
    }

    public void PlaySoundLoop(AudioClip clip)
    {
        PlayLoop(loopSource, clip);
    }

    public void StopSoundLoop()
    {
        loopSource.Stop();
    }

    public void StopSoundLoop2()
    {
    }

    public void PauseMusic()
    {
        musicSource.Pause();
    }

    public void UnPauseMusic()
    {
        musicSource.UnPause();
    }

    /// <summary>
    /// Plays a fever or fury music in a loop, after delay seconds (e.g. once the mode's title anim is over).
    /// </summary>
    public void PlayBonus(AudioClip clip, float delay = 0f)
    {
        // Cancelling first keeps only the latest request: after PlayBonus(a, 2) then PlayBonus(b,
        // 0.5), only b starts, at 0.5 seconds. Stop silences the current bonus during the wait.
        CancelInvoke("StartBonus");
        bonusSource.Stop();
        bonusSource.clip = clip;
        Invoke("StartBonus", delay);
    }

    void StartBonus()
    {
        PlayLoop(bonusSource, bonusSource.clip);
    }

    public void StopBonus()
    {
        CancelInvoke("StartBonus");
        bonusSource.Stop();
    }

    // Rain and snow fade in while the music fades down to musicWeatherVolume, and back.
    public void DecreaseVolumeRain()
    {
        ChangeMusicVolume(-0.01f);
    }

    public void IncreaseVolumeRain()
    {
        ChangeMusicVolume(0.01f);
    }

    public void DecreaseVolumeSnow()
    {
        ChangeMusicVolume(-0.05f);
    }

    public void IncreaseVolumeSnow()
    {
        ChangeMusicVolume(0.05f);
    }

    void ChangeMusicVolume(float step)
    {
        // With the defaults 1 and 0.4, snow steps reach the lower bound in 12 calls from full
        // volume and rain steps in 60. A step past a bound stops at it, so 0.405 - 0.01 gives 0.4.
        musicSource.volume = Mathf.Clamp(musicSource.volume + step, musicWeatherVolume, musicVolume);
    }

    void PlayLoop(AudioSource source, AudioClip clip)
    {
        source.clip = clip;
        source.loop = true;
        source.Play();
    }
}
