/*
 * List element contract adding selection state, an id, and select and deselect callbacks.
 */
using UnityEngine;
using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.Elements
{
	public interface IListElement : IElement
	{
		bool IsSelected();
		bool IsSelectable();
		string GetSelectionID();

		void OnDeselect();
		void OnSelect();
	}
}
