// Stand-in for Unity's AudioSource, AudioClip, AudioListener and Microphone: they keep their state and sound nothing.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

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
