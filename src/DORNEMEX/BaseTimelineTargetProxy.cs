/*
 * Ties a scene object to RuntimeObjectProxyTrack entries on a PlayableDirector's timeline, and
 * gives subclasses helpers to bind, find, create and delete the tracks grouped beside those proxy
 * tracks. A caller first hands over the director with _AssignDirector. FindBindings then collects
 * the proxy tracks whose generic binding is a GameObject carrying a proxy with an equal id. Every
 * other helper works from that collected list, so it must be rebuilt after the timeline or its
 * bindings change. Subclasses say which track kinds they need and implement the Initialize,
 * Refresh, PrepForDestruction, PreSave and PostSave hooks.
 */
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;
using System.Collections.Generic;

namespace DORNEMEX {
	public abstract class BaseTimelineTargetProxy : MonoBehaviour {
		/// <summary>
		/// The values are bit flags, so a proxy that needs activation and animation tracks returns
		/// ACTIVATION | ANIMATION, which is 3.
		/// </summary>
		[System.Flags]
		public enum TrackTypeFlags {
			NONE = 0,
			ACTIVATION = 1 << 0,
			ANIMATION = 1 << 1,
			AUDIO = 1 << 2
		}

		/// <summary>
		/// ids_match compares this value to tell this proxy apart from other proxies bound on the
		/// same timeline.
		/// </summary>
		[SerializeField, HideInInspector]
		private string m_proxy_id;

		// we need our own references to these to avoid
		// 'GameObject.Find' and related functions when restoring the binding.
		[SerializeField, HideInInspector]
		private PlayableDirector m_director;

		// Should match TrackTypeFlags.
		abstract public TrackTypeFlags GetRequiredTracks();

		abstract public void Initialize();
		abstract public void PrepForDestruction();
		abstract public void Refresh();
		abstract public void PreSave();
		abstract public void PostSave();

		// Tracks bound to the PlayableDirector that we manage.
		private List<RuntimeObjectProxyTrack> m_bound_tracks;

		public BaseTimelineTargetProxy()
		{
			// Each construction draws a fresh GUID string, so two separately created proxies do
			// not compare equal in ids_match.
			m_proxy_id = System.Guid.NewGuid().ToString();
		}

		private static bool ids_match(BaseTimelineTargetProxy a, BaseTimelineTargetProxy b)
		{
			// Matching is by id rather than by reference, so the proxy found on a bound GameObject
			// counts as this one whenever the two ids are equal.
			return a.m_proxy_id == b.m_proxy_id;
		}

		protected PlayableDirector get_director()
		{
			return m_director;
		}

		protected TimelineAsset get_timeline()
		{
			// Yields null when there is no director or its playable asset is not a TimelineAsset;
			// callers treat that as having no tracks.
			if (m_director != null) {
				return m_director.playableAsset as TimelineAsset;
			}
			return null;
		}

		// finds what tracks are bound to THIS proxy
		protected void find_bound_tracks()
		{
			// The list is rebuilt on every call, so entries from an earlier binding do not
			// survive; when nothing matches it is empty, not null.
			m_bound_tracks = new List<RuntimeObjectProxyTrack>();

			if (m_director == null) {
				// no director = no tracks.
				return;
			}

			var tl = get_timeline();
			if (tl != null) {
				// Only output tracks are scanned, and a track is kept only if it is a
				// RuntimeObjectProxyTrack bound to a GameObject whose proxy has an equal id.
				var tracks = tl.GetOutputTracks();
				foreach (var track in tracks) {
					var tt = track as RuntimeObjectProxyTrack;
					if (tt != null) {
						var bound = m_director.GetGenericBinding(tt);
						if (bound != null) {
							var go = bound as GameObject;
							if (go != null) {
								// GetComponent returns a single proxy, so on an object holding
								// several proxies only that one is compared.
								var mp = go.GetComponent<BaseTimelineTargetProxy>();
								if (mp != null && ids_match(this, mp)) {
									m_bound_tracks.Add(tt);
								}
							}
						}

					}
				}
			}
		}

		// Returns siblings if the track is inside a group.
		private static IEnumerable<TrackAsset> find_track_siblings(TrackAsset track)
		{
			// The siblings are the parent group's children, the track itself included; a proxy
			// track at the timeline root has no group and yields null.
			var gp = track.parent as GroupTrack;
			if (gp != null) {
				return gp.GetChildTracks();
			}
			return null;
		}

		private static IEnumerable<TrackAsset> find_proxy_children(RuntimeObjectProxyTrack track)
		{
			// The first sibling that is itself a GroupTrack is taken as the child group, and later
			// sibling groups are ignored; for a group holding proxy track P and subgroup G, G's
			// children are returned.
			var siblings = find_track_siblings(track);
			if (siblings != null) {
				foreach (var s in siblings) {
					var sg = s as GroupTrack;
					if (sg != null) {
						return sg.GetChildTracks();
					}
				}
			}
			return null;
		}

