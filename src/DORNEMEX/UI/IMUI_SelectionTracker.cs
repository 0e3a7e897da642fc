/*
 * Tracker that selectable items report their selection and deselection to.
 */
using UnityEngine;

namespace DORNEMEX.UI
{
	using UnityEngine;
	

	public interface IMUI_SelectionTracker
	{
	    void SetCurrentSelection(IMUI_Selectable o);
	    void NotifyOfDeselection(IMUI_Selectable o);
	}

}
