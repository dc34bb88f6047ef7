using SoundSystem.Internal;

namespace SoundSystem {

    /// <summary>
    /// The public face of the SoundManager's state.
    /// </summary>
    public static class SoundControl {
        public static SoundSettings Settings {
            get { return SoundManager.MainSoundSettings; }
        }
    }
}
