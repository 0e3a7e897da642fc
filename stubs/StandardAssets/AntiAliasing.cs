// Stand-in for Unity's Cinematic Image Effects package (compiled into the game assembly): the
// anti-aliasing component whose methods the game's IAntiAliasing hooks are handed. Draws nothing.
using UnityEngine;

namespace UnityStandardAssets.CinematicEffects
{
	public class AntiAliasing : MonoBehaviour
	{
	}
}
