/*
 * Wraps one fixed Unity colour behind IMGIColor, returning that same stored value for both the
 * display and basement lookups.
 */
using UnityEngine;

namespace DORNEMEX
{
	[System.Serializable]
	public class DORNEMEXBasicColor :  IMGIColor
	{
		UnityEngine.Color m_color;

		public DORNEMEXBasicColor(UnityEngine.Color our_color)
		{
			m_color = our_color;
		}

		public UnityEngine.Color GetColorDisplay()
		{
			return m_color;
		}
		
		public UnityEngine.Color GetColorBasement()
		{
			return m_color;
		}

	}
}
