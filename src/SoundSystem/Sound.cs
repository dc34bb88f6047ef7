using System;
using SoundSystem.Internal;

namespace SoundSystem {

    /// <summary>
    /// A sound set in the inspector: the SoundCategory it plays in and the ID of its SoundBankEntry.
    /// </summary>
    [Serializable]
    public class Sound {
        public SoundCategory Category;
        public string ID;

        public void Play() {
            SoundManager.PlaySound( Category, ID );
        }
    }
}
