/*
 * Timeline track with no behaviour of its own that can be bound to a proxy component.
 */
using UnityEngine.Timeline;
using System;

namespace DORNEMEX {
	[TrackBindingType(typeof(BaseTimelineTargetProxy))]
	[Serializable]
	public class RuntimeObjectProxyTrack : TrackAsset {
	}
} // end namespace DORNEMEX
