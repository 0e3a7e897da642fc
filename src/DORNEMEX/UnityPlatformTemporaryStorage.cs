/*
 * Provides named subdirectories of Unity's temporary cache path, creating each one on request.
 */
using System.IO;
using UnityEngine;
using DORNEMEX.Types;

namespace DORNEMEX
{
    public class UnityPlatformTemporaryStorage : IPlatformTemporaryStorage
    {
        string IPlatformTemporaryStorage.GetSubdir(string name)
        {
            // For example, "movies" gives <temporaryCachePath>/movies.
            string result = Path.Combine(UnityEngine.Application.temporaryCachePath, name);
            // Creates any missing parent folders and does nothing if the folder already exists, so
            // repeated calls with the same name are harmless.
            Directory.CreateDirectory(result);
            return result;
        }
    }
}
