// Stand-in for the Alloy shader framework's area light component: added beside a Light to give it
// a size for the Alloy shaders. Rendering shows nothing here, so it only carries its settings.
using UnityEngine;

[RequireComponent(typeof(Light))]
public class AlloyAreaLight : MonoBehaviour
{
	public float Radius;
	public float Length;
}
