/*
 * Asset holding a shared instanced rim material, rim material names and an array of wheel instance
 * data.
 */
using UnityEngine;

public class TireInstancingData : ScriptableObject
{

	public Material InstancedRimMaterial;
    public string[] RimMaterialName;
    public WheelInstanceData[] InstanceDataArray;

}
