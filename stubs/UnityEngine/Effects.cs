// Stand-in for Unity's ParticleSystem and Animator: state only, nothing is drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool loop = true;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Animator : Behaviour
    {
    }
}
