/*
 * Holds per-session sound options, namely which SoundCategory channels are muted and which
 * SystemLanguage is used, and converts them to and from a JSON-ready dictionary.
 * ToSerializedString builds the dictionary with ToDictionary, serializes it with MiniJSON and
 * caches the text in SerializedSettings; FromDictionary rebuilds settings from a deserialized
 * dictionary read under the same two keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;


namespace SoundSystem.Internal {
    public class SoundSettings {

        private const string CATEGORYSETTINGS = "CategorySettings";
        private const string LANGUAGE = "Language";

        public SoundSettings( Dictionary<SoundCategory, bool> mutedCategories, SystemLanguage language ) {
            MutedCategories = mutedCategories;
            Language = language;
        }
        public SystemLanguage Language { get; set; }
        /// <summary>
        /// True only when every entry in MutedCategories is muted; an empty dictionary also gives
        /// true.
        /// </summary>
        public bool AllMute {
            get {
                if (MutedCategories != null) {
                    foreach (var keyPair in MutedCategories) {
                        if (!keyPair.Value) {
                            return false;
                        }
                    }
                    return true;
                }
                else {
                    Debug.LogWarning( "SoundSettings::CategorySettings is null, SoundManager hasn't been initialized properly. Returning false as default." );
                    return false;
                }
            }
        }
        public Dictionary<SoundCategory, bool> MutedCategories { get; private set; }
        public string SerializedSettings { get; private set; }



        #region Serialization
        /// <summary>
        /// Unknown category names or non-bool values are skipped with a warning, and categories
        /// absent from the save are added as unmuted, so the result has an entry for every enum
        /// member. Example: a save holding only "Music": true yields Music muted and the other five
        /// false. A missing key throws from the indexer, and a non-numeric language throws from
        /// Int32.Parse.
        /// </summary>
        public static SoundSettings FromDictionary( Dictionary<string, object> settings ) {
            Dictionary<string, object> soundCategories = settings[CATEGORYSETTINGS] as Dictionary<string, object>;
            Dictionary<SoundCategory, bool> tempDictionary = new Dictionary<SoundCategory, bool>( soundCategories.Count );
            foreach (KeyValuePair<string, object> setting in soundCategories) {
                try {
                    SoundCategory enumID = (SoundCategory)Enum.Parse( typeof( SoundCategory ), setting.Key );
                    bool value = (bool)setting.Value;
                    tempDictionary.Add( enumID, value );
                }
                catch {
                    Debug.LogWarning( "Missing SoundCategory in enum: " + setting.Key + ". Skipping." );
                }
            }

            string[] soundCategoryNames = Enum.GetNames( typeof( SoundCategory ) );
            // Casting the index to SoundCategory relies on the enum members being numbered 0
            // upward without gaps.
            for (int i = 0; i < soundCategoryNames.Length; i++) {
                if (!tempDictionary.ContainsKey( (SoundCategory)i )) {
                    tempDictionary.Add( (SoundCategory)i, false );
                    Debug.LogWarning( (SoundCategory)i + " was added to result, as it was not present in local save." );
                }
            }

            return new SoundSettings( tempDictionary, (SystemLanguage)(Int32.Parse( settings[LANGUAGE].ToString() )) );
        }
        /// <summary>
        /// Language is stored as its int value so FromDictionary can read it back with Int32.Parse.
        /// </summary>
        public static Dictionary<string, object> ToDictionary( SoundSettings settings ) {
            return new Dictionary<string, object> {
                { CATEGORYSETTINGS, settings.MutedCategories },
                { LANGUAGE, (int)settings.Language }
            };
        }
        public static string ToSerializedString( SoundSettings settings ) {
            // Also caches the JSON text on the settings object as a side effect.
            settings.SerializedSettings = Json.Serialize(ToDictionary( settings ));
            return settings.SerializedSettings;
        }
        #endregion
    }
}
