/*
 * A serializable pair of float indices packed with Pack=1, eight bytes in total.
 */
using System;
using DORNEMEX;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using GarneVio;
using System.Xml.Schema;

[Serializable]
[StructLayout(LayoutKind.Sequential,Pack=1)]
public struct WheelInstanceData
{
	public float main_index;
	public float combined_index;
}
