/*
 * Sets up a root folder named "mgitemp" under the OS temp directory and hands out named subfolders
 * of it, creating each folder when it is requested.
 */
using System.IO;
using UnityEngine;

namespace DORNEMEX {
    class PCPlatformTemporaryStorage : IPlatformTemporaryStorage {
        private string m_root;

        public PCPlatformTemporaryStorage() {
            m_root = Path.Combine(Path.GetTempPath(), "mgitemp");
            Directory.CreateDirectory(m_root);
        }

        string IPlatformTemporaryStorage.GetSubdir(string name) {
            string path = Path.Combine(m_root, name);
            // CreateDirectory does nothing if the folder already exists, so asking for the same
            // name again returns the same path.
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
