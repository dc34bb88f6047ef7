/*
 * Indexes SoundBankEntries by category and then by ID as each SoundBank is passed to Load, so
 * GetEntry needs two dictionary lookups; several banks can be loaded into one library.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SoundSystem {

    /// <summary>
    /// Every entry of the loaded SoundBanks, found by category and ID.
    /// </summary>
    public class SoundLibrary {
        private readonly Dictionary<SoundCategory, Dictionary<string, SoundBankEntry>> entries = new Dictionary<SoundCategory, Dictionary<string, SoundBankEntry>>();

        public void Load( SoundBank bank ) {
            for (int i = 0; i < bank.Entries.Length; i++) {
                SoundBankEntry entry = bank.Entries[i];
                if (!entries.ContainsKey( entry.Category )) {
                    entries[entry.Category] = new Dictionary<string, SoundBankEntry>();
                }
                // A category and ID seen again replace the earlier entry, so the bank loaded last
                // wins.
                entries[entry.Category][entry.ID] = entry;
            }
        }

        public SoundBankEntry GetEntry( SoundCategory category, string soundID ) {
            Dictionary<string, SoundBankEntry> categoryEntries;
            SoundBankEntry entry;
            if (entries.TryGetValue( category, out categoryEntries ) && categoryEntries.TryGetValue( soundID, out entry )) {
                return entry;
            }
            // An unknown category or ID logs an error and gives null, which callers must handle.
            Debug.LogError( "SoundLibrary::GetEntry | No sound " + soundID + " in category " + category );
            return null;
        }
    }
}
