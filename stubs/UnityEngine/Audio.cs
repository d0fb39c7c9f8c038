// Stand-in for Unity's audio (engine not rebuilt): AudioSource keeps what plays; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        float _volume = 1f;
        public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        public bool paused { get; private set; }
        public AudioClip lastOneShot { get; private set; }

        public void Play() { if (clip == null) return; isPlaying = true; paused = false; time = 0; }
        public void Stop() { isPlaying = false; paused = false; time = 0; }
        public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
        public void UnPause() { if (paused) { paused = false; isPlaying = true; } }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        /// <summary>
        /// Unity plays the clip alongside the current one; this stub only records it in lastOneShot
        /// and ignores volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }

        internal void Advance()
        {
            if (!isPlaying || clip == null) return;
            time += Time.unscaledDeltaTime * Mathf.Abs(pitch);
            if (time >= clip.length) { if (loop) time -= clip.length; else Stop(); }
        }
    }
}
