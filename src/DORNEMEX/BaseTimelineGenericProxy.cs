using UnityEngine.Timeline;
using UnityEngine;

namespace DORNEMEX {

/// <summary>
/// Subclasses say which object to clone and which track types to bind; this class keeps the clone's
/// life in step with the timeline's bindings.
/// </summary>
public abstract class BaseTimelineGenericProxy : BaseTimelineTargetProxy {

	// ACQUIRE->INIT FLOW:
	// 0) Acquire objects based on 'find_target'
	// 1) Find bindings to tracks for our clones
	// 2) Initialize
	private bool m_acquired;
	/// <summary>
	/// Set only after the first Initialize, so OnValidate does not clone before the director and
	/// bindings are assigned.
	/// </summary>
	private bool m_inited;

	private ClonedAnimatorProxyHelper m_clone_helper =
		new ClonedAnimatorProxyHelper();

// 'find_target' finds the object that must be activated to be cloned.
	protected abstract GameObject find_target();

	private bool has_flag(TrackTypeFlags flags, TrackTypeFlags f)
	{
		// True only when every bit of f is set, so a combined mask works here too.
		return ((flags & f) == f);
	}

	private void bind_to_tracks(GameObject o)
	{
		var flags = GetRequiredTracks();
		if (has_flag(flags, TrackTypeFlags.ACTIVATION)) {
			bind_object_to_timeline<ActivationTrack>(o);
		}
		if (has_flag(flags, TrackTypeFlags.ANIMATION)) {
			bind_object_to_timeline<AnimationTrack>(o);
		}
		if (has_flag(flags, TrackTypeFlags.AUDIO)) {
			bind_object_to_timeline<AudioTrack>(o);
		}
	}

	private void unbind_tracks()
	{
		var flags = GetRequiredTracks();
		if (has_flag(flags, TrackTypeFlags.ACTIVATION)) {
			unbind_tracks_in_timeline<ActivationTrack>();
		}
		if (has_flag(flags, TrackTypeFlags.ANIMATION)) {
			unbind_tracks_in_timeline<AnimationTrack>();
		}
		if (has_flag(flags, TrackTypeFlags.AUDIO)) {
			unbind_tracks_in_timeline<AudioTrack>();
		}
	}

	private void acquire_object()
	{
		var targ = find_target();
		// A missing or inactive target is left alone and m_acquired stays false, so a later
		// release does nothing.
		if (targ == null || targ.activeSelf == false) {
			return;
		}

		var clone = m_clone_helper.ReplaceWithAnimatedClone(targ, transform);
		if (clone != null) {
			bind_to_tracks(clone);
			// With an activation track the clone starts hidden and the track decides when it
			// shows.
			if (has_flag(GetRequiredTracks(), TrackTypeFlags.ACTIVATION)) {
				clone.SetActive(false);
			}
			m_acquired = true;
		}
	}

	private void release_object()
	{
		// Guards against reverting twice, which would reactivate an original that a later acquire
		// has since hidden.
		if (m_acquired) {
			unbind_tracks();
			m_clone_helper.RevertToOriginal();
			m_acquired = false;
		}
	}

	/// <summary>
	/// Release before re-finding tracks so the null bindings go to the old track set, then bind the
	/// new clone to the new set.
	/// </summary>
	private void reinit()
	{
		release_object();
		find_bound_tracks();
		acquire_object();
	}

	private void OnValidate()
	{
		// This should be called before Awake() in edit mode.
		// This will release/acquire our object, replacing whatever we
		// previously had.
		// NOTE: This is not called during a build.
		if (m_inited) {
			reinit();
		}
	}

	sealed public override void Initialize()
	{
		acquire_object();
		m_inited = true;
	}

	sealed public override void PrepForDestruction()
	{
		// NOTE: This is not called during a build.
		release_object();
	}

	sealed public override void Refresh()
	{
		reinit();
	}

	/// <summary>
	/// Released before saving so the saved scene holds the original and no clone or clone bindings.
	/// </summary>
	sealed public override void PreSave()
	{
		release_object();
	}

	sealed public override void PostSave()
	{
		acquire_object();
	}
}
}
