using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace DORNEMEX
{
    /// <summary>
    /// Unlock ids come from two places: lowercase "category:id" lines read from add-on unlock
    /// files, and the player's saved unlock list.
    /// </summary>
    public class DLCUnlockManager : Types.Singleton<DLCUnlockManager>, IDLCLoadable
    {
        // sorted list to do a binary search for fast access
        private List<string> m_ids = null;
        public DLCUnlockManager()
        {
            m_ids = new List<string>();
            DLCManager.AddDLCLoadable(this);
        }
        
        private void clear_ids() { m_ids.Clear(); }
        /// <summary>
        /// Every line of every unlock file is lowercased and added as-is, so blank lines and
        /// duplicates stay in the list.
        /// </summary>
        private void add_ids_from_dlc()
        {
            var dlc_files = DLCManager.GetAllFiles(DLCType.UNLOCK);
            for (int i = 0; i < dlc_files.Length; ++i)
            {
                var lines = File.ReadAllLines(dlc_files[i]);
                for (int j = 0; j < lines.Length; ++j)
                {
                    m_ids.Add(lines[j].ToLower());
                }
            }
            // sort once to make sure it won't be sorted at query-time after every insert
            // this allows query time to never modify the list, which is always nice
            m_ids.Sort();
        }

        private static string make_unlock_string(string category, string id)
        {
            // Lowercasing here matches the lowercased file lines, so lookups ignore case.
            return String.Format("{0}:{1}", category, id).ToLower(); // be extra safe here
        }

        private static bool is_unlocked_in_playerstate(string u)
        {
            var pstate = GameState.GSProxy.playerState.GetUnlockList();

            return pstate.HasUnlock(u);
        }

        /// <summary>
        /// Add-on content is checked first; the saved unlock list is read only on a miss.
        /// </summary>
        public bool IsUnlocked(string category, string id)
        {
            string p = make_unlock_string(category, id);
            bool found_in_dlc = m_ids.BinarySearch(p) >= 0;
            if(!found_in_dlc)
            {
                return is_unlocked_in_playerstate(p);
            }

            return found_in_dlc;
        }

        /// <summary>
        /// This writes only to the player's saved unlock list, never to the add-on id list.
        /// </summary>
        public void SetUnlocked(string category, string id)
        {
            var pstate = GameState.GSProxy.playerState.GetUnlockList();
            pstate.AddUnlock(make_unlock_string(category, id));
        }

        IEnumerator IDLCLoadable.LoadDLC()
        {
            // Clearing first means a reload replaces the ids instead of adding them again.
            clear_ids();
            add_ids_from_dlc();
            yield break;
        }
    }
}
