// Stand-in for Unity's AudioClip and AudioSource: silent; a source plays until its clip's length has
// passed in game time, or for ever when looping, until Stop.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        bool mPlaying;
        float mStartTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; }
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public float reverbZoneMix { get; set; }

        public bool isPlaying
        {
            get { return mPlaying && clip != null && (loop || Time.time - mStartTime < clip.length); }
        }

        public void Play()
        {
            mPlaying = true;
            mStartTime = Time.time;
        }

        public void Stop() { mPlaying = false; }
    }
}
