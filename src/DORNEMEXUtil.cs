/*
 * Static helpers for Unity scene lookups and colour packing. The child-component finders differ in
 * depth: GetChildComponents and GetChildComponent look only at immediate children, while the
 * InHierarchy variants check the transform itself and then each child's subtree in order,
 * returning the first match. MakeColor32 unpacks a 32-bit ARGB value into a Color32.
 */
using System.Collections.Generic;

using Debug = UnityEngine.Debug;
using UnityEngine;

using UI = UnityEngine.UI;


//! Service utilities for DORNEMEX
public class DORNEMEXUtil
{
  //! Gets a list of all immediate children with the desired component
  //! i.e. T should be a MonoBehaviour
  public static List<T> GetChildComponents<T>( Transform transform )
  {
    // Each child adds at most one component, the one that GetComponent returns for it.
    var ret = new List<T>( transform.childCount );

    for (int i = 0; i < transform.childCount; ++i) {
      T component = transform.GetChild(i).gameObject.GetComponent<T>();
      if (component == null)
        continue;
      ret.Add( component );
    }

    return ret;
  }

  public static T GetChildComponent< T >( Transform transform ) where T : class
  {
    for (int i = 0; i < transform.childCount; ++i)
    {
      T component = transform.GetChild( i ).gameObject.GetComponent< T >();
      if ( component == null )
        continue;
      return component;
    }

    return null;
  }

  /// <summary>
  /// The search is depth-first, so a match on the transform wins over its children, and an earlier
  /// child's whole subtree is searched before later siblings.
  /// </summary>
  public static T GetChildComponentInHierarchy< T >( Transform transform ) where T : class
  {
    T ret = transform.gameObject.GetComponent< T >();
    if ( ret != null )
      return ret;

    for ( int i = 0; i < transform.childCount; ++i )
    {
      ret = GetChildComponentInHierarchy< T >( transform.GetChild( i ) );
      if ( ret != null )
        return ret;
    }

    return null;
  }

  /// <summary>
  /// The name must be on the same object as the component, so a component on an object with another
  /// name is passed over and the search continues below it.
  /// </summary>
  public static T GetChildComponentInHierarchyWithName< T >( Transform transform, string name ) where T : class
  {
    T ret = transform.gameObject.GetComponent< T >();
    if ( ret != null && transform.name == name )
      return ret;

    for ( int i = 0; i < transform.childCount; ++i )
    {
      ret = GetChildComponentInHierarchyWithName< T >( transform.GetChild( i ), name );
      if ( ret != null )
        return ret;
    }

    return null;
  }


  public enum FindObjectComponentVerbosity
  {
    WARN_ON_MISSING_OBJECTS,
    QUIET
  };

  //! Find an object in the scene and return its component.
  //! @param object_name   name of object to find
  public static T FindObjectComponent< T >( string object_name, FindObjectComponentVerbosity v = FindObjectComponentVerbosity.WARN_ON_MISSING_OBJECTS ) where T : class
  {
    // GameObject.Find searches only active objects, so an inactive object with this name gives
    // null.
    GameObject game_obj = GameObject.Find( object_name );
    if ( game_obj == null ) {
      return null;
    }

    T ret = game_obj.GetComponent< T >();
    return ret;
  }


  /// <summary>
  /// Only immediate children are compared, by exact name, and the first match in child order is
  /// returned.
  /// </summary>
  public static GameObject FindChildWithName(GameObject parent, string name) {
    Transform parentTransform = parent.transform;
    for (int i = 0;i < parentTransform.childCount;i++) {
      GameObject child = parentTransform.GetChild(i).gameObject;
      if (child.name == name) {
        return child;
      }
    }
    return null;
  }
  
  /// <summary>
  /// Bits 24-31 hold alpha, 16-23 red, 8-15 green and 0-7 blue. For example, 0x80FF0000 gives red
  /// 255 with alpha 128.
  /// </summary>
  public static Color32 MakeColor32(uint u) {
    return new Color32((byte)((u >> 16) & 0xffu),
      (byte)((u >> 8) & 0xffu),
      (byte)((u >> 0)  & 0xffu),
      (byte)((u >> 24) & 0xffu));
  }

  public static Color32 MakeOpaqueColor32(uint u) {
    // Setting the top byte to 0xff replaces any alpha in u with full opacity.
    return MakeColor32( u | 0xff000000u );
  }
}
