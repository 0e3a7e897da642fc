/*
 * Drives the race intro timeline and its audio. Activation starts the RACE_INTRO cut scene, starts
 * optional narration, and reads clip times from the camera tracks. Each Update then moves the
 * playhead across gaps: past the intro to the first race story when career narration isn't played,
 * and past the last active camera to the final segment. It also stops music while narration plays
 * and restarts it afterwards. Audio events are only created in the game project, and DestroyImpl
 * releases them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;
using DORNEMEX.Globals;
using DORNEMEX.AudioSystem;
using DORNEMEX.Types;
using Overlay;
using DORNEMEX.GameState;

namespace DORNEMEX {
	public class RaceIntroCutScene : Singleton<RaceIntroCutScene>, ICutSceneActivator {
		const int MAX_STORY_COUNT = 3;

		PlayableDirector m_director = null;
		/// <summary>
		/// Start of the earliest FINAL clip; -1 after reset means no FINAL clip has been seen yet.
		/// </summary>
		float m_final_t;
		/// <summary>
		/// Latest end time among the intro clips and the active race story clips.
		/// </summary>
		float m_last_cam_end_t;
		float m_intro_end_t;
		float m_race_story_start_t;

		DORNEMEXAudioEvent m_race_intro_snapshot;
		DORNEMEXAudioEvent m_race_intro_narration;
		DORNEMEXAudioEvent m_race_intro_narration_snapshot;

		class CamTrackList {
			public List<RuntimeObjectProxyTrack> tracks = new List<RuntimeObjectProxyTrack>(16);
		}

		/// <summary>
		/// Narration and its snapshot are only created when the career narration intro should play;
		/// either stays null when its audio event does not exist.
		/// </summary>
		public RaceIntroCutScene() {
			bool is_game_project = AppManager.AppRunModeIsGameProject();

			if (is_game_project) {
				m_race_intro_snapshot = DORNEMEXAudio.musicPlayer.CreateMusicSnapshot();
				if (OverlayHelper.ShouldPlayCareerNarrationIntro()) {
					m_race_intro_narration = get_race_intro_narration(DORNEMEXOptionsHub.GetGlobal().GetEventInfo());
					m_race_intro_narration_snapshot = get_race_intro_narration_snapshot();
				}
			}
		}

		/// <summary>
		/// Returns the earliest clip start, or 100000000 when there are no clips.
		/// </summary>
		static float get_first_time(IEnumerable<TimelineClip> clips) {
			float val = 100000000.0f;
			foreach (TimelineClip tl_clip in clips) {
				if (val < 0.0f || val > tl_clip.start) {
					val = (float)tl_clip.start;
				}
			}
			return val;
		}

		/// <summary>
		/// Returns the latest clip end, or 0 when there are no clips.
		/// </summary>
		static float get_last_time(IEnumerable<TimelineClip> clips) {
			float val = 0.0f;
			foreach (TimelineClip tl_clip in clips) {
				if (val < tl_clip.end) {
					val = (float)tl_clip.end;
				}
			}
			return val;
		}

		static DORNEMEXAudioEvent get_race_intro_narration(IEventInfo ei) {
			string narration_path = ei.resourceId;
			// A resourceId of "abc" gives the path "event:/RaceIntro/abc".
			string path = string.Format("{0}/{1}", "event:/RaceIntro", narration_path);
			if (DORNEMEXAudio.EventExists(path)) {
				DORNEMEXAudioEvent audio_inst = new DORNEMEXAudioEvent();
				audio_inst.CreateInstance(path, DORNEMEXAudioEvent.CallbackMode.DISABLED);
				return audio_inst;
			}
			return null;
		}

		static DORNEMEXAudioEvent get_race_intro_narration_snapshot() {
			if (DORNEMEXAudio.EventExists("snapshot:/race_intro_narration")) {
				DORNEMEXAudioEvent audio_inst = new DORNEMEXAudioEvent();
				audio_inst.CreateInstance("snapshot:/race_intro_narration", DORNEMEXAudioEvent.CallbackMode.DISABLED);
				return audio_inst;
			}
			return null;
		}

		public static int GetMaxRaceStories() { return MAX_STORY_COUNT; }

		void reset() {
			m_final_t = -1.0f;
			m_last_cam_end_t = 0.0f;
		}

		/// <summary>
		/// INTRO records the intro end and can raise the last camera end, while FINAL keeps the
		/// earliest clip start. Story segments only raise the last camera end for stories that are
		/// active, so cameras for inactive stories fall into the gap that Update skips.
		/// </summary>
		void update_times_for_segment(TimelineCameraProxy.RaceIntroSegment seg, AnimationTrack anim_trk) {
			switch (seg) {
				case TimelineCameraProxy.RaceIntroSegment.NONE:
					break;
				case TimelineCameraProxy.RaceIntroSegment.INTRO: {
						float t = get_last_time(anim_trk.GetClips());
						m_intro_end_t = t;
						if (m_last_cam_end_t < t) {
							m_last_cam_end_t = t;
						}
						break;
					}
				case TimelineCameraProxy.RaceIntroSegment.FINAL: {
						var clips = anim_trk.GetClips();
						foreach (TimelineClip tl_cl in clips) {
							if (m_final_t < 0.0f || tl_cl.start < m_final_t) {
								m_final_t = (float)tl_cl.start;
							}
						}
						break;
					}
				case TimelineCameraProxy.RaceIntroSegment.LONG_INTRO:
					break;
				default: //intentionally before race stories
					// A segment value of 2 gives story index 1, and that story only counts when at
					// least two stories are active.
					int story_idx = (int)seg - 1;

					if (story_idx == 0) {
						m_race_story_start_t = get_first_time(anim_trk.GetClips());
					}
					int num_active_stories = RaceStoryManager.Instance.GetNumActiveStories();
					if (story_idx < num_active_stories) {
						float t = get_last_time(anim_trk.GetClips());
						if (m_last_cam_end_t < t) {
							m_last_cam_end_t = t;
						}
					}
					break;
			}
		}

		void find_times() {
			//have to do this based on type since we are messing about with the existing tracks instead of
			//  instantiating + binding ourselves, so we cant just put them in the right order, and even if
			//  we did that, they are not sequential...

			//so unfortunate that we can't just use track names...

			const int NUM_VALID_CAMERA_TYPES = 3;
			CamTrackList[] tracklisten = new CamTrackList[NUM_VALID_CAMERA_TYPES];
			for (int i = 0; i < tracklisten.Length; i++) {
				tracklisten[i] = new CamTrackList();
			}

			// Visits every camera proxy in the running director, whatever order its tracks are in.
			var iter = CutSceneSupport.GetCameraAnimationProxys(m_director);
			while (iter.MoveNext()) {
				var camera_proxy = iter.Current;
				var proxy_anim_track = camera_proxy.GetAnimationTrack();
				var seg = camera_proxy.GetRaceIntroSegment();

				update_times_for_segment(seg, proxy_anim_track);
			}
		}

		protected override void DestroyImpl() {
			if (m_race_intro_narration != null) {
				m_race_intro_narration.DestroyInstance();
				m_race_intro_narration = null;
			}
			if (m_race_intro_narration_snapshot != null) {
				m_race_intro_narration_snapshot.DestroyInstance();
				m_race_intro_narration_snapshot = null;
			}
			if (m_race_intro_snapshot != null) {
				m_race_intro_snapshot.DestroyInstance();
				m_race_intro_snapshot = null;
			}
		}

		public bool IntroIsReadyToEnd() {
			return (m_director != null) && CutSceneSupport.IsAlmostFinished(m_director);
		}

		/// <summary>
		/// True within three fade durations of the end; with a 30 s timeline and a 0.5 s fade, that
		/// means after 28.5 s.
		/// </summary>
		public bool IntroIsMostLikelyOnFinalFade() {
			if (m_director != null) {
				TimelineAsset seq = m_director.playableAsset as TimelineAsset;
				if (seq != null) {
					return m_director.time > seq.duration - (3.0f * VSFade.FadeDuration());
				}
			}
			return false;
		}

		public void Update() {
			bool narration_playing = false;
			if (m_race_intro_narration != null) {
				narration_playing = m_race_intro_narration.isPlaying;
			}

			if (narration_playing) {
				// Stopped on every frame the narration plays; the else branch restarts the music
				// once narration has ended.
				DORNEMEXAudio.musicPlayer.Stop(2.0f, null);
			} else {
				if (m_race_intro_narration_snapshot != null && m_race_intro_narration_snapshot.isPlaying) {
					m_race_intro_narration_snapshot.Stop(true);
				}
				if (!DORNEMEXAudio.musicPlayer.IsPlaying()) {
					DORNEMEXAudio.musicPlayer.Play(2.0f);
					if (m_race_intro_snapshot != null) {
						// The intro snapshot only plays when the player's music volume is above
						// zero.
						int music_vol = GSProxy.playerState.GetSettingsData().musicVolume;
						if (music_vol > 0) {
							m_race_intro_snapshot.Play();
						}
					}
				}
			}
			if (m_director != null) {
				if (!OverlayHelper.ShouldPlayCareerNarrationIntro()) {
					// Without narration, jumps from the end of the intro straight to the first
					// race story.
					if (m_director.time > m_intro_end_t && m_director.time < m_race_story_start_t) {
						m_director.time = m_race_story_start_t;
					}
				}
				// With a last camera end of 25 and a final start of 40, a time of 26 jumps to 40.
				// When no FINAL clip exists, m_final_t stays at -1 and no jump happens.
				if (m_director.time > m_last_cam_end_t && m_director.time < m_final_t) {
					m_director.time = m_final_t;
				}
			}
		}

		void ICutSceneActivator.Activate() {
			if (!CutSceneManager.isInstantiated) {
				//can't do anything more, so cut out now
				return;
			}
			// Clears the stored times before find_times rebuilds them for the new director.
			reset();

			if (m_race_intro_narration != null) {
				m_race_intro_narration.Play();
				if (m_race_intro_narration_snapshot != null) {
					m_race_intro_narration_snapshot.Play();
				}
			}

			// The clips are reset before StartCutScene creates the director, and find_times reads
			// that director's tracks afterwards.
			CutSceneManager.Instance.ResetRaceIntroClips();

			m_director = CutSceneManager.Instance.StartCutScene(CutSceneManager.CSType.RACE_INTRO);

			find_times();
		}

		void ICutSceneActivator.Deactivate() {
			if (m_race_intro_narration != null && m_race_intro_narration.isPlaying) {
				m_race_intro_narration.Stop(true);
			}
			if (m_race_intro_narration_snapshot != null) {
				m_race_intro_narration_snapshot.Stop(true);
			}
			if (m_race_intro_snapshot != null && m_race_intro_snapshot.isPlaying) {
				m_race_intro_snapshot.Stop(true);
			}

			if (DORNEMEXAudio.musicPlayer != null) {
				DORNEMEXAudio.musicPlayer.Stop(2.0f, null);
			}
			// The cut scene is stopped only after all audio has been stopped.
			CutSceneManager.Instance.StopCutScene(m_director);
			//also don't hold onto this anymore
			m_director = null;
		}
	}
}