		private void do_for_proxy_children<T>(
			GameObject obj,
			System.Action<TrackAsset, GameObject> func)
		{
			// Runs func on each child of type T under every bound proxy track; if
			// find_bound_tracks has never run, the list is null and nothing happens.
			if (m_bound_tracks != null) {
				for (int i = 0; i < m_bound_tracks.Count; i++) {
					var tr = m_bound_tracks[i];

					// find children of my bound tracks that match T.
					var prox_children = find_proxy_children(tr);
					if (prox_children != null) {
						foreach (var c in prox_children) {
							if (c is T) {
								func(c, obj);
							}
						}
					}
				}
			}
		}

		protected void bind_object_to_timeline(TrackAsset target, GameObject obj)
		{
			// Needs the director to have been set by _AssignDirector first.
			m_director.SetGenericBinding(target, obj);
		}

		protected void bind_object_to_timeline<T>(GameObject obj)
			where T : TrackAsset
		{
			do_for_proxy_children<T>(obj,
				(trk, o) => {
					m_director.SetGenericBinding(trk, o);
				});
		}

		protected void unbind_tracks_in_timeline<T>()
			where T : TrackAsset
		{
			// Reuses the binding path with null, which clears the generic binding of each matching
			// child track.
			bind_object_to_timeline<T>(null);
		}

		// only looks under the first bound track for now.
		protected IEnumerable<T> find_proxy_children<T>() where T : TrackAsset
		{
			// Lazily yields T tracks from the first bound proxy track's child group only; nothing
			// is read until the result is enumerated.
			if (m_bound_tracks != null && m_bound_tracks.Count > 0) {
				var children = find_proxy_children(m_bound_tracks[0]);
				if (children != null) {
					foreach (var c in children) {
						var r = c as T;
						if (r != null) {
							yield return r;
						}
					}
				}
			}
		}

		// Assumes that all the children are siblings.
		protected T find_proxy_child<T>(string name)
			where T : TrackAsset
		{
			if (m_bound_tracks != null && m_bound_tracks.Count > 0) {
				var children = find_proxy_children(m_bound_tracks[0]);
				if (children != null) {
					foreach (var c in children) {
						var r = c as T;
						if (r != null) {
							// A null name matches any track of type T, so the first such track in
							// child order is returned.
							if (name == null || r.name == name) {
								return r;
							}
						}
					}
				}
			}
			return null;
		}

		protected T find_proxy_child<T>() where T : TrackAsset
		{
			return find_proxy_child<T>(null);
		}

		protected void delete_all_tracks_of_type<T>() where T : TrackAsset
		{
			if (m_director != null) {
				var tl = get_timeline();
				if (tl != null) {
					// Deletes only the T tracks in the first bound proxy's child group, not every
					// T track on the timeline.
					var tracks = find_proxy_children<T>();
					foreach (TrackAsset track in tracks) {
						tl.DeleteTrack(track);
					}
				}
			}
		}

		// Creates track with name under the same children as my bound tracks.
		// NOTE: Always creates a new track, regardless of the name.
		// Caller must bind.
		protected T create_track<T>(string name)
			where T : TrackAsset, new()
		{
			T result = null;
			if (m_director != null) {
				var tl = get_timeline();
				if (tl != null && m_bound_tracks != null && m_bound_tracks.Count > 0) {
					// The new track goes into the same group that find_proxy_children reads, so
					// find_proxy_child can find it afterwards. The result is null when there is no
					// director, timeline, bound track or sibling group.
					var siblings = find_track_siblings(m_bound_tracks[0]);
					if (siblings != null) {
						foreach (var s in siblings) {
							var sg = s as GroupTrack;
							if (sg != null) {
								result = tl.CreateTrack<T>(sg, name);
								break;
							}
						}
					}
				}
			}
			return result;
		}

		protected bool delete_track(TrackAsset track)
		{
			if (m_director != null) {
				var tl = get_timeline();
				if (tl != null) {
					return tl.DeleteTrack(track);
				}
			}
			// Also false when there is no director or no timeline.
			return false;
		}

		public void _AssignDirector(PlayableDirector d)
		{
			// Must run before FindBindings, because find_bound_tracks leaves the list empty when
			// there is no director.
			m_director = d;
		}

		public void FindBindings()
		{
			// CutSceneSupport calls this before Initialize and before Refresh, so the hooks see
			// fresh bindings.
			find_bound_tracks();
		}

		virtual public void SetName(string n)
		{
			name = n;
		}
	}
} // end namespace DORNEMEX
