/*
 * Starts the skippable fullscreen intro movie on the first Update. It exposes a done flag, which
 * LoadUIScene polls; the flag turns true one frame after playback returns.
 */
using System.Collections;
using UnityEngine;
using DORNEMEX.Types;

namespace DORNEMEX.UI
{
	public class PlayIntroMovie : MonoBehaviour
	{
		private bool is_movie_done;

		private bool has_started_movie;

		private bool should_play_intro()
		{
			return true;
		}

		private IEnumerator play_intro_movie()
		{
			if (should_play_intro())
			{
				yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie("Intros/GameIntro", MoviePlayer.PlaybackFlags.ALLOW_SKIP);
			}
			yield return null;
			is_movie_done = true;
		}

		private void Update()
		{
			if (!has_started_movie)
			{
				has_started_movie = true;
				StartCoroutine(play_intro_movie());
			}
		}

		public bool IsMovieDone()
		{
			return is_movie_done;
		}
	}
}
