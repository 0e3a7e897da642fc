/*
 * Wraps plain objects so callers can read their public fields by name as typed values.
 * CValueFileProvider asks the collection provider for a named collection and wraps it in a
 * CValueFile. That file's Try and TryByIndex wrap each object they find in a
 * CReflectionValueTable, while track-info objects skip the file step and are wrapped directly. A
 * lookup that finds nothing returns null, and each successful lookup builds a fresh wrapper around
 * the same underlying object.
 */
using System;
using UnityEngine;

using DORNEMEX;

#pragma warning disable 1591

/// ----------------------CReflectionValueTable-----------------------

// This can operate on any class filled with values.

internal class CReflectionValueTable : IValueTable {

  object m_o;
  Type m_t;
  string m_name;

  /// <summary>
  /// data_source must not be null, because its runtime type is read here and every later field
  /// lookup is made against that type.
  /// </summary>
  public CReflectionValueTable(string name, object data_source) {
    m_name = name;
    m_o = data_source;
    m_t = data_source.GetType();
  }
  /// <summary>
  /// Type.GetField with only a name is case-sensitive and finds public fields only, so non-public
  /// data on the source object is not visible through this table.
  /// </summary>
  System.Reflection.FieldInfo get_field_info( string key ) {
    return m_t.GetField( key );
  }

  bool has_field( string key ) {
    bool has_field = get_field_info( key ) != null;

    return has_field;
  }

  /// <summary>
  /// The value is read again on every call, so changes made to the source object after wrapping are
  /// seen. A missing field, a null value and a mismatched type are each checked by an assert, with
  /// the table and key in the message, before the boxed value is cast to T.
  /// </summary>
  T must_get_field<T>( string key ) {
    System.Reflection.FieldInfo fi = get_field_info( key );
    DORNEMEXDebug.Assert( fi != null, "CReflectionValueTable: table[{0}] has no field [{1}]", m_name, key );
    object o = fi.GetValue( m_o );
    DORNEMEXDebug.Assert( o != null, "CReflectionValueTable: {0}.{1} is null?", m_name, key );
    DORNEMEXDebug.Assert( o is T , "CReflectionValueTable: {0}.{1} is wrong type." , m_name, key,
      string.Format( "[expected {0} was {1}]", typeof( T ), o.GetType() ) );
    return (T)o;
  }

  string IValueTable.GetName() {
    return m_name;
  }


  /// <summary>
  /// This only checks that the field exists, so a field holding null still counts as present even
  /// though the typed getters assert on null.
  /// </summary>
  bool IValueTable.HasValue(string key) {
    return has_field( key );
  }


  /// <summary>
  /// The field must be declared float. A boxed int is not a float, so an int field read here fails
  /// the type check instead of being converted.
  /// </summary>
  float IValueTable.GetReal( string key ) {
    return must_get_field<float>( key );
  }


  int IValueTable.GetInt( string key ) {
    return must_get_field<int>( key );
  }


  bool IValueTable.GetBool( string key ) {
    return must_get_field<bool>( key );
  }


  CalmeNo.Point3D IValueTable.GetPoint3D( string key ) {
    return must_get_field<CalmeNo.Point3D>( key );
  }


  string IValueTable.GetString( string key ) {
    return must_get_field<string>( key );
  }


  /// <summary>
  /// The Point2D field holds the two ends of a range in x and y, and t selects a value between them
  /// through DORNEMEXMath.Interpolate.
  /// </summary>
  float IValueTable.GetScale( string key, float t ) {
    CalmeNo.Point2D p = must_get_field<CalmeNo.Point2D>( key );
    return DORNEMEXMath.Interpolate( p.x, p.y, t );
  }
}




/// ----------------------CValueFile-----------------------

internal class CValueFile : IValueFile {
  
  NHostData.IValueFileObjectCollection m_dc;
  
  public CValueFile(NHostData.IValueFileObjectCollection dc) {
    m_dc = dc;
  }

  /// <summary>
  /// The table is named with the requested name, and how the name is matched (for example case) is
  /// decided by the collection.
  /// </summary>
  IValueTable IValueFile.Try(string name) {
    object o = m_dc.GetObject( name );
    if (o == null ) {
      return null;
    }
    return new CReflectionValueTable( name, o );
  }

  /// <summary>
  /// Whether an out-of-range idx gives null is decided by the collection; this method turns a null
  /// object into a null table.
  /// </summary>
  IValueTable IValueFile.TryByIndex(int idx) {
    string name;
    object o = m_dc.GetObjectByIndex( out name, idx );
    if ( o == null ) {
      return null;
    }
    return new CReflectionValueTable(name, o);
  }
}

/// ---------------------CValueFileProvider-----------------------

internal class CValueFileProvider : IValueFileProvider {

  NHostData.IValueFileObjectCollectionProvider m_dcp;
  
  public CValueFileProvider(NHostData.IValueFileObjectCollectionProvider dcp) {
    m_dcp = dcp;
  }


  IValueFile IValueFileProvider.Try(string name) {
    NHostData.IValueFileObjectCollection o = m_dcp.GetObjectCollection( name );
    if (o == null) {
      return null;
    }
    return new CValueFile( o );
  }

  /// <summary>
  /// Track-info objects come from a store separate from file collections, so the same name can
  /// refer to a file and to a track-info table independently.
  /// </summary>
  IValueTable IValueFileProvider.TryTrackInfoTable(string name) {
    object o = m_dcp.GetTrackInfoObject( name );
    if ( o == null ) {
      return null;
    }
    return new CReflectionValueTable( name, o );
  }
}

#pragma warning restore 1591
