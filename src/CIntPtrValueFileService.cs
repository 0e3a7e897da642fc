using System;
using System.Collections.Generic;

/// <summary>
/// Handle values wrap around after 1000000, and any value still in use is skipped, so a live handle
/// is never reused.
/// </summary>
internal class CIntPtrHandleManufacturer
{
  Dictionary<IntPtr, object> m_live_handles;
  int m_cur_h;

  public CIntPtrHandleManufacturer() {
    m_live_handles = new Dictionary<IntPtr, object>();
    m_cur_h = 0;
  }

  public IntPtr GetNULL() {
    return IntPtr.Zero;
  }

  public IntPtr CreateHandle( object val ) {
    // A null value gives the NULL handle, so callers treat "not found" and NULL alike.
    if (val == null) {
      return GetNULL();
    }
    do {
      m_cur_h = m_cur_h + 1;
      if ( m_cur_h > 1000000 ) {
        m_cur_h = 1;
      }
    } while ( (IntPtr)m_cur_h == GetNULL() || m_live_handles.ContainsKey( (IntPtr)m_cur_h ) );
    m_live_handles.Add( (IntPtr)m_cur_h, val );
    return (IntPtr)m_cur_h;
  }

  public void DestroyHandle( IntPtr p ) {
    DORNEMEXDebug.Assert( m_live_handles.ContainsKey(p) );
    m_live_handles.Remove( p );
  }

  public T GetObject<T>( IntPtr handle ) where T : class {
    if (handle == GetNULL()) {
      return null;
    }
    DORNEMEXDebug.Assert( m_live_handles.ContainsKey(  handle ), "Invalid handle" );
    T tv = m_live_handles[ handle ] as T;
    DORNEMEXDebug.Assert( tv != null, "Handle was incorrect type" );
    return tv;
  }

  public void FreeAllHandles() {
    // Wrapper handle lists are left stale; destroying them later would hit missing keys.
    m_live_handles.Clear(); // individual destroys would just slow this down
  }
}


///// ---------------------ValueFileWrapper--------------------

internal class ValueFileWrapper {

  /// <summary>
  /// This tracks table handles issued through this file so that ForgetFile can release them.
  /// </summary>
  List<IntPtr> m_vt_handles;
  CIntPtrHandleManufacturer m_hm;
  IValueFile m_vf;

  public ValueFileWrapper(IValueFile vf, CIntPtrHandleManufacturer hm) {
    m_vf = vf;
    m_hm = hm;
    m_vt_handles = new List<IntPtr>();
  }

  IntPtr make_handle( IValueTable vt ) {
    IntPtr h = m_hm.CreateHandle( vt );
    // Lookups that fail give NULL, which is not recorded, so NotifyDestroy never tries to destroy
    // it.
    if ( h != m_hm.GetNULL() ) {
      m_vt_handles.Add( h );
    }
    return h;
  }

  public void NotifyDestroy() {
    foreach (IntPtr h in m_vt_handles) {
      m_hm.DestroyHandle( h );
    }
  }

  public IntPtr TryTable( string name ) {
    IValueTable vt = m_vf.Try( name );
    return make_handle( vt );
  }
  
  public IntPtr TryTableByIndex( int idx ) {
    IValueTable vt = m_vf.TryByIndex( idx );
    return make_handle( vt );
  }
  
  
}

////// ----------------------CIntPtrValueFileService-------------------------

internal class CIntPtrValueFileService : IIntPtrValueFileService {

  // The purpose of this is to own the value file provider for finding collections by name,
  // in addition to storing a handle manufacturer, which is used to keep track of unique handles
  // and abort on fatal errors related to invalid handles (too late to handle them at this point..)
  
  CIntPtrHandleManufacturer m_hm;
  IValueFileProvider m_vfp;

  public CIntPtrValueFileService( NHostData.IValueFileObjectCollectionProvider vocp ) {
    m_vfp = new CValueFileProvider( vocp );
    m_hm = new CIntPtrHandleManufacturer();
  }

  ValueFileWrapper get_vf_wrapper( IntPtr p ) {
    return m_hm.GetObject<ValueFileWrapper>( p );
  }

  IntPtr IIntPtrValueFileService.TryFile( string name ) {
    IValueFile vf = m_vfp.Try( name );
    if (vf == null) {
      return m_hm.GetNULL();
    }
    ValueFileWrapper vfw = new ValueFileWrapper( vf, m_hm );
    return m_hm.CreateHandle( vfw );
  }

