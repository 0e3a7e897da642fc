/*
 * Shared constants for the product name, version, menu and component paths and a section color
 * limit, plus the Alloy folder path.
 */
using System;
using UnityEngine;

public static class AlloyUtils
{
    public const string Name = "Alloy";
    public const string Version = "4.1.0";
    public const float SectionColorMax = 20f;
    public const string Path = "Alloy/";
    public const string MenuItem = "Window/Alloy/";
    public const string ComponentMenu = "Alloy/Alloy ";
  

    #region Properties

    public static string AssetsPath
    {
        // Built on each read; a data path ending in /Assets gives .../Assets/Alloy/ with a
        // trailing slash.
        get { return Application.dataPath + "/Alloy/"; }
    }
    #endregion

}
