/*
 * Vertical list toggle element that receives select and deselect notifications.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements
{
	public interface IVerticalListToggle : IElement
	{
		void OnSelect();
		void OnDeselect();
	}
}
