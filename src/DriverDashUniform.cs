/*
 * Applies a driver uniform texture to the cockpit and picks the glove material by a substring of
 * the texture's name; a null texture changes nothing.
 */
using UnityEngine;
using DORNEMEX.Utility;

public class DriverDashUniform : MonoBehaviour
{
	[SerializeField] private Material m_default_gloves = null;
	[SerializeField] private Material m_eanrhardt_gloves = null;

	public void SetUniform(Texture t)
	{
		if (t == null)
			return;

		var ts = GetComponent<TextureSwapper>();
		ts.SetTexture("DriverCockpit_D", t);
		ts.SetMaterial("DriverGlove_D", t.name.Contains("HOLLOWAY_SR") ? m_eanrhardt_gloves : m_default_gloves);
	}
}
