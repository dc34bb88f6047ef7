using System;
using System.Collections.Generic;
using UnityEngine;

namespace SoundSystem {

    /// <summary>
    /// A component holding SoundBankEntries; the SoundManager finds it through Resources.
    /// </summary>
    public class SoundBank : MonoBehaviour {
        public SoundBankEntry[] Entries;
    }

    /// <summary>
    /// One sound: its ID and category, its default volume and the clips to choose from, some of them
    /// for one language only.
    /// </summary>
    [Serializable]
    public class SoundBankEntry {
        [Serializable]
        public class LocalizedClip {
            public SystemLanguage Language;
            public AudioClip Clip;
        }

        public string ID;
        public SoundCategory Category;
        public float DefaultVolume = 1f;
        public AudioClip[] Clips;
        public LocalizedClip[] LocalizedClips;

        public AudioClip GetRandomAudioClip( SystemLanguage language ) {
            List<AudioClip> clips = new List<AudioClip>();
            for (int i = 0; LocalizedClips != null && i < LocalizedClips.Length; i++) {
                if (LocalizedClips[i].Language == language) {
                    clips.Add( LocalizedClips[i].Clip );
                }
            }
            if (clips.Count == 0 && Clips != null) {
                clips.AddRange( Clips );
            }
            if (clips.Count == 0) {
                Debug.LogWarning( "SoundBankEntry::GetRandomAudioClip | No clip in entry " + ID );
                return null;
            }
            return clips[UnityEngine.Random.Range( 0, clips.Count )];
        }
    }
}
