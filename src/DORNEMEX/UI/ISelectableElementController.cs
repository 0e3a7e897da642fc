/*
 * Controller that is told to refresh itself for the current selection.
 */
using UnityEngine;

namespace DORNEMEX.UI
{
	using UnityEngine;

	public interface ISelectableElementController
	{
	    void UpdateForCurrentSelection();
	}

}
