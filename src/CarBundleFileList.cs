/*
 * A Unity ScriptableObject asset whose Files string array is serialized with the asset.
 */
using DORNEMEX.Types;
using UnityEngine;

[System.Serializable]
public class CarBundleFileList : ScriptableObject
{
    public string[] Files;
}
