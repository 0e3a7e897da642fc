/*
 * Builds the path of the platform folder under Unity's streamingAssetsPath, which is always "PC"
 * here. Paths that start with "//" are then rewritten for Windows network drives.
 */
using System.IO;
using UnityEngine;

public class PlatformStreamingAssetsHelper {
    public enum Location {
        PlatformSpecific, Common, Shared
    };

    /// <summary>
    /// Replace changes every "//" in the path, not only the leading one, so "//server/share"
    /// becomes two backslashes followed by "server/share".
    /// </summary>
    private static string bless_path_because_unity_sucks ( string path ) {
        /// On windows _standalone_ network mapped drives start with "//"
        if ( !path.StartsWith ( "//" ) ) {
            return path;
        }

        // replace "//" with "\\"
        return path.Replace ( "//", "\\\\" );
    }

    public static string GetPath ( Location l = Location.PlatformSpecific ) {
        string app_dir = Application.streamingAssetsPath;
        string platform = string.Empty;

        platform = "PC";

        return bless_path_because_unity_sucks ( Path.Combine ( app_dir, platform ) );
    }
}
