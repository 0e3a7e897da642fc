/*
 * Base visual that stores the animation system handed to it through IMGIAnimatable, for its
 * subclasses to use.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class AMachVisual : MonoBehaviour, IMGIAnimatable
	{
		protected DORNEMEXAnimationSystem m_anim_system;

		void IMGIAnimatable.SetAnimSystem(DORNEMEXAnimationSystem anim_system)
		{
			m_anim_system = anim_system;
		}
	}
}
