/*
 * Wraps one AudioSource added to a given GameObject with the state a pool needs: whether it is
 * claimed, playing, ducking others, its base volume and fade state. Setup claims it after a Reset,
 * Play and Stop keep IsPlaying in step with the AudioSource, and Reset frees it again and raises
 * Release once per assignment.
 */
using System;
using UnityEngine;

namespace SoundSystem.Internal {
    public enum FadeState {
        NONE,
        IN,
        OUT
    }

    public class SoundSource {
        public SoundSource( GameObject parentObject ) {
            Source = parentObject.AddComponent<AudioSource>();
            Reset();
        }

        public event Action Release;

        public AudioSource Source { get; private set; }
        public string SoundBankEntryName { get; private set; }
        public bool IsAssigned { get; private set; }
        /// <summary>
        /// Set only by Play, Stop and Reset, not read from the AudioSource, so it stays true after
        /// a clip ends by itself until Stop or Reset.
        /// </summary>
        public bool IsPlaying { get; private set; }
        public bool IsDuckingOthers { get; private set; }
        public float BaseVolume { get; private set; }

        /// <summary>
        /// Returns -1 when no clip is assigned.
        /// </summary>
        public float ClipLength {
            get {
                return (this.Source.clip != null) ? (this.Source.clip.length) : (-1f);
            }
        }

        public FadeState Fade { get; set; }


        /// <summary>
        /// Release fires only for an assigned source and is then cleared, so each listener runs
        /// once. BaseVolume and pitch are left as they are.
        /// </summary>
        public void Reset() {
            if (Release != null && IsAssigned) {
                Release();
                Release = null;
            }

            Source.reverbZoneMix = 0;
            Source.playOnAwake = false;
            Source.bypassEffects = true;
            Source.bypassListenerEffects = true;
            Source.bypassReverbZones = true;
            Source.loop = false;
            Source.clip = null;
            SoundBankEntryName = string.Empty;
            IsAssigned = false;
            IsPlaying = false;
            IsDuckingOthers = false;
            Fade = FadeState.NONE;
        }

        public void Setup( string entryName, bool isLooping, float baseVolume, bool isDuckingOthers ) {
            Reset();
            this.SoundBankEntryName = entryName;
            this.IsAssigned = true;
            this.Source.loop = isLooping;
            this.BaseVolume = baseVolume;
            this.IsDuckingOthers = isDuckingOthers;
        }

        public void Play() {
            Source.Play();
            IsPlaying = true;
        }

        public void Stop() {
            Source.Stop();
            IsPlaying = false;
        }
    }
}
