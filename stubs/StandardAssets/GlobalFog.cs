// Stand-in for Unity's Standard Assets image effects (compiled into the game assembly, where the
// package's scripts sit in a Unity project): the height fog a race camera carries. It keeps the
// settings it is given and draws nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class GlobalFog : MonoBehaviour
	{
		public float height = 1.0f;
		public float heightDensity = 2.0f;
		public float startDistance = 0.0f;
		public float maxFogAmt = 1.0f;
	}
}
