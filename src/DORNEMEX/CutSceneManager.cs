/*
 * Singleton that, on Start, loads one cut-scene prefab per CSType for the current track plus a
 * race intro clip library, asynchronously, and then instantiates and plays them on request. While
 * loading it acts as a message relay restrictor and blocks relayed race messages. StartCutScene
 * copies a loaded prefab, initializes its proxies, plays the director and refreshes the bindings.
 * StopCutScene prepares the proxies and destroys the copy. IsApparentlyOK turns false once any
 * slot that is loaded fails.
 */
using UnityEngine;
using DORNEMEX.Types;
using DORNEMEX.TrackSupport;
using System.Collections;
using UnityEngine.Playables;

namespace DORNEMEX {
	public class CutSceneManager : MonoSingleton<CutSceneManager>,
		IMGIRaceMessageRelayRestrictor {

		/// <summary>
		/// MAX is the slot count, which sizes m_lib and bounds the load loop, giving two slots.
		/// </summary>
		public enum CSType {
			LANDING = 0,
			RACE_INTRO,
			MAX
		}

		private RaceIntroClipLibrary m_ri_clip_lib;

		// While loading cut scenes, we do NOT want to relay track
		// messages at a global level: other components need to specifically
		// relay them to their playable directors :(
		private bool m_restrict_msgs;

		/// <summary>
		/// Indexed by CSType; a null slot means a lite version, a load not yet finished, or a
		/// failed load.
		/// </summary>
		private GameObject[] m_lib;
		private bool m_apparently_ok;
		private bool m_cutscene_active;

		private static bool use_lite_cutscenes()
		{
			if (Policy.IsReleaseBuild()) {
				return false;
			}

			return false;
		}

		// NOTE: Leaving this in doesn't mean LandingCutScene isn't going to be
		// loaded! It just means we won't use it.
		private static bool should_use_lite_version(CSType t)
		{
			if (use_lite_cutscenes() == false) {
				return false;
			}

			switch (t) {
			case CSType.RACE_INTRO:
				return false;
			}
			return true;
		}

		private static string get_resource_name(CSType t, string res_id)
		{
			switch (t) {
			case CSType.LANDING:
				return CutSceneSupport.GetLandingAnimName(res_id);
			case CSType.RACE_INTRO:
				return "RaceIntroCutScene";
			}
			return null;
		}

		private static T get_res_from_req<T>(ResourceRequest req, string name)
			where T : class
		{
			var o = req.asset as T;
			return o;
		}

		IEnumerator load_cut_scenes(string res_id)
		{
			m_lib = new GameObject[(int)CSType.MAX];
			m_apparently_ok = true;
			m_restrict_msgs = true;

			// Each load is awaited in turn, so the slots fill in CSType order, and StartCutScene
			// returns null for a later slot until its load is done.
			for (CSType i = CSType.LANDING; i < CSType.MAX; i++) {

				if (should_use_lite_version(i)) {
					m_lib[(int)i] = null;
				}
				else {
					var res_name = get_resource_name(i, res_id);

					var req = DORNEMEXResources.LoadAsyncGameYearAgnostic(res_name);
					// Yielding the ResourceRequest suspends the coroutine until the asset has
					// loaded.
					yield return req;

					var obj = get_res_from_req<GameObject>(req, res_name);

					m_lib[(int)i] = obj;
					// A single failed slot marks the whole set as not OK, but the remaining slots
					// still load.
					if (obj == null) {
						m_apparently_ok = false;
					}
				}
			}

			var clip_lib_name = "RaceIntroClips";
			var clip_lib_req = DORNEMEXResources.LoadAsyncGameYearAgnostic(clip_lib_name);
			yield return clip_lib_req;

			m_ri_clip_lib = get_res_from_req<RaceIntroClipLibrary>(clip_lib_req, clip_lib_name);

			// Messages are allowed again only after the clip library has loaded too.
			m_restrict_msgs = false;
		}

		private void unload_cut_scenes()
		{
			for (int i = 0; i < m_lib.Length; i++) {
				m_lib[i] = null;
			}

			m_lib = null;
			m_ri_clip_lib = null;
		}

		private string remove_clone_from_name(string name)
		{
			// Removes Unity's instance suffix, so RaceIntroCutScene(Clone) becomes
			// RaceIntroCutScene.
			return name.Replace("(Clone)", string.Empty);
		}

		private void Start()
		{
			// Registered before the coroutine starts; its first synchronous step sets
			// m_restrict_msgs, so messages are blocked for the whole load.
			DORNEMEXRaceMessageRelayer.TryAddRestrictor(this);

			var res_id = DORNEMEXOptionsHub.GetGlobal()
				.GetEventInfo().track.resourceId;

			this.StartCoroutine(load_cut_scenes(res_id));
		}

		protected override void DestroyImpl()
		{
			unload_cut_scenes();
		}

		/// <summary>
		/// Returns null until loading has begun, or while the requested slot is still null or
		/// failed to load.
		/// </summary>
		public PlayableDirector StartCutScene(CSType type)
		{
			if (m_lib == null) {
				return null;
			}

			var original = m_lib[(int)type];
			if (original == null) {
				return null;
			}
			var created = Object.Instantiate(original);
			created.name = remove_clone_from_name(created.name);
			var director = created.GetComponent<PlayableDirector>();
			// Proxies get their director and bindings before Play, then RefreshTimeline rebinds
			// them while the director is running.
			CutSceneSupport.InitializeProxys(director);

			director.Play();
			CutSceneSupport.RefreshTimeline(director);
			m_cutscene_active = true;
			return director;
		}

		public void StopCutScene(PlayableDirector director)
		{
			if (director != null) {
				m_cutscene_active = false;
				// Proxies release their clones before the instance holding them is destroyed.
				CutSceneSupport.PrepProxysForDestruction(director);
				Object.Destroy(director.gameObject);
			}
		}

		public void ResetRaceIntroClips()
		{
			if (m_ri_clip_lib != null) {
				m_ri_clip_lib.Reset();
			}
		}

		public bool CutSceneIsActive()
		{
			return m_cutscene_active;
		}

		public AnimationClip GetRaceIntroClip(RaceIntroClipLibrary.ClipSetType type)
		{
			var set = m_ri_clip_lib.GetClipSet(type);
			// Each call returns a clip from that set that has not been handed out yet, until all
			// are used; ResetRaceIntroClips starts the rotation over.
			return set.GetFreshClip();
		}

		public bool IsApparentlyOK()
		{
			return m_apparently_ok;
		}

		// IMGIRaceMessageRelayRestrictor
		bool IMGIRaceMessageRelayRestrictor.MessagesAreAllowed()
		{
			return !m_restrict_msgs;
		}
	} // end of class CutSceneManager
} // end namespace DORNEMEX
