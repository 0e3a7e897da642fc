/*
 * Logging helpers forward to Unity's Debug.Log and Debug.LogError, while Panic and both Assert
 * overloads have empty bodies.
 */
using UnityEngine;


public class DORNEMEXDebug
{
  public static void Panic(string message)
  {

  }

  public static void Assert(bool v) {
  }

  public static void Assert(bool v, string fmt, params object[] args) {
  }

  public static void DBG_LOG(string message) {
    Debug.Log(message);
  }

  public static void DBG_LOG_ERROR(string message) {
    Debug.LogError(message);
  }
}
