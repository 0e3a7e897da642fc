/*
 * Static helpers that run every BaseTimelineTargetProxy under a director's GameObject through its
 * lifecycle, and search timelines for proxy tracks and camera proxies. Proxies are gathered with
 * GetComponentsInChildren, inactive ones included. Each lifecycle call assigns or refreshes the
 * bindings before the proxy's own hook runs.
 */
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;
using System.Collections.Generic;

namespace DORNEMEX {

public static class CutSceneSupport {
	private static T[] get_objs<T>(GameObject go)
		where T : UnityEngine.Object
	{
		return go.GetComponentsInChildren<T>(true);
	}

	private static BaseTimelineTargetProxy[] get_proxys(GameObject go)
	{
		return get_objs<BaseTimelineTargetProxy>(go);
	}

	delegate void track_fn<T>(T t);

	/// <summary>
	/// Walks the tracks depth first: a track reaches fn before its descendants, and the walk goes
	/// into its children whether or not it matched.
	/// </summary>
	private static void find_proxy_tracks<T>(IEnumerable<TrackAsset> tracks,
		track_fn<T> fn) where T: TrackAsset
	{
		foreach (var t in tracks) {
			var rt = t as T;
			if (rt != null) {
				fn(rt);
			}
			find_proxy_tracks(t.GetChildTracks(), fn);
		}
	}

	public static bool disableCameraFadeObjects { get; set; } = false;
	public static bool disableAutoAdvancePastRaceIntro { get; set; } = false;
	public static bool disableRandomizingRaceIntroClips { get; set; } = false;
	public static bool forceAllRaceStories { get; set; } = false;

	public static string GetLandingAnimName(string track_res_id)
	{
		// For example, track id abc gives ABC_LandingTimeline.
		return string.Format("{0}_LandingTimeline", track_res_id.ToUpperInvariant());
	}

	public static void RefreshTimeline(PlayableDirector director)
	{
		// The time is saved before Stop and restored after Play, so the playhead keeps its place
		// while the proxies rebind.
		double save_time = director.time;
		director.Stop();

		var proxy_play = get_proxys(director.gameObject);
		for (int i = 0; i < proxy_play.Length; i++) {
			proxy_play[i].FindBindings();
			proxy_play[i].Refresh();
		}
		director.Play();
		director.time = save_time;
	}

	public static void InitializeProxys(PlayableDirector director)
	{
		var proxy_play = get_proxys(director.gameObject);
		for (int i = 0; i < proxy_play.Length; i++) {
			proxy_play[i]._AssignDirector(director);
			proxy_play[i].FindBindings();
			proxy_play[i].Initialize();
		}
	}

	public static void PrepProxysForDestruction(PlayableDirector director)
	{
		var proxy_play = get_proxys(director.gameObject);
		for (int i = 0; i < proxy_play.Length; i++) {
			proxy_play[i].PrepForDestruction();
		}
	}

	public static bool IsAlmostFinished(PlayableDirector director)
	{
		var tl = director.playableAsset as TimelineAsset;
		if (tl != null) {
			// True within two fade durations of the end; with a duration of 10 and a fade of 0.5
			// it is true after 9. An asset that is not a timeline counts as finished.
			return director.time > (tl.duration - (VSFade.FadeDuration() * 2.0f));
		}
		return true;
	}

	public static IEnumerable<RuntimeObjectProxyTrack> GetProxyTracks(TimelineAsset tl)
	{
		// 128 is only the starting capacity; the list grows past it.
		var rts = new List<RuntimeObjectProxyTrack>(128);
		find_proxy_tracks(tl.GetRootTracks(), (RuntimeObjectProxyTrack x) => {
			rts.Add(x);
		});
		return rts;
	}

	/// <summary>
	/// Lazily yields, in depth-first track order, the TimelineCameraProxy of each proxy track bound
	/// to a GameObject that has one.
	/// </summary>
	public static IEnumerator<TimelineCameraProxy> GetCameraAnimationProxys(PlayableDirector director)
	{
		var tl = director.playableAsset as TimelineAsset;
		if (tl != null) {
			// find all track proxys, figure out which ones DON'T have tracks,
			// list all tracks, check which ones are NOT bound.
			var proxy_tracks = GetProxyTracks(tl);

			foreach (var t in proxy_tracks) {
				// is there a track bound on this timeline?
				var bound = director.GetGenericBinding(t) as GameObject;
				if (bound != null) {
					var cam_proxy = bound.GetComponent<TimelineCameraProxy>();
					if (cam_proxy != null) {
						yield return cam_proxy;
					}
				}
			}
		}
	}
} // end class CutSceneSupport

} // end namespace DORNEMEX
