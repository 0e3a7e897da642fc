/*
 * Wraps one ad hoc audio event, built from the movie event path and a given audio file path,
 * behind the movie audio interface. After Dispose releases and nulls the event, each interface
 * call does nothing, and the queries return 0 or false.
 */
using System;
using FMODUnity;
using UnityEngine;

namespace DORNEMEX.AudioSystem
{
	public class FMODMovieAudioSource : IMovieAudioSource, IDisposable
	{
		// IMovieAudioSource - Public
		void IMovieAudioSource.Play()
		{
			if (m_ev != null)
			{
				m_ev.Play();
			}
		}

		void IMovieAudioSource.Stop()
		{
			if (m_ev != null)
			{
				m_ev.Stop(false);
			}
		}

		void IMovieAudioSource.Pause()
		{
			if (m_ev != null)
			{
				m_ev.Pause(true);
			}
		}

		double IMovieAudioSource.GetTime()
		{
			if (m_ev != null)
			{
				// Playback time is read from the event's DSP clock.
				return m_ev.GetDSPTime();
			}

			return 0;
		}

		bool IMovieAudioSource.IsPlaying()
		{
			if (m_ev != null)
			{
				return m_ev.isReallyPlaying;
			}

			return false;
		}

		public FMODMovieAudioSource(string audio_path)
		{
			m_ev = new DORNEMEXAudioEvent();
			m_ev.CreateAdHocSoundInstance(DORNEMEXAudio.GetMovieEventPath(), audio_path, DORNEMEXAudioEvent.CallbackMode.ADHOC_SOUND);
		}


		public void Dispose()
		{
			if (m_ev != null)
			{
				m_ev.DestroyInstance();
				m_ev = null;
			}
		}


		DORNEMEXAudioEvent m_ev;
	};
}