  void IIntPtrValueFileService.ForgetFile( IntPtr p ) {
    ValueFileWrapper vfw = get_vf_wrapper( p );
    // vfw can be null if file was not found
    if (vfw != null) {
      vfw.NotifyDestroy();
    }
    // The NULL handle was never registered by the manufacturer, so it is not destroyed.
    if (p != m_hm.GetNULL()) {
      m_hm.DestroyHandle( p );
    }
  }

  IntPtr IIntPtrValueFileService.TryTrackInfoTable( string name ) {
    IValueTable vt = m_vfp.TryTrackInfoTable( name );
    // Track-info table handles are not owned by any file wrapper, so they stay live until
    // AbandonAllHandles.
    return m_hm.CreateHandle( vt );
  }

  IntPtr IIntPtrValueFileService.TryTable( IntPtr vf, string name ) {
    var vfw = get_vf_wrapper( vf );
    // A NULL file handle gives a null wrapper, and this call then throws.
    return vfw.TryTable( name );
  }
  
  IntPtr IIntPtrValueFileService.TryTableByIndex( IntPtr vf, int idx ) {
    var vfw = get_vf_wrapper( vf );
    return vfw.TryTableByIndex( idx );
  }


  IValueTable IIntPtrValueFileService.GetVT( IntPtr p ) {
    return m_hm.GetObject<IValueTable>( p );
  }
  

  void IIntPtrValueFileService.AbandonAllHandles() {
    m_hm.FreeAllHandles();
  }
}


public class CValueFileObjectCollection : NHostData.IValueFileObjectCollection {

  struct Pair {
    public string name;
    public object o;

    public Pair(string _name, object _o) {
      name = _name;
      o = _o;
    }
  }

  List<Pair> m_list;
  Dictionary<string, object> m_dict;
  string m_name;

  // Implement IValueFileObjectCollection: I have a name, tell me it, and let me try and find objects by name or index

  public CValueFileObjectCollection(string name) {
    m_name = name;
    m_list = new List<Pair>();
    // Name lookup ignores case; index lookup keeps every added object in insertion order.
    m_dict = new Dictionary<string, object>( StringComparer.OrdinalIgnoreCase );
  }

  string NHostData.IValueFileObjectCollection.GetName() {
    return m_name;
  }

  object NHostData.IValueFileObjectCollection.GetObject( string name ) {
    object o;
    if ( m_dict.TryGetValue( name, out o ) ) {
      return o;
    }
    return null;
  }

  object NHostData.IValueFileObjectCollection.GetObjectByIndex( out string name, int idx ) {
    if (idx >= 0 && idx < m_list.Count) {
      name = m_list[ idx ].name;
      return m_list[ idx ].o;
    }
    name = null;
    return null;
  }
  
  public void AddObject( string name, object o ) {
    DORNEMEXDebug.Assert( o != null );
    m_list.Add( new Pair( name, o ) );
    // When names repeat, lookup by name returns the first object added, but lookup by index still
    // reaches every object.
    if ( !m_dict.ContainsKey( name ) ) {
      m_dict.Add( name, o );
    }
  }
}


public class CValueFileObjectCollectionProvider : NHostData.IValueFileObjectCollectionProvider {

  // Collection of value file collections
  Dictionary<string, NHostData.IValueFileObjectCollection> m_coll;

  // Hacky place to put TrackInfo, since it doesn't come from a file.
  // TrackInfo needs to be stored somewhere, and needs to be fine-grained: all CarControllers share the same
  // IntPtrValueFileService / ValueFileProvider / whatever, which means they will all return the same TrackInfo
  // (CarControllers get to choose their value files by name, first.)
  Dictionary<string, object> m_trackinfo_objects;

  public CValueFileObjectCollectionProvider() {
    m_coll = new Dictionary<string, NHostData.IValueFileObjectCollection>( StringComparer.OrdinalIgnoreCase );
    m_trackinfo_objects = new Dictionary<string, object>( StringComparer.OrdinalIgnoreCase );
  }

  NHostData.IValueFileObjectCollection NHostData.IValueFileObjectCollectionProvider.GetObjectCollection(string name) {
    NHostData.IValueFileObjectCollection o;
    m_coll.TryGetValue( name, out o ); // should return null in failure
    return o;   
  }
  

  object NHostData.IValueFileObjectCollectionProvider.GetTrackInfoObject( string name ) {
    object o;
    m_trackinfo_objects.TryGetValue( name, out o );
    return o;	
  }

  public void AddCollection( NHostData.IValueFileObjectCollection c ) {
    // Collections are keyed by their own name, ignoring case; adding a duplicate name throws.
    m_coll.Add( c.GetName(), c );
  }

  public void AddTrackInfoObject( string name, object o ) {
    // Adding a duplicate name throws, and the comparison ignores case.
    m_trackinfo_objects.Add( name, o );
  }
}
