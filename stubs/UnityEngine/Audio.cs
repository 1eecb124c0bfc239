// Stand-in for Unity's AudioSource, AudioClip, AudioListener and Microphone: they keep their state and sound nothing.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // A blank clip has no length and plays until stopped; one made with Create ends after its samples.
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        bool playing;
        float endsAt;

        public bool isPlaying => playing && (loop || Time.time < endsAt);

        public void Play()
        {
            playing = true;
            endsAt = clip != null && clip.length > 0 ? Time.time + clip.length : float.PositiveInfinity;
        }

        /// <summary>
        /// Empty in this stub, unlike Unity, which plays the clip once.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class AudioListener : Behaviour
    {
        static AudioListener()
        {
            Engine.Resetting += () => volume = 1f;
        }

        public static float volume { get; set; } = 1f;
    }

    public static class Microphone
    {
        // Empty unless the host names devices.
        public static string[] devices { get; set; } = new string[0];

        static Microphone()
        {
            Engine.Resetting += () => devices = new string[0];
        }
    }
}
