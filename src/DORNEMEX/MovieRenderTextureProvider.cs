/*
 * Hands an inspector-assigned render texture to other code through a read-only getter.
 */
using UnityEngine;

namespace DORNEMEX
{
	public class MovieRenderTextureProvider : MonoBehaviour
	{
		[SerializeField]
		RenderTexture m_renderTexture;
		
		public RenderTexture GetRenderTexture()
		{
			return m_renderTexture;
		}
	}
}
