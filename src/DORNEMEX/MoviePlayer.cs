/*
 * Plays prerendered movies by loading an additive scene that provides a movie camera and render
 * texture, playing a MovieInstance into that texture, then unloading the scene. Around playback it
 * stops and restarts music, and it stops a playing UI video and leaves the UI car camera mode,
 * restoring both afterwards. The in-race variant also hides the race camera between the scene-load
 * and pre-unload events and sets a flag that can be queried. MovieInstance pairs a platform movie
 * renderer with an optional external audio track, and when audio exists it syncs video time to
 * audio time each frame.
 */
using System;
using System.IO;
using System.Collections;

using DORNEMEX;
using DORNEMEX.Globals;
using DORNEMEX.Types;
using DORNEMEX.AudioSystem;
using DORNEMEX.Utility;
using DORNEMEX.Input;

using RaceCameras;
using DORNEMEX.UI.Attach;

using Player = DORNEMEX.Input.GameDigitalControlType;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace DORNEMEX {

public class MoviePlayer : Singleton<MoviePlayer> {
	public event Action e_on_scene_load;
	public event Action e_on_pre_unload;

	[Flags]
	public enum PlaybackFlags {
		NONE = 0,
		/// <summary>
		/// LOOPING maps to a platform flag, while ALLOW_SKIP is handled only by MovieInstance's own
		/// play loop.
		/// </summary>
		LOOPING = 1 << 0,
		ALLOW_SKIP = 1 << 1,
	}

	/// <summary>
	/// True only between the scene-load and pre-unload events of an in-game movie.
	/// </summary>
	private bool m_ingame_scene_is_loaded;

	//-----------------------------------------------------------------------------
	private static Camera find_race_camera() {
		return RaceCameraPackage.Instance.GetCamera(0);
	}

	//-----------------------------------------------------------------------------
	private IEnumerator play_fullscreen_movie_common(string name, PlaybackFlags flags) {
		// Music is stopped before the scene loads and restarted near the end, whether or not the
		// movie actually played.
		if (DORNEMEXAudio.musicPlayer != null) {
			DORNEMEXAudio.musicPlayer.Stop(2f, null);
		}

		AsyncOperation ops = SceneManager.LoadSceneAsync("UnityPlatformMoviePlayer", LoadSceneMode.Additive);

		// Yielding the AsyncOperation resumes this coroutine once the additive scene has loaded,
		// so its objects can be found below.
		yield return ops;

		if (e_on_scene_load != null) {
			e_on_scene_load();
		}

		// Both objects are looked up by name in the loaded scene. If the camera or the render
		// texture is missing, playback is skipped, but the music, event and unload steps still
		// run.
		GameObject cam_obj = GameObject.Find("MovieCamera");
		Camera cam = null;

		if (cam_obj != null) {
			cam = cam_obj.GetComponent<Camera>();
		}

		GameObject rt_obj = GameObject.Find("MovieRenderTextureProvider");
		RenderTexture rt = null;

		if (rt_obj != null) {
			MovieRenderTextureProvider comp = rt_obj.GetComponent<MovieRenderTextureProvider>();

			if (comp != null) {
				rt = comp.GetRenderTexture();
				// Clears the render texture to black so nothing stale shows before the first movie
				// frame.
				Graphics.Blit(Texture2D.blackTexture, rt);
			}
		}

		bool ready_to_play = true;

		if (rt == null) {
			ready_to_play = false;
		}

		if (cam == null) {
			ready_to_play = false;
		}

		if (ready_to_play) {
			bool ui_movie_was_playing = false;
			UIMovieController uimc = null;

			if (UI_Attach.isInstantiated) {
				uimc = UI_Attach.Instance.GetVideoCanvasObject();

				if (uimc != null) {
					ui_movie_was_playing = uimc.IsPlaying();
					// The UI video is stopped before the fullscreen movie and restarted afterwards
					// only if it had been playing.
					yield return uimc.StopMovie();
				}
			}

			UICar.CameraMode old_ui_car_mode = UICar.GetCameraMode();
			yield return UICar.LeaveMode(old_ui_car_mode);
			// The using block disposes the instance after playback, which stops it and destroys
			// its platform renderer. The camera is enabled from the play callback, which runs
			// after playback has been initiated.
			using (IMovieInstance m = MoviePlayer.CreateRenderTextureMovie(name, rt, flags)) {
				yield return m.Play(() => {
					cam.enabled = true;
				});
			}

			yield return UICar.EnterMode(old_ui_car_mode);

			if (ui_movie_was_playing) {
				if (uimc != null) {
					uimc.PlayMovie();

					// Waits until the restarted UI video reports playing, plus one more frame,
					// before disabling the movie camera.
					while (!uimc.IsPlaying()) {
						yield return null;
					}

					yield return null;
				}
			}

			cam.enabled = false;
		}

		if (DORNEMEXAudio.musicPlayer != null) {
			DORNEMEXAudio.musicPlayer.Play(2f);
		}

		// Raised while the movie scene is still loaded, before the unload starts.
		if (e_on_pre_unload != null) {
			e_on_pre_unload();
		}

		yield return SceneManager.UnloadSceneAsync("UnityPlatformMoviePlayer");
	}

	//-----------------------------------------------------------------------------
	public static IMovieInstance CreateRenderTextureMovie(string name, RenderTexture target, PlaybackFlags flags) {
		return new MovieInstance(name, target, flags);
	}

	//-----------------------------------------------------------------------------
	public static IMovieInstance CreateFullscreenMovie(string name, PlaybackFlags flags) {
		// CreateMovieRenderer receives a null render texture here.
		return new MovieInstance(name, null, flags);
	}

	//-----------------------------------------------------------------------------
	public IEnumerator PlayFullscreenMovie(string name, PlaybackFlags flags) {
		yield return play_fullscreen_movie_common(name, flags);
	}

	//-----------------------------------------------------------------------------
	public IEnumerator PlayFullscreenInGameMovie(string name, PlaybackFlags flags, Action f_on_unload = null) {
		// The caller's handler is added before on_pre_unload, and multicast delegates run in
		// subscription order, so it runs before the race camera is reactivated.
		if (f_on_unload != null) {
			e_on_pre_unload += f_on_unload;
		}

		// The race camera is fetched once, before loading, and captured by both lambdas.
		Camera phys_cam = find_race_camera();

		Action on_load = () => {
			phys_cam.gameObject.SetActive(false);
			m_ingame_scene_is_loaded = true;
		};

		Action on_pre_unload = () => {
			phys_cam.gameObject.SetActive(true);
			m_ingame_scene_is_loaded = false;
		};

		e_on_scene_load += on_load;
		e_on_pre_unload += on_pre_unload;

		yield return play_fullscreen_movie_common(name, flags);

		// All handlers added above are removed after the common coroutine finishes, so they apply
		// to this playback only.
		e_on_pre_unload -= on_pre_unload;
		e_on_scene_load -= on_load;

		if (f_on_unload != null) {
			e_on_pre_unload -= f_on_unload;
		}
	}

	//! \brief Returns true if this MoviePlayer instance was used to play a full screen video file while in a race.
	/*! The intent is to call IsInGameMovieLoaded() from the RaceBaseState.OnDisableState() method to determine if
		we are in the middle of playing a prerender video using MoviePlayer... OnDisableState() will then skip
		code that sets in-race fullscreen menu controls that would conflict with the playback of the prerender. */
	public bool IsInGameMovieLoaded() {
		return m_ingame_scene_is_loaded;
	}

	//------------------------------------------------------------------------------
	private static class MovieAudioSourceFactory {
		private static string make_file_name(string movie_name) {
			// The audio path is the common streaming assets folder, then Movies, then the movie
			// name with a fixed suffix. Slashes become backslashes on platforms that need them.
			string streaming_assets_dir = PlatformStreamingAssetsHelper.GetPath(PlatformStreamingAssetsHelper.Location.Common);
			string file_path = StringUtil.CombineAllPaths(streaming_assets_dir, new string[] {
				"Movies",
				movie_name + ".ogg.binary"
			});
			if (Util.ThisPlatformDoesNotLikeForwardSlashesInPathsForFileLib()) {
				file_path = file_path.Replace('/', '\\');
			}
			return file_path;
		}

		//------------------------------------------------------------------------------
		public static IMovieAudioSource GetMovieAudioSource(string movie_name) {
			string full_path = MovieAudioSourceFactory.make_file_name(movie_name);

			// A missing file returns null, and the movie then plays without external audio.
			if (File.Exists(full_path)) {
				return new DORNEMEX.AudioSystem.FMODMovieAudioSource(full_path);
			}

			return null;
		}
	}

	//------------------------------------------------------------------------------
	private class MovieInstance : IMovieInstance, IDisposable {
		//------------------------------------------------------------------------------
		public MovieInstance(string name, RenderTexture target, PlaybackFlags flags) {
			m_flags = flags;
			m_name = name;
			m_rt = target;

			this.create();
		}

		//------------------------------------------------------------------------------
		private static bool has_flag(PlaybackFlags flags, PlaybackFlags f) {
			// True only when every bit of f is set in flags.
			return (flags & f) == f;
		}

		//------------------------------------------------------------------------------
		private static PlatMoviePlaybackFlags get_plat_flags(PlaybackFlags f) {
			if (has_flag(f, PlaybackFlags.LOOPING)) {
				return PlatMoviePlaybackFlags.LOOP;
			}

			return PlatMoviePlaybackFlags.NONE;
		}

		//------------------------------------------------------------------------------
		private static IMovieAudioSource get_audio_source(string name, PlaybackFlags flags) {
			// Flags are not consulted; the audio source depends only on the name.
			return MoviePlayer.MovieAudioSourceFactory.GetMovieAudioSource(name);
		}

		//------------------------------------------------------------------------------
		private static bool player_requested_stop() {
			IPlayerControls pc = InputSys.Global().GetPlayerControls(0);

			// With a primary device, player 0's skip control is checked even when UI input is
			// disabled. Without one, a SOUTH press on any registered device counts, which
			// AffirmingInputDevice can trigger.
			if (pc.HasPrimaryDevice()) {
				if (pc.ButtonHitIgnoringUIEnabled(Player.UI_SKIP_ANIMATION)) {
					return true;
				}
			}
			else {
				if (InputSys.Global().FindDevicePressingButton(ControllerDigitalControlType.SOUTH) != null) {
					return true;
				}
			}

			return false;
		}

		//------------------------------------------------------------------------------
		private void create() {
			m_aud = MovieInstance.get_audio_source(m_name, m_flags);

			PlatMoviePlaybackFlags plat_flags = MovieInstance.get_plat_flags(m_flags);

			if (m_aud != null) {
				// Tells the platform renderer that sound comes from the separate audio source.
				plat_flags |= PlatMoviePlaybackFlags.HAS_EXTERNAL_AUDIO;
			}

			m_mr = PlatformProxy.platformFeatures.GetMoviePlayer().CreateMovieRenderer(m_name, m_rt, plat_flags);
		}

		//------------------------------------------------------------------------------
		private IEnumerator play(Action on_play_cb) {
			yield return m_mr.InitiatePlayback();

			if (on_play_cb != null) {
				on_play_cb();
			}

			double time_offset = 0;

			if (m_aud != null) {
				// Video is held paused until the audio reports playing, then resumed. The audio
				// clock at that moment becomes the zero point for syncing.
				m_mr.Pause();

				m_aud.Play();

				while (!m_aud.IsPlaying()) {
					yield return null;
				}

				m_mr.Unpause();

				time_offset = m_aud.GetTime();
			}

			// Each frame while the renderer plays, the end of the audio ends the movie, and
			// otherwise video time is set to the audio time elapsed since the start. Skip input is
			// polled only with ALLOW_SKIP.
			while (m_mr != null ? m_mr.IsPlaying() : false) {
				if (m_aud != null) {
					if (!m_aud.IsPlaying()) {
						this.stop();
					}
					else {
						double elapsed = m_aud.GetTime() - time_offset;

						m_mr.SyncTime(elapsed);
					}
				}

				if (has_flag(m_flags, PlaybackFlags.ALLOW_SKIP) &&
					player_requested_stop()) {
					this.stop();
				}

				yield return null;
			}
		}

		//------------------------------------------------------------------------------
		private void stop() {
			m_mr.Stop();

			if (m_aud != null) {
				m_aud.Stop();
			}
		}

		//------------------------------------------------------------------------------
		private void pause() {
			m_mr.Pause();

			if (m_aud != null) {
				m_aud.Pause();
			}
		}

		//------------------------------------------------------------------------------
		void IMovieInstance.Create() {
			this.create();
		}

		//------------------------------------------------------------------------------
		IEnumerator IMovieInstance.Play() {
			return play(null);
		}

		//------------------------------------------------------------------------------
		IEnumerator IMovieInstance.Play(Action on_play_cb) {
			return play(on_play_cb);
		}

		//------------------------------------------------------------------------------
		void IMovieInstance.Stop() {
			this.stop();
		}

		//------------------------------------------------------------------------------
		void IMovieInstance.Pause() {
			this.pause();
		}

		//------------------------------------------------------------------------------
		bool IMovieInstance.IsPlaying() {
			return m_mr.IsPlaying();
		}

		//------------------------------------------------------------------------------
		Texture IMovieInstance.GetInternalTexture() {
			// Returns a black texture instead of the renderer's texture whenever nothing is
			// playing.
			if (m_mr != null ? m_mr.IsPlaying() : false) {
				return m_mr.GetInternalTexture();
			}

			return Texture2D.blackTexture;
		}

		//------------------------------------------------------------------------------
		public void Dispose() {
			this.stop();

			if (m_mr != null) {
				// The renderer is destroyed through the platform only when the proxy, its features
				// and the movie player still exist. In every case the reference is dropped.
				if (PlatformProxy.isInstantiated) {

					var plat_feat_obj = PlatformProxy.platformFeatures;
					if (plat_feat_obj != null) {
						var moviePlayr_obj = plat_feat_obj.GetMoviePlayer();
						if (moviePlayr_obj != null) {
							moviePlayr_obj.DestroyMovieRenderer(m_mr);
						}
					}

				}
				m_mr = null;
			}

			if (m_aud != null) {
				m_aud.Dispose();
				m_aud = null;
			}
		}

		private PlaybackFlags m_flags;
		private string m_name;
		private RenderTexture m_rt;
		private IPlatMovieRenderer m_mr;
		private IMovieAudioSource m_aud;
	}

}

}
