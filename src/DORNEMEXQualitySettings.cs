/*
 * Asset holding one shadow setup for each rendering situation: default, near chase camera, TV
 * camera, pit box and raceday. DORNEMEXShadowQualitySettings picks one of these blocks and writes
 * its fields into Unity's QualitySettings.
 */
using UnityEngine;
using System;
using DORNEMEX.Types;
using DORNEMEX.EventData;

public class DORNEMEXQualitySettings : ScriptableObject {
    [Header("Shadow Settings")]
    public ShadowSettings defaultShadowSettings;
    public ShadowSettings nearChaseShadowSettings;
    public ShadowSettings tvCamShadowSettings;
    public ShadowSettings pitboxShadowSettings;
	public ShadowSettings racedayShadowSettings;

    /// <summary>
    /// Converted to Unity's ShadowResolution by the map functions in DORNEMEXShadowQualitySettings;
    /// unknown values become LOW.
    /// </summary>
    public enum DORNEMEXShadowResolution
    {
        LOW,
        MEDIUM,
        HIGH,
        VERYHIGH
    }

    [System.Serializable]
    public class ShadowSettings
    {
        public ShadowProjection shadowProjection;
        public DORNEMEXShadowResolution shadowResolution;
        public float shadowDistance;
        public float shadowNearPlane;
        /// <summary>
        /// Written unchanged to QualitySettings.shadowCascades.
        /// </summary>
        public int shadowCascades;
        public Vector3 shadowCascade4Split;
        public float shadowCascade2Split;
    }
}
