using MiniJSON;

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SoundSystem.Internal {

    /// <summary>
    /// The SoundManager is responsible for all things sound.
    /// It holds a pool of AudioSources and bundles them together in SoundCategories. Using the methods in the Play
    /// section retrieves a free AudioSource from the pool and plays the SoundClip. The Library houses all the loaded
    /// SoundBanks, which themselves hold SoundClips. Using the IDs of the SoundBanks and the SoundClip names, a clip
    /// can be retrieved from the Library and played on an AudioSource.
    /// </summary>
    public class SoundManager : MonoBehaviour {

        public const SystemLanguage DEFAULT_LANGUAGE = SystemLanguage.Swedish;
        public const string DEFAULT_SOUNDBANK_ID = "Nothing";

        /// <summary>
        /// The SoundBank loaded from the "SoundBank" resource.
        /// </summary>
        public static SoundBank MainSoundBank {
            get {
                if (soundBank == null) {
                    soundBank = (Resources.Load("SoundBank") as GameObject).GetComponent<SoundBank>();
                }
                return soundBank;
            }
        }

        /// <summary>
        /// The SoundLibrary from which sounds can be retrieved.
        /// </summary>
        public static SoundLibrary Library {
            get {
                if (soundLib == null || !Application.isPlaying) {
                    BuildSoundLibrary();
                }
                return soundLib;
            }
        }

        /// <summary>
        /// Settings for the SoundManager, per session.
        /// Load the latest version by calling LoadSoundSettings().
        /// </summary>
        public static SoundSettings MainSoundSettings { get; private set; }

        /// <summary>
        /// Holds whether SoundSources that are Ducked, or ducking.
        /// </summary>
        public static bool SoundIsDucked { get; private set; }

        /// <summary>
        /// Waits a number of seconds. Useful for waiting for sounds to play before doing something.
        /// </summary>
        /// <param name="clipLength">Length in seconds to wait.</param>
        /// <returns></returns>
        public static Coroutine WaitForSound( float clipLength ) {
            return instance.StartCoroutine( instance.WaitRoutine( clipLength ) );
        }


        /// <summary>
        /// Number of AudioSources to create for each SoundCategory.
        /// More Sources = can play more sounds at once in a given category.
        /// </summary>
        [SerializeField, Tooltip( "Number of SoundSources for each SoundCategory." )] 
        private int NumberOfSoundSources = 10;

        /// <summary>
        /// The animation curve used when Ducking & Unducking.
        /// By default, this is a quick start with slow ending. (as of now, bottom-left to top-right).
        /// </summary>
        [SerializeField] private AnimationCurve DuckingCurve = new AnimationCurve(
            new Keyframe( 0f, 0f, 0f, 2f ),
            new Keyframe( 1f, 1f )
        );


        /// <summary>
        /// The amount to Duck the volume (% as float).
        /// Only active when something is being Ducked. 
        /// </summary>
        [SerializeField] private float DuckingVolume = 0.1f;

        // Internal
        private static Dictionary<int, SoundSource[]> soundSources = new Dictionary<int, SoundSource[]>();
        private static SoundBank[] soundBanks;
        private static SoundBank soundBank;
        private static SoundLibrary soundLib;
        private static SoundManager instance = null;
        private static float duckableVolume = 1f;
        private const string SOUND_SETTINGS_KEY = "SoundSettings";

        private static SoundBank[] SoundBanks {
            get {
                if (soundBanks == null || !Application.isPlaying) {
                    object[] soundBankObjects = Resources.LoadAll( string.Empty, typeof( SoundBank ) );
                    soundBanks = new SoundBank[soundBankObjects.Length];
                    for (int i = 0; i < soundBanks.Length; i++) {
                        soundBanks[i] = (SoundBank)soundBankObjects[i];
                    }
                }
                return soundBanks;
            }
        }


        /// <summary>
        /// Plays a sound on a free SoundSource, which loads a SoundClip off a SoundBank, from the SoundLibrary.
        /// </summary>
        /// <param name="category">What category the SoundSource should playback in.</param> 
        /// <param name="soundID">The sound clip's name within the SoundBank.</param> 
        /// <param name="overrideVolume">Leave as 0 to keep the default volume, or otherwise set to override.</param> 
        /// <param name="pitch">The playback speed, as a number multiplier. 1 is original.</param> 
        /// <param name="OnDone">Callback to execute when the SoundSource has finished playing.</param>
        public static SoundSource PlaySound( SoundCategory category, string soundID, float overrideVolume = 0f, float pitch = 1f, Action onDone = null ) {
            SoundSource source = LoadSound( category, soundID, overrideVolume, pitch );
            if (source == null) {
                return null;
            }

            instance.StartCoroutine( PlayRoutine( source, onDone ) );
            return source;
        }

        /// <summary>
        /// Plays a sound on a free SoundSource, which loads a SoundClip off a SoundBank, from the SoundLibrary.
        /// You can retrieve the SoundSource object this Coroutine output and keep track of its IsPlaying state to determine playback completion.
        /// </summary>
        /// <param name="category">What category the SoundSource should playback in.</param> 
        /// <param name="soundID">The sound clip's name within the SoundBank.</param> 
        /// <param name="overrideVolume">Leave as 0 to keep the default volume, or otherwise set to override.</param> 
        /// <param name="pitch">The playback speed, as a number multiplier. 1 is original.</param>
        /// <param name="OnStop">Callback to execute when the SoundSource has been stopped manually.</param> 
        /// <param name="OnDone">Callback to execute when the SoundSource has finished playing.</param>
        public static SoundSource PlaySoundTracked( SoundCategory category, string soundID, float overrideVolume = 0f, float pitch = 1f, Action onStop = null, Action onDone = null ) {
            SoundSource source = LoadSound( category, soundID, overrideVolume, pitch );
            if (source == null) {
                return null;
            }

            instance.StartCoroutine( PlayTrackedRoutine( source, onStop, onDone ) );
            return source;
        }

        /// <summary>
        /// Plays a sound on a free SoundSource, which loads a SoundClip off a SoundBank, from the SoundLibrary.
        /// This SoundSource loops the audio.
        /// You can retrieve the SoundSource object this Coroutine output and keep track of its IsPlaying state to determine playback completion.
        /// </summary>
        /// <param name="category">What category the SoundSource should playback in.</param> 
        /// <param name="soundID">The sound clip's name within the SoundBank.</param>
        /// <param name="fadeIn">Whether to use a fade motion when the playback begins.</param>
        /// <param name="fadeTime">How long to fade in for.</param>
        /// <param name="overrideVolume">Leave as 0 to keep the default volume, or otherwise set to override.</param> 
        /// <param name="OnStop">Callback to execute when the SoundSource has been stopped manually.</param>
        public static SoundSource PlaySoundLooped( SoundCategory category, string soundID, bool fadeIn, float fadeTime = 0f, float overrideVolume = 0f, float pitch = 1f, Action onStop = null ) {
            SoundSource source = LoadSound( category, soundID, overrideVolume, pitch );
            if (source == null) {
                return null;
            }

            source.Source.loop = true;
            instance.StartCoroutine( PlayLoopedRoutine( source, fadeIn, fadeTime, source.BaseVolume, onStop ) );
            return source;
        }

        /// <summary>
        /// Plays a sound on a free SoundSource, which loads a SoundClip off a SoundBank, from the SoundLibrary.
        /// This SoundSource uses Ducking logic to duck all other non-Ducking SoundSources during its duration.
        /// You can retrieve the SoundSource object this Coroutine output and keep track of its IsPlaying state to determine playback completion.
        /// </summary>
        /// <param name="category">What category the SoundSource should playback in.</param> 
        /// <param name="soundID">The sound clip's name within the SoundBank.</param> 
        /// <param name="overrideVolume">Leave as 0 to keep the default volume, or otherwise set to override.</param> 
        /// <param name="pitch">The playback speed, as a number multiplier. 1 is original.</param> 
        /// <param name="OnStop">Callback to execute when the SoundSource has been stopped manually.</param> 
        /// <param name="OnDone">Callback to execute when the SoundSource has finished playing.</param>
        public static SoundSource PlaySoundDuckingOthers( SoundCategory category, string soundID, float overrideVolume = 0f, float pitch = 1f, Action onStop = null, Action onDone = null ) {
            SoundSource source = LoadSound( category, soundID, overrideVolume, pitch, true );
            if (source == null) {
                return null;
            }

            if (SoundControl.Settings.MutedCategories[category]) { // Skip duck
                instance.StartCoroutine( PlayTrackedRoutine( source, onStop, onDone ) );
            }
            else {
                instance.StartCoroutine( PlaySoundDuckingOthersRoutine( source, onStop, onDone ) );
            }
            return source;
        }

        /// <summary>
        /// Fades out a SoundSource. Requires a SoundSource object from PlaySound...(). Useful for stopping looping SoundSources.
        /// </summary>
        /// <param name="source">The SoundSource to fade out.</param>
        /// <param name="fadeTime">How long to fade out for.</param>
        /// <param name="onStop">SoundSource stopped manually during the fade.</param>
        /// <param name="onDone">The SoundSource has finished fading.</param>
        public static void FadeOutSound( SoundSource source, float fadeTime, Action onStop, Action onDone ) {
            if (source.Fade != FadeState.OUT) {
                instance.StartCoroutine( FadeOutLoopedRoutine( source, fadeTime, onStop, onDone ) );
            }
        }

        /// <summary>
        /// Plays a SoundSequence.
        /// </summary>
        /// <param name="sequence">The sequence to play.</param>
        /// <param name="isDucking">Whether to use the ducking SoundSource playback method. Any other SoundSources that are playing concurrently will be ducked during the duration of the SoundSequence.</param>
        /// <param name="onDone">The SoundSequence has finished playing all individual sounds.</param>
        public static void PlaySequence( SoundSequence sequence, bool isDucking, Action onStop, Action onDone ) {
            instance.StartCoroutine( PlaySequenceRoutine( sequence, isDucking, onStop, onDone ) );
        }


        /// <summary>
        /// Checks if there are any SoundSources that are currently Ducking other SoundSources.
        /// This will cause all other SoundSources that are set to follow Ducking logic to mute during the duration.
        /// </summary>
        /// <param name="sourceName">Returns the name of the SoundBankEntry being used by the SoundSource that is ducking.</param>
        public static bool IsDuckingSources( out string sourceClipName ) {
            foreach (KeyValuePair<int, SoundSource[]> soundSourceKVP in soundSources) {
                for (int i = 0; i < soundSourceKVP.Value.Length; i++) {
                    if (soundSourceKVP.Value[i].IsDuckingOthers) {
                        sourceClipName = soundSourceKVP.Value[i].Source.clip.name;
                        return true;
                    }
                }
            }
            sourceClipName = string.Empty;
            return false;
        }
        /// <summary>
        /// Checks if there are any SoundSources that are currently Ducking other SoundSources.
        /// This will cause all other SoundSources that are set to follow Ducking logic to mute during the duration.
        /// </summary>
        public static bool IsDuckingSources() {
            string nameDummy = string.Empty;
            return IsDuckingSources( out nameDummy );
        }


        private void Awake() {
            if (instance != null && instance != this) {
                Debug.LogWarning( "SoundManager::Duplicate SoundManagers detected. Deleting this one." );
                Destroy( this.gameObject );
                return;
            }
            else {
                instance = this;
            }

            Initialize();
        }


        private static void BuildSoundLibrary() {
            soundLib = new SoundLibrary();
            for (int i = 0; i < SoundBanks.Length; i++) {
                soundLib.Load( SoundBanks[i] );
            }
        }

        private static void Initialize() {
            SubscribeToEvents();
            CreateSoundSources();
            BuildSoundLibrary();
            LoadSoundSettings();
        }

        private static void CreateSoundSources() {
            GameObject parent = new GameObject( "SoundSources" );
            parent.transform.parent = instance.transform;

            string[] allCategoryNames = Enum.GetNames( typeof( SoundCategory ) );
            for (int i = 0; i < allCategoryNames.Length; i++) {
                GameObject category = new GameObject( allCategoryNames[i] );
                category.transform.parent = parent.transform;

                SoundSource[] sources = new SoundSource[instance.NumberOfSoundSources];
                for (int j = 0; j < sources.Length; j++) {
                    sources[j] = new SoundSource( category );
                }

                soundSources[i] = sources;
            }
        }

        private static void SubscribeToEvents() {
        }



        private IEnumerator WaitRoutine( float waitLength ) {
            yield return new WaitForSeconds( waitLength );
        }


        private static SoundSource LoadSound( SoundCategory category, string soundID, float overrideVolume = 0f, float pitch = 1f, bool isDuckingOthers = false ) {
            SoundBankEntry entry = Library.GetEntry( category, soundID );
            AudioClip clip = entry.GetRandomAudioClip( MainSoundSettings.Language );
            float volume = Mathf.Approximately( overrideVolume, 0f ) ? entry.DefaultVolume : overrideVolume;
            float finalPitch = Mathf.Approximately( pitch, 1f ) ? 1f : pitch;

            SoundSource source = GetFreeSoundSource( category );
            if (source == null) {
                Debug.LogWarning( "SoundManager::LoadSound | No SoundSources are available, try increasing the number in SoundManager Inspector." );
                return null;
            }

            source.Setup( soundID, isLooping: false, baseVolume: volume, isDuckingOthers: isDuckingOthers );
            source.Source.pitch = finalPitch;
            source.Source.clip = clip;

            return source;
        }
        private static SoundSource GetFreeSoundSource( SoundCategory category ) {
            for (int i = 0; i < soundSources[(int)category].Length; i++) {
                if (!soundSources[(int)category][i].IsAssigned) {
                    return soundSources[(int)category][i];
                }
            }
            return null;
        }


        private static IEnumerator PlayRoutine( SoundSource source, Action onDone ) {
            source.Source.volume = SoundIsDucked ? (source.BaseVolume * instance.DuckingVolume) : (source.BaseVolume);
            source.Play();

            while (source.Source.isPlaying) {
                yield return new WaitForEndOfFrame();
            }

            source.Reset();

            if (onDone != null) {
                onDone();
            }
        }

        private static IEnumerator PlayTrackedRoutine( SoundSource source, Action onStop, Action onDone ) {
            source.Source.volume = SoundIsDucked ? (source.BaseVolume * instance.DuckingVolume) : (source.BaseVolume);
            source.Play();
            float clipLength = source.Source.clip.length / source.Source.pitch;
            float timer = 0f;

            while (timer < clipLength) {
                if (!source.IsPlaying) {
                    if (onStop != null) {
                        onStop();
                    }
                    source.Reset();
                    yield break;
                }

                yield return null;
                timer += Time.deltaTime;
            }

            source.Reset();

            if (onDone != null) {
                onDone();
            }
        }

        private static IEnumerator PlayLoopedRoutine( SoundSource source, bool fadeIn, float fadeTime, float overrideVolume, Action onStop ) {
            source.Source.volume = SoundIsDucked ? (source.BaseVolume * instance.DuckingVolume) : (source.BaseVolume);

            if (fadeIn) {
                yield return instance.StartCoroutine( FadeInRoutine( source, overrideVolume, fadeTime, onStop ) );
            }
            else {
                source.Play();
            }

            while (true) {
                if (!source.IsPlaying) {
                    if (onStop != null) {
                        onStop();
                    }
                    source.Reset();
                    yield break;
                }
                yield return null;
            }
        }

        private static IEnumerator PlaySoundDuckingOthersRoutine( SoundSource source, Action onStop, Action onDone, bool skipUnduck = false ) {
            source.Play();
            float clipLength = source.Source.clip.length / source.Source.pitch;
            float timer = 0f;

            if (!SoundIsDucked) {
                instance.StartCoroutine( DuckSound() );
            }

            while (timer < clipLength) {
                if (!source.IsPlaying) {
                    if (onStop != null) {
                        onStop();
                    }
                    source.Reset();
                    yield return instance.StartCoroutine( UnDuckSound() );
                    yield break;
                }

                yield return null;
                timer += Time.deltaTime;
            }

            source.Reset();

            if (onDone != null) {
                onDone();
            }

            if (!skipUnduck) {
                yield return instance.StartCoroutine( UnDuckSound() );
            }
        }

        private static IEnumerator FadeOutLoopedRoutine( SoundSource source, float fadeTime, Action onStop, Action onDone ) {
            yield return instance.StartCoroutine( FadeOutRoutine( source, fadeTime, onStop ) );
            if (source.Fade != FadeState.OUT) { // Stopped or given another fade: FadeOutRoutine has ended it.
                yield break;
            }

            source.Stop();

            if (onDone != null) {
                onDone();
            }

            source.Reset();

            yield break;
        }

        private static IEnumerator FadeInRoutine( SoundSource source, float toVolume, float fadeTime, Action onStop ) {
            source.Fade = FadeState.IN;
            float timer = 0f;
            source.Source.volume = 0f;
            source.Play();
            while (timer < fadeTime) {
                if (source.Fade != FadeState.IN) {
                    yield break;
                }

                if (!source.IsPlaying) {
                    if (onStop != null) {
                        onStop();
                    }
                    source.Reset();
                    yield break;
                }

                // In case of DuckIn, but SoundIsDucked has changed after this SoundSource was first played.
                toVolume = SoundIsDucked ? (source.BaseVolume * instance.DuckingVolume) : (source.BaseVolume);

                timer += Time.deltaTime;
                source.Source.volume = Mathf.Lerp( 0f, toVolume, timer / fadeTime );
                yield return null;
            }

            source.Source.volume = SoundIsDucked ? (source.BaseVolume * instance.DuckingVolume) : (source.BaseVolume);
            source.Fade = FadeState.NONE;
        }

        private static IEnumerator FadeOutRoutine( SoundSource source, float fadeTime, Action onStop ) {
            source.Fade = FadeState.OUT;
            float fadeTimer = 0f;
            float volume = source.Source.volume;

            while (fadeTimer < fadeTime) {
                fadeTimer += Time.deltaTime;

                if (source.Fade != FadeState.OUT) {
                    yield break;
                }

                if (!source.IsPlaying) {
                    if (onStop != null) {
                        onStop();
                    }
                    source.Reset();
                    yield break;
                }
                
                source.Source.volume = Mathf.Lerp( volume, 0f, fadeTimer / fadeTime );
                yield return null;
            }

            source.Source.volume = 0f;
        }

        private static IEnumerator PlaySequenceRoutine( SoundSequence sequence, bool isDucking, Action onStop, Action onDone ) {
            SoundSource source = null;

            if (isDucking) { // Check if there are any existing ducking SoundSources playing. If so, stop execution because this would conflict them.
                string soundName = string.Empty;
                if (IsDuckingSources( out soundName )) {
                    Debug.Log( "You are already playing a sound, '" + soundName + "' that is ducking other sources." );
                    yield break;
                }
            }

            for (int i = 0; i < sequence.sounds.Length; i++) {
                source = LoadSound( sequence.sounds[i].Category, sequence.sounds[i].ID, isDuckingOthers: isDucking );
                if (source == null) {
                    yield break;
                }
                sequence.AssignSource( source );

                if (isDucking) {
                    if (i < sequence.sounds.Length - 1) { // Skip unduck until the last sound has finished
                        yield return instance.StartCoroutine( PlaySoundDuckingOthersRoutine( source, onStop, null, skipUnduck: true ) );
                    }
                    else {
                        yield return instance.StartCoroutine( PlaySoundDuckingOthersRoutine( source, onStop, null ) );
                    }
                }
                else {
                    yield return instance.StartCoroutine( PlayTrackedRoutine( source, onStop, null ) );
                }

                if (sequence.hasStopped) {
                    yield break;
                }
            }

            if (onDone != null) {
                onDone();
            }
        }

        private static IEnumerator DuckSound( Action onDone = null ) {
            float time = 0f;
            SoundIsDucked = true;
            while (time < 1f) {
                duckableVolume = Mathf.Lerp( 1f, 1f * instance.DuckingVolume, instance.DuckingCurve.Evaluate( time ) );

                foreach (KeyValuePair<int, SoundSource[]> PrioritySourcesKVP in soundSources) {
                    for (int i = 0; i < PrioritySourcesKVP.Value.Length; i++) {
                        if (!PrioritySourcesKVP.Value[i].IsDuckingOthers && PrioritySourcesKVP.Value[i].Fade == FadeState.NONE) {
                            PrioritySourcesKVP.Value[i].Source.volume = PrioritySourcesKVP.Value[i].BaseVolume * duckableVolume;
                        }
                    }
                }


                time += Time.deltaTime;
                yield return null;
            }
        }

        private static IEnumerator UnDuckSound( string clipName = null, Action onDone = null ) {
            yield return new WaitForSeconds( 0.1f ); // bugfix to clear multi-ID overlaps (if another sound is using Duck)
            float time = 0f;
            float oneshotCache = duckableVolume;

            if (IsDuckingSources()) { // bugfix to clear multi-ID overlaps (if another sound is also using Duck now)
                yield break;
            }
            

            while (time < 1f) {
                duckableVolume = Mathf.Lerp( oneshotCache, 1f, instance.DuckingCurve.Evaluate( time ) );

                foreach (KeyValuePair<int, SoundSource[]> PrioritySourcesKVP in soundSources) {
                    for (int i = 0; i < PrioritySourcesKVP.Value.Length; i++) {
                        if (!PrioritySourcesKVP.Value[i].IsDuckingOthers && PrioritySourcesKVP.Value[i].Fade == FadeState.NONE) {
                            PrioritySourcesKVP.Value[i].Source.volume = PrioritySourcesKVP.Value[i].BaseVolume * duckableVolume;
                        }
                    }
                }

                time += Time.deltaTime;
                yield return null;
            }

            foreach (KeyValuePair<int, SoundSource[]> PrioritySourcesKVP in soundSources) {
                for (int i = 0; i < PrioritySourcesKVP.Value.Length; i++) {
                    PrioritySourcesKVP.Value[i].Source.volume = PrioritySourcesKVP.Value[i].BaseVolume;
                }
            }
            SoundIsDucked = false;

            if (onDone != null) {
                onDone();
            }

        }


        public static void SaveSoundSettings( SoundSettings settings, Action onDone = null ) {
            PlayerPrefs.SetString( SOUND_SETTINGS_KEY, SoundSettings.ToSerializedString( settings ) );
            ApplySoundSettings( settings, onDone );
        }

        public static SoundSettings LoadSoundSettings( Action onDone = null ) {
            if (PlayerPrefs.HasKey( SOUND_SETTINGS_KEY )) {
                Dictionary<string, object> tempDictionary = Json.Deserialize( PlayerPrefs.GetString( SOUND_SETTINGS_KEY ) ) as Dictionary<string, object>;
                MainSoundSettings = SoundSettings.FromDictionary( tempDictionary );
                ApplySoundSettings( MainSoundSettings, onDone );
            }
            else {
                Dictionary<SoundCategory, bool> tempDictionary = new Dictionary<SoundCategory, bool>();
                string[] soundCategoryNames = Enum.GetNames( typeof( SoundCategory ) );
                for (int i = 0; i < soundCategoryNames.Length; i++) {
                    tempDictionary.Add( (SoundCategory)i, false );
                }
                MainSoundSettings = new SoundSettings( tempDictionary, DEFAULT_LANGUAGE );
                SaveSoundSettings( MainSoundSettings );
            }

            return MainSoundSettings;
        }

        private static void ApplySoundSettings( SoundSettings settings, Action onDone = null ) {
            int categoryCount = Enum.GetNames( typeof( SoundCategory ) ).Length;
            for (int i = 0; i < categoryCount; i++) {
                for (int j = 0; j < soundSources[i].Length; j++) {
                    if (soundSources[i] != null && soundSources[i][j] != null && soundSources[i][j].Source != null) {
                        soundSources[i][j].Source.mute = settings.MutedCategories[(SoundCategory)i];
                    }
                }
            }
            if (onDone != null) {
                onDone();
            }
        }
    }
}
