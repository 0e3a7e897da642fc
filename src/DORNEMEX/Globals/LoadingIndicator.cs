/*
 * Reference-counts named loads so that one loading indicator stays shown while any load is
 * pending. PushLoad records a name and starts the current ILoadingIndicator only when the list was
 * empty. PopLoad and TryPopLoad remove one occurrence and end the indicator when the list empties,
 * and PopAllLoad clears everything at once. StartLoad and EndLoad call the indicator directly
 * without touching the list. Until SetLoadingIndicator installs an implementation, calls go to a
 * do-nothing indicator. LoadingIndicatorFactory keeps indicator prefabs by type and one persistent
 * live instance.
 */
using System;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.Debug;

using UnityEngine;//It is just to spawn our loading indicator.

namespace DORNEMEX.Globals
{
  public class LoadingIndicator : LazySingleton<LoadingIndicator>
  {
    /// <summary>
    /// Placeholder that lets every call through m_loader succeed before SetLoadingIndicator runs.
    /// </summary>
    private class NullLoadingIndicator : ILoadingIndicator
    {
      public void StartLoad()
      {
        ;
      }

      public void EndLoad()
      {
        ;
      }

      public void SetLoadingText( string text )
      {
        ;
      }
    }

    public static string UIReentryName { get { return "UIReentryLoader"; } }

    /// <summary>
    /// Pending load names. Duplicates are allowed, so pushing "track" twice needs two pops before
    /// EndLoad fires.
    /// </summary>
    private List<string> loadList = new List<string>();
    private ILoadingIndicator m_loader = new NullLoadingIndicator();

    public LoadingIndicator() { }

    [System.Diagnostics.Conditional( "VERBOSE" )]
    private static void verbose_log( string msg )
    {
    }

    private void dump_load_list()
    {
      for( int i = 0; i < loadList.Count; ++i )
      {
      }
    }

    private void push_load( string name )
    {
      if( loadList.Count == 0 )
      {
        m_loader.StartLoad();
      }

      loadList.Add( name );
    }

    private void pop_load( string name, bool must_exist )
    {
      if( must_exist )
      {
      }

      // Names not in the list are ignored, and Remove drops only the first match.
      if( loadList.Contains( name ) )
      {
        loadList.Remove( name );

        if( loadList.Count < 1 )
        {
          m_loader.EndLoad();
        }
      }
    }

    private void pop_all_load()
    {
      // EndLoad fires only when something was pending, so repeated calls don't end the indicator
      // twice.
      if( loadList != null && loadList.Count > 0 )
      {
        loadList.Clear();
        m_loader.EndLoad();
      }
    }

    private void set_loading_text( string text )
    {
      m_loader.SetLoadingText( text );
    }

    public static void DumpLoadList()
    {
      Instance.dump_load_list();
    }

    public static void StartLoad()
    {
      Instance.m_loader.StartLoad();
    }

    public static void EndLoad()
    {
      Instance.m_loader.EndLoad();
    }

    public static void PushLoad( string name )
    {
      Instance.push_load( name );
    }
    public static void PopLoad( string name )
    {
      Instance.pop_load( name, true );
    }
    public static void TryPopLoad( string name )
    {
      Instance.pop_load( name, false );
    }

    public static void PopAllLoad()
    {
      Instance.pop_all_load();
    }

    public static void SetLoadingIndicator( ILoadingIndicator li )
    {
      // Swapping mid-load does not call StartLoad on the new indicator or EndLoad on the old one.
      Instance.m_loader = li;
    }

    public static void SetLoadingText( string text )
    {
      Instance.set_loading_text( text );
    }
  }
}

[Serializable]
public class LoadingIndicatorDefinition
{
  [SerializeField]
  private LoadingIndicatorFactory.IndicatorType m_type;
  [SerializeField]
  private GameObject m_indicator;

  public LoadingIndicatorDefinition() { }

  public LoadingIndicatorFactory.IndicatorType type { get { return m_type; } }
  public GameObject indicator { get { return m_indicator; } }
}

public class LoadingIndicatorFactory : Singleton<LoadingIndicatorFactory>
{
  public enum IndicatorType
  {
    GENERIC,
    TRACK_LOADING,
    BLACK
  }

  private GameObject m_current_indicator;
  private Dictionary<IndicatorType, List<GameObject>> m_indicators = new Dictionary<IndicatorType, List<GameObject>>();

  public LoadingIndicatorFactory() { }

  /// <summary>
  /// Several prefabs may share a type; they are kept in registration order.
  /// </summary>
  public static void AddLoadingIndicator( LoadingIndicatorDefinition definition )
  {
    if( !Instance.m_indicators.ContainsKey( definition.type ) )
    {
      Instance.m_indicators.Add( definition.type, new List<GameObject>() );
      Instance.m_indicators[ definition.type ].Add( definition.indicator );
    }
    else
    {
      Instance.m_indicators[ definition.type ].Add( definition.indicator );
    }
  }

  /// <summary>
  /// Reuses the live indicator when it already carries a T. Otherwise it destroys that indicator
  /// and instantiates the first prefab registered under type that has a T, making the new instance
  /// persistent. A type that was never registered throws KeyNotFoundException from the dictionary
  /// lookup. If no prefab of that type has a T, null comes back after the old instance has already
  /// been destroyed.
  /// </summary>
  public static T CreateLoadingIndicator<T>( IndicatorType type) where T : class, DORNEMEX.Globals.ILoadingIndicator
  {
    if( Instance.m_current_indicator != null )
    {
      if( Instance.m_current_indicator.GetComponent<T>() != null )
      {
        return Instance.m_current_indicator.GetComponent<T>();
      }
      else
      {
        GameObject.DestroyObject( Instance.m_current_indicator );
      }
    }

    for( int i = 0; i < Instance.m_indicators[ type ].Count; ++i )
    {
      T indicator = Instance.m_indicators[ type ][ i ].GetComponent<T>();
      if( indicator != null )
      {
        if( Instance.m_current_indicator != null )
        {
          GameObject.Destroy( Instance.m_current_indicator );
        }

        Instance.m_current_indicator = GameObject.Instantiate( Instance.m_indicators[ type ][ i ] );
        DORNEMEX.Types.MonoPersister.MakePersistent(Instance.m_current_indicator);
        return Instance.m_current_indicator.GetComponent<T>();
      }
    }

    return null;
  }
}
