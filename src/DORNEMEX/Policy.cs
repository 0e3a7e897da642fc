/*
 * Fixed build and platform switches queried across the game. Most members return constants, so
 * changing a build type means editing the return value here. Only IsMarketingBuild and IsHeadless
 * are decided at run time.
 */
using DORNEMEX.Globals;
using UnityEngine;
using UnityEngine.Rendering;

namespace DORNEMEX
{
  public static class Policy
  {
    public static bool IsDemoBuild() { return false; }

    /// <summary>
    /// True only when the app runs as the game project and a marketing scenario is present.
    /// </summary>
    public static bool IsMarketingBuild() { return AppManager.AppRunModeIsGameProject() && ScenarioWarehouse.MarketingScenarioExists(); }
    public static bool IsInternalQABuild() { return false; }
    public static bool IsDebugBuild() { return false; }
    public static bool IsReleaseBuild() { return true; }
    public static bool IsPackageBuild() { return true; }
    public static bool IsEUBuild() { return false; }
    public static bool IsSteamBuild() { return true; }
    public static bool IsEditor() { return false; }
    public static bool IsPS4() { return false; }
    /// <summary>
    /// A Null graphics device means no rendering is happening, as when Unity runs without graphics.
    /// </summary>
    public static bool IsHeadless() { return SystemInfo.graphicsDeviceType == GraphicsDeviceType.Null; }
    public static bool ProfileRaceStart() { return false; }
    public static bool ProfileEachEvent() { return false; }
    public static bool ProfileQuickrace() { return false; }
    public static bool ForceAI() { return false; }
    public static bool ForceConsistentStart() { return false; }

  }
}
