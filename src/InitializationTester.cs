using System;
using System.Reflection;

// Tests fields for correct initialization
// Fill() sets int and float fields to invalid values that can be easily discerned by ReportUninitializedVariables()

// Use Construct() to construct a new object with filled fields
internal static class InitializationTester {
  
  /// <summary>
  /// 0x0f0f0f0f serves as an int that is unlikely to occur naturally.
  /// </summary>
  public const int INVALID_INT = 0x0f0f0f0f; // 252645135
  
  const string SENTINEL_FIELD = "_initialization_tester";
  
  public static 
  void Fill(object o) {
    Type t = o.GetType();
    // GetFields returns only public fields; private fields are not filled or checked.
    FieldInfo[] finfo = t.GetFields();
    bool found_sentinel = false;
    for (int i = 0;i < finfo.Length;i++) {
      if (finfo[i].FieldType == typeof(int)) {
        finfo[i].SetValue( o, INVALID_INT );
      }
      if (finfo[i].FieldType == typeof(float)) {
        finfo[i].SetValue( o, float.NaN );
      }
      if (finfo[i].Name == SENTINEL_FIELD) {
        found_sentinel = true;
      }
    }
  }

  static 
  bool is_initialized(FieldInfo fi, object o) {
    if (fi.FieldType == typeof(int) && (int)fi.GetValue( o ) == INVALID_INT) {
      return false;
    }
    if (fi.FieldType == typeof(float) && float.IsNaN( (float)fi.GetValue( o ) )) {
      return false;
    }
    return true;
  }

  public static 
  bool ReportUninitializedVariables(string what, object o) { 
    Type t = o.GetType();
    FieldInfo[] finfo = t.GetFields();
    bool any_uninit = false;
    bool is_sentinel_present = false;
    bool only_sentinel_uninit = false;
    for (int i = 0;i < finfo.Length;i++) {
      bool issen = finfo[i].Name == SENTINEL_FIELD;
      if (issen) {
        is_sentinel_present = true;
      }
      if (is_initialized( finfo[i], o )) {
        continue;
      }
      if (issen) {
        only_sentinel_uninit = true;
      } else {
        any_uninit = true;  
      }
    }
    // Only fields other than the sentinel count; an uninitialized sentinel does not make this
    // return true.
    return any_uninit;
  }

  // Does new T() and then calls Fill
  public static 
  T Construct<T>() where T : class, new() {
    T r = new T();  
    Fill( r );
    return r;
  }
}
