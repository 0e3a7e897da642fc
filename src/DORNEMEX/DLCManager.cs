/*
 * Finds DLC asset bundles by file-name prefix and runs registered loaders after the platform
 * mounts DLC. GetAllFiles asks the platform DLC loader for every DLC path and keeps those whose
 * file name starts with the prefix for the requested type, skipping .manifest files.
 * GetAllAssetBundleData splits each match into a bundle name and a directory. Loadables register
 * in a shared static list. UpdateDLC and ForceUpdateDLC mount all DLC first, then run each
 * loadable's LoadDLC in registration order, one after another.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

using DORNEMEX.Globals;

namespace DORNEMEX
{
  public static class DLCManager
  {
    public struct AssetBundleData
    {
      private string m_bundle;
      private string m_path;

      public AssetBundleData(string b, string p) { m_bundle = b; m_path = p; }

      public string bundle { get { return m_bundle; } }
      public string path { get { return m_path; } }
    }

    private class DLCLoadableNode
    {
      public readonly IDLCLoadable loadable;

      public DLCLoadableNode(IDLCLoadable _loadable)
      {
        loadable = _loadable;
      }
    }

    private static System.Collections.Generic.List<DLCLoadableNode> m_dlc_loadables = new System.Collections.Generic.List<DLCLoadableNode>();

    /// <summary>
    /// Compares references, so two distinct but equal objects count as different loadables; returns
    /// -1 when the loadable is not in the list.
    /// </summary>
    private static int find_loadable_idx( IDLCLoadable l )
    {
      return m_dlc_loadables.FindIndex( x => (object)x.loadable == (object)l );
    }

    private static bool file_matches( string filename, string key )
    {
      // Only the filename is lowered, so keys must be lowercase: "Challenge_01" matches
      // "challenge_", while "challenge_01.manifest" is rejected.
      return filename.ToLower().StartsWith( key ) && Path.GetExtension( filename ).ToLower() != ".manifest";
    }

    private static bool file_is_type( string filename, DLCType type )
    {
      switch( type )
      {
      case DLCType.CHALLENGES:  return file_matches( filename, "challenge_" );
      case DLCType.SPOTTERS:    return file_matches( filename, "spotter_" );
      case DLCType.UNLOCK:      return file_matches( filename, "unlock_" );
      default:                  return false;
      }
    }

    public static AssetBundleData[] GetAllAssetBundleData( DLCType type )
    {
      System.Collections.Generic.List<AssetBundleData> abd = new System.Collections.Generic.List<AssetBundleData>();
      string[] files = GetAllFiles( type );
      for ( int i = 0; i < files.Length; i++ )
      {
        // Bundle keeps the file name with its extension; path is the directory with
        // AltDirectorySeparatorChar appended, so path followed by bundle forms a full path again.
        abd.Add(new AssetBundleData( Path.GetFileName( files[i] ), Path.GetDirectoryName( files[i] ) + Path.AltDirectorySeparatorChar ) );
      }
      return abd.ToArray();
    }

    public static string[] GetAllFiles( DLCType type )
    {
      System.Collections.Generic.List<string> tmp = new System.Collections.Generic.List<string>();
      string[] all = PlatformProxy.platformFeatures.GetDLCLoader().GetAllDLCPaths();
      for ( int i = 0; i < all.Length; i++ )
      {
        string filename = Path.GetFileName( all[i] );
        if ( file_is_type( filename, type ) )
        {
          tmp.Add( all[i] );
        }
      }
      return tmp.ToArray();
    }

    public static void AddDLCLoadable( IDLCLoadable dlc_loadable )
    {
      int idx = find_loadable_idx( dlc_loadable );
      // Duplicate registrations are ignored, so each loadable gets LoadDLC once per update.
      if( idx < 0 )
      {
        m_dlc_loadables.Add( new DLCLoadableNode( dlc_loadable ) );
      }
    }

    public static void RemoveDLCLoadable( IDLCLoadable dlc_loadable )
    {
      int idx = find_loadable_idx( dlc_loadable );
      if( idx >= 0 )
      {
        m_dlc_loadables.RemoveAt( idx );
      }
    }

    public static IEnumerator UpdateDLC() 
    {
      IPlatformDLCLoader dlc_loader = PlatformProxy.platformFeatures.GetDLCLoader();

      // Nothing is mounted or reloaded unless the platform reports new DLC; ForceUpdateDLC skips
      // this check.
      if(dlc_loader.IsNewDLCAvailable())
      {
        yield return dlc_loader.MountAllDLC();

        // Count is read on each pass, so a loadable added during an earlier LoadDLC also runs in
        // this update.
        for( int i = 0; i < m_dlc_loadables.Count; i++ )
        {
          yield return m_dlc_loadables[ i ].loadable.LoadDLC();
        }
      }
    }

    public static IEnumerator ForceUpdateDLC()
    {
      IPlatformDLCLoader dlc_loader = PlatformProxy.platformFeatures.GetDLCLoader();

      yield return dlc_loader.MountAllDLC();

      for( int i = 0; i < m_dlc_loadables.Count; i++ )
      {
        yield return m_dlc_loadables[ i ].loadable.LoadDLC();
      }
    }
  }
}
