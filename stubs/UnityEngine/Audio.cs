// Stand-in for the Unity engine API: AudioSource, AudioClip and AudioSettings. They hold state;
// nothing is heard. Playing sets isPlaying, Stop and Pause clear it, and Stop rewinds. A new clip
// stops the source, as in the engine.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private AudioClip currentClip;
        public float volume = 1f;
        public bool loop;
        public float time;

        /// <summary>Host only: the clip last passed to PlayOneShot.</summary>
        public AudioClip lastOneShot;

        public bool isPlaying { get; private set; }

        public AudioClip clip
        {
            get { return currentClip; }
            set
            {
                if (value != currentClip)
                {
                    isPlaying = false;
                }
                currentClip = value;
            }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void PlayScheduled(double time)
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0f;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            lastOneShot = clip;
        }
    }

    public class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = lengthSamples / (float)frequency;
            return clip;
        }
    }

    public static class AudioSettings
    {
        public static double dspTime
        {
            get { return Time.realtimeSinceStartup; }
        }
    }
}
