/*
 * Finds DLC files in the "DLC" folder under the application user directory, taking only the
 * folder's top level. GetAllDLCPaths stores a sorted snapshot of the file list. IsNewDLCAvailable
 * compares a fresh sorted listing against that snapshot, so it keeps reporting a change until
 * GetAllDLCPaths is called again. Mounting does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace DORNEMEX.Platform {
    public class PCPlatformDLCLoader : IPlatformDLCLoader {

        public PCPlatformDLCLoader() {
        }

        private static string get_dlc_dir() {
            return Path.Combine(DORNEMEX.Globals.AppManager.GetApplicationUserDirectoryPath(), "DLC");
        }

        private static string[] get_dlc_files() {
            var dlc_path = get_dlc_dir();
            if (Directory.Exists(dlc_path)) {
                return Directory.GetFiles(dlc_path);
            }
            // A missing folder counts as no DLC rather than an error.
            return new string[0];
        }
        #region IPlatformDLCLoader methods
        IEnumerator IPlatformDLCLoader.MountAllDLC() {
            yield break;
        }

        string[] IPlatformDLCLoader.GetAllDLCPaths() {
            files.Clear();
            var arr = get_dlc_files();
            files.AddRange(arr);
            files.Sort();
            return files.ToArray();
        }

        bool IPlatformDLCLoader.IsNewDLCAvailable() {
            var latest_files = new List<string>(get_dlc_files());
            latest_files.Sort();

            // Any added, removed or renamed file counts as new. Before the first GetAllDLCPaths
            // the snapshot is empty, so any file present gives true; sorting both lists is what
            // makes the index-by-index comparison valid.
            if (latest_files.Count != files.Count) {
                return true;
            }

            for (int i = 0; i < latest_files.Count; ++i) {
                if (latest_files[i] != files[i]) {
                    return true;
                }
            }

            return false;
        }

        List<string> files = new List<string>();
        #endregion
    } // class PCPlatformDLCLoader
} // namespace DORNEMEX.Platform
