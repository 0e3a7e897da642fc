// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;
using CalmeNo;

namespace NHostData
{
/// <summary>
/// Race-wide events, delivered without a viewport through NotifyGlobalEvent.
/// </summary>
public enum GlobalEvent
{
	BGGE_RACE_START,
	BGGE_RACE_OVER,
}

/// <summary>
/// Events for one view; NotifyViewportEvent pairs each with the viewport index it concerns.
/// </summary>
public enum ViewportEvent
{
	BGVE_PIT_SPEED_WARNING,
	BGVE_WRONG_PIT_LANE,
	BGVE_COURSE_PENALTY,
}

/// <summary>
/// Implemented by the host to receive both kinds of event.
/// </summary>
public interface IEventProvider
{
	void NotifyGlobalEvent(NHostData.GlobalEvent g);
	void NotifyViewportEvent(int viewport, NHostData.ViewportEvent e);
}
}// namespace NHostData
