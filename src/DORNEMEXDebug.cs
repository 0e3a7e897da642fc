using UnityEngine;


public class DORNEMEXDebug
{
  /// <summary>
  /// These methods have empty bodies, so callers must not rely on them to stop execution.
  /// </summary>
  public static void Panic(string message)
  {

  }

  public static void Assert(bool v) {
  }

  public static void Assert(bool v, string fmt, params object[] args) {
  }
}
