using System;
using SoundSystem.Internal;

namespace SoundSystem {

    /// <summary>
    /// Sounds that SoundManager.PlaySequence plays one after another. Setting hasStopped ends the
    /// sequence after the current sound; Source is the SoundSource playing it.
    /// </summary>
    [Serializable]
    public class SoundSequence {
        public Sound[] sounds;
        public bool hasStopped;

        public SoundSource Source { get; private set; }

        public void AssignSource( SoundSource source ) {
            Source = source;
        }
    }
}
