/*
 * Selectable UI item that is handed a selection tracker, reports whether it is disabled, and
 * receives EventSystems select and deselect events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace DORNEMEX.UI
{
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;
	using DORNEMEX.UI;

	public interface IMUI_Selectable
	{
	    void SetSelectionTracker(IMUI_SelectionTracker tracker);
	    bool IsDisabled();
	    void OnSelect(BaseEventData d);
	    void OnDeselect(BaseEventData d);
	}

}
