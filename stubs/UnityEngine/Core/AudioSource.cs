// Stand-in for Unity's UnityEngine.AudioSource: keeps its clip, volume and play state, nothing is heard.
namespace UnityEngine
{
    public class AudioSource : Component
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
