/*
 * Plays spotter radio calls in the chosen spotter voice during a race. Start hooks the race
 * message relayer. Its start event registers the player with the pause controller and the
 * race-mode event. On each update, when nothing is playing, the player pulls the next phrase id
 * from the physics plugin and plays it. A phrase id becomes an event path of prefix, bank id and
 * phrase name, with road-course substitutes, an optional override suffix or a goal-achieved
 * replacement. Stop unhooks the handlers and releases the single audio event the player reuses.
 */
using System;
using System.Collections.Generic;

using DORNEMEX.AudioSystem.SerializableTypes;
using DORNEMEX.TrackSupport;
using DORNEMEX.Types;


namespace DORNEMEX.AudioSystem
{
	public sealed class DORNEMEXSpotterPlayer : IPauseListener
	{
		public const string DEFAULT_SPOTTER_STRING = "";

		// unlock category is "Spotter", and the itemkey is contained within the bank info itself
		private const string UNLOCK_CATEGORY = "Spotter";
		/// <summary>
		/// Joined with a bank id and a phrase enum name to form every event path, as prefix + id +
		/// "/" + "SP_WON".
		/// </summary>
		private const string SPOTTER_EVENT_PREFIX = "event:/Raceday/spotter/";

		// stuff this player doesn't care about
		static readonly List<SpotterPhraseID> m_unused_phrases = new List<SpotterPhraseID>()
		{
			SpotterPhraseID.SP_X_CAR_LEFT,
			SpotterPhraseID.SP_X_CAR_RIGHT,
			SpotterPhraseID.SP_GREEN_FLAG_RACING,
			SpotterPhraseID.SP_ENGINE_DAMAGED,
			SpotterPhraseID.SP_RADIATOR_DAMAGED,
			SpotterPhraseID.SP_BRAKE_DAMAGE,
			SpotterPhraseID.SP_CLUTCH_FAILURE,
			SpotterPhraseID.SP_GRILLE_DEBRIS,
			SpotterPhraseID.SP_POWER_STEERING,
			SpotterPhraseID.SP_GOT_LEAD,
			SpotterPhraseID.SP_LOST_LEAD,
			SpotterPhraseID.SP_X_IS_PITTING,
			SpotterPhraseID.SP_PITS_ARE_OPEN,
			SpotterPhraseID.SP_PITS_ARE_CLOSED,
			SpotterPhraseID.SP_RESTART_IS_IMMINENT,
			SpotterPhraseID.SP_HERE_COME_LAPPED_CARS,
			SpotterPhraseID.SP_X_HAS_CRASHED,
			SpotterPhraseID.SP_THERES_A_WRECK_X,
			SpotterPhraseID.SP_THERES_A_SPIN_X,
			SpotterPhraseID.SP_CAR_FIRST,
			SpotterPhraseID.SP_CAR_LAST,
			SpotterPhraseID.SP_TURN1,
			SpotterPhraseID.SP_TURN2,
			SpotterPhraseID.SP_TURN3,
			SpotterPhraseID.SP_TURN4,
		};

		// phrases that we modify with the override
		static readonly List<SpotterPhraseID> m_overridable_phrases = new List<SpotterPhraseID>()
		{
			SpotterPhraseID.SP_BAD_FINISH,
			SpotterPhraseID.SP_TOP_FIVE,
			SpotterPhraseID.SP_TOP_TEN,
			SpotterPhraseID.SP_TOP_TWENTY,
			SpotterPhraseID.SP_WON,
		};

		/// <summary>
		/// Phrases swapped for SP_GOAL_ACHIEVED when the career goal position was reached; see
		/// should_use_goal_achieved_phrase.
		/// </summary>
		static readonly List<SpotterPhraseID> m_career_goal_replaceable_phrases = new List<SpotterPhraseID>()
		{
			SpotterPhraseID.SP_BAD_FINISH,
			SpotterPhraseID.SP_TOP_TWENTY
		};

		private List<SpotterBankInfo> m_spotter_infos;
		private SpotterBankInfo m_selected_spotter;

		/// <summary>
		/// One event instance reused for every phrase. play_spotter_phrase destroys and recreates
		/// it, and its playback state gates cb_update.
		/// </summary>
		private DORNEMEXAudioEvent m_evt = new DORNEMEXAudioEvent();

		/// <summary>
		/// When neither NONE nor MAX, its name in parentheses is appended to the paths of
		/// overridable phrases.
		/// </summary>
		private SpotterPhraseOverride m_phrase_override = SpotterPhraseOverride.NONE;

		/// <summary>
		/// Set by SetCurrentSpotter, which the constructor reaches through SetToDefault, so it is
		/// filled before any phrase plays.
		/// </summary>
		private string m_fmod_path;

		/// <summary>
		/// Set from the race-mode event; while true, no phrase is played.
		/// </summary>
		private bool m_burnout_mode;


		/// <summary>
		/// The list reference is kept rather than copied. It should hold an entry marked IsDefault,
		/// because SetToDefault selects that entry right here.
		/// </summary>
		public DORNEMEXSpotterPlayer(List<SpotterBankInfo> infos)
		{
			m_spotter_infos = infos;

			SetToDefault();
		}


		public SpotterPhraseOverride phraseOverride
		{
			get { return m_phrase_override;  }
			set { m_phrase_override = value; }
		}

		/// <summary>
		/// Only subscribes to the relayer. Pause and race-mode registration wait for cb_start, when
		/// the race starts.
		/// </summary>
		public void Start()
		{
			MonoLazySingleton<DORNEMEXRaceMessageRelayer>.Instance.e_OnUpdate += this.cb_update;
			MonoLazySingleton<DORNEMEXRaceMessageRelayer>.Instance.e_OnStart += this.cb_start;
		}

		/// <summary>
		/// Each unhook is guarded so Stop can run when the pause controller, game master or relayer
		/// is already gone. The event is stopped if playing, then its instance is destroyed.
		/// </summary>
		public void Stop()
		{
			DORNEMEXPauseController pc = DORNEMEXPauseController.TryGlobal();
			if (pc != null)
			{
				pc.Unregister(this);
			}

			DORNEMEXGameMaster gm = DORNEMEXGameMaster.TryGlobal();
			if(gm != null)
			{
				gm.RestartNewRaceModeEvent -= this.cb_new_race_mode;
			}
				
			if (m_evt.isPlaying)
			{
				m_evt.Stop(false);
			}

			m_evt.DestroyInstance();

			if (MonoLazySingleton<DORNEMEXRaceMessageRelayer>.IsInstantiated)
			{
				MonoLazySingleton<DORNEMEXRaceMessageRelayer>.Instance.e_OnUpdate -= this.cb_update;
			}
		}

		/// <summary>
		/// Lists the friendly names of banks that pass can_be_selected, so locked DLC spotters are
		/// left out.
		/// </summary>
		public List<string> GetAllSpotters()
		{
			List<SpotterBankInfo> spotter_infos = m_spotter_infos.FindAll(can_be_selected);

			return spotter_infos.ConvertAll<string>(x => x.FriendlyName);
		}

		/// <summary>
		/// Null or empty selects the IsDefault bank; otherwise the first bank whose FriendlyName
		/// matches exactly. The FMOD path is then rebuilt from the chosen bank's id.
		/// </summary>
		public void SetCurrentSpotter(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				m_selected_spotter = m_spotter_infos.Find(x=> x.IsDefault);
			}
			else
			{
				m_selected_spotter = m_spotter_infos.Find(x => ( x.FriendlyName == name ));
			}

			m_fmod_path = SPOTTER_EVENT_PREFIX + m_selected_spotter.id + "/";
		}

		public string GetCurrentSpotter()
		{
			return m_selected_spotter.FriendlyName;
		}

		public string GetBankForCurrentSpotter()
		{
			return m_selected_spotter.Bank;
		}

		public void SetToDefault()
		{	
			SetCurrentSpotter(null);
		}

		// interface IPauseListener /////////////////////////////////////////////////////////////////////////////////
		void IPauseListener.NotifyPauseStatus(bool is_paused)
		{
			if (m_evt == null)
			{
				return;
			}

			m_evt.Pause(is_paused);
		}

		/// <summary>
		/// For each bank, builds the event path of every phrase id from 1 to SP_MAX and passes each
		/// path to verify. It skips ids strictly between SP_MAX_SINGLE_PHRASES and SP_WRONG_WAY, as
		/// well as the unused list. For overridable phrases it also passes the override-suffixed
		/// path.
		/// </summary>
		public void VerifySpotterPhrases()
		{
			System.Action<string> verify = (x) =>
			{
				if (!DORNEMEXAudio.EventExists(x))
				{
				}
			};

			m_spotter_infos.ForEach((info) => {

				string path_prefix = (SPOTTER_EVENT_PREFIX + info.id + "/");

				for (int i = 1; i <= (int)SpotterPhraseID.SP_MAX; ++i)
				{
					// skip some phrases that we dont use
					if (i > (int)SpotterPhraseID.SP_MAX_SINGLE_PHRASES && i < (int)SpotterPhraseID.SP_WRONG_WAY)
					{
						continue;
					}

					SpotterPhraseID phrase = (SpotterPhraseID)i;
					if (m_unused_phrases.Contains(phrase))
					{
						continue;
					}

					string evt_string = path_prefix + phrase;
					verify(evt_string);

					if(is_overridable(phrase))
					{
						for (int j = 0; j < (int)SpotterPhraseOverride.MAX; ++j)
						{
							verify(evt_string + get_override_string(phrase));
						}
					}
				}
				} );
		} // VerifySpotterPhrases()
		
		private void cb_new_race_mode(PhysType.RaceMode rm)
		{
			m_burnout_mode = ( rm == PhysType.RaceMode.VRM_BURNOUT_MODE );
		}

		/// <summary>
		/// Runs when the relayer starts the race. It uses GetGlobal, so the pause controller and
		/// game master must exist by then.
		/// </summary>
		private void cb_start()
		{
			DORNEMEXPauseController.GetGlobal().Register(this);
			DORNEMEXGameMaster.GetGlobal().RestartNewRaceModeEvent += this.cb_new_race_mode;
		}

		/// <summary>
		/// No new id is pulled while the current phrase is playing or paused, so phrases never
		/// overlap.
		/// </summary>
		private void cb_update()
		{
			if (m_evt.playbackState != DORNEMEXAudioEvent.PlaybackState.Stopped)
			{
				return;
			}

			int its_phrase = PhysDLL.SpotterGrabNextPhrase();
			play_spotter_phrase((SpotterPhraseID)(its_phrase));
		}
		
		/// <summary>
		/// Ignored in burnout mode and for id 0 or SP_MAX. The previous instance is destroyed
		/// before the event is checked, so a phrase with no matching event leaves the player silent
		/// instead of replaying the last phrase.
		/// </summary>
		private void play_spotter_phrase(SpotterPhraseID phrase)
		{
			if(m_burnout_mode)
			{
				return;
			}

			// Don't play no spotter phrase for SP_NONE
			if ((int)phrase == 0 || phrase == SpotterPhraseID.SP_MAX)
			{
				return;
			}

			if(is_road_course())
			{
				phrase = maybe_get_roadcourse_phrase(phrase);
			}
			
			string evt_string = get_event_string(phrase);
			
			m_evt.DestroyInstance();

			if (DORNEMEXAudio.EventExists(evt_string))
			{
				m_evt.CreateInstance(evt_string, DORNEMEXAudioEvent.CallbackMode.DISABLED);
				m_evt.Play();
			}
		}

		/// <summary>
		/// Example: with override CC_B, SP_TOP_FIVE gives prefix + bank id + "/SP_TOP_FIVE(CC_B)",
		/// while SP_TOP_TWENTY with a met goal gives prefix + bank id + "/SP_GOAL_ACHIEVED" with no
		/// suffix.
		/// </summary>
		private string get_event_string(SpotterPhraseID phrase)
		{
			if (should_use_goal_achieved_phrase(phrase))
			{
				return m_fmod_path + SpotterPhraseID.SP_GOAL_ACHIEVED;
			}

			string evt_string = m_fmod_path + phrase;
			string override_string = get_override_string(phrase);
			if (override_string != null)
			{
				evt_string += override_string;
			}

			return evt_string;
		}

		/// <summary>
		/// Returns null for NONE, for MAX, or for a phrase outside m_overridable_phrases; otherwise
		/// returns the override name in parentheses.
		/// </summary>
		private string get_override_string(SpotterPhraseID phrase)
		{
			if ((m_phrase_override != SpotterPhraseOverride.NONE) && (m_phrase_override != SpotterPhraseOverride.MAX) && is_overridable(phrase))
			{
				return "(" + m_phrase_override + ")";
			}

			return null;
		}

		private static bool is_overridable(SpotterPhraseID phrase)
		{
			return m_overridable_phrases.Contains(phrase);
		}

		/// <summary>
		/// True only when all three hold: the override is NONE or CC_B, the phrase is SP_BAD_FINISH
		/// or SP_TOP_TWENTY, and the goal was met.
		/// </summary>
		private bool should_use_goal_achieved_phrase(SpotterPhraseID phrase)
		{
			// CC_B is only use of override that doesn't play "gps" audio on top
			if ((m_phrase_override != SpotterPhraseOverride.NONE) && (m_phrase_override != SpotterPhraseOverride.CC_B))
			{
				return false;
			}

			if (!m_career_goal_replaceable_phrases.Contains(phrase))
			{
				return false;
			}

			if(! did_achieve_goal())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Lower positions are better, so finishing at or ahead of the goal counts: finish 15 with
		/// goal 20 passes, finish 21 does not.
		/// </summary>
		private static bool did_achieve_goal()
		{
			ICareerStatus cs = DORNEMEXGameMaster.GetGlobal().GetCareerStatus();
			if(cs.GetFinishPosition() <= cs.GetGoalPos())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only the six left, right, clear and stay calls have road-course forms; other phrases
		/// pass through unchanged.
		/// </summary>
		private SpotterPhraseID maybe_get_roadcourse_phrase(SpotterPhraseID phrase)
		{
			switch(phrase)
			{
				case SpotterPhraseID.SP_CAR_LEFT:
					return SpotterPhraseID.SP_CAR_LEFT_ROAD_COURSE;
				case SpotterPhraseID.SP_CAR_RIGHT:
					return SpotterPhraseID.SP_CAR_RIGHT_ROAD_COURSE;
				case SpotterPhraseID.SP_CLEAR_LEFT:
					return SpotterPhraseID.SP_CLEAR_LEFT_ROAD_COURSE;
				case SpotterPhraseID.SP_CLEAR_RIGHT:
					return SpotterPhraseID.SP_CLEAR_RIGHT_ROAD_COURSE;
				case SpotterPhraseID.SP_STAY_LEFT:
					return SpotterPhraseID.SP_STAY_LEFT_ROAD_COURSE;
				case SpotterPhraseID.SP_STAY_RIGHT:
					return SpotterPhraseID.SP_STAY_RIGHT_ROAD_COURSE;
			}

			return phrase;
		}

		/// <summary>
		/// Returns false when no event info is available, so phrases are then not swapped for
		/// road-course forms.
		/// </summary>
		private static bool is_road_course()
		{
			IEventInfo event_info = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();
			if(event_info != null)
			{
				return event_info.track.spotterTrackType == TrackData.TrackType.ROAD;
			}
			return false;
		}

		/// <summary>
		/// Non-DLC banks are always selectable. DLC banks are selectable only once unlocked under
		/// the Spotter category with their own key.
		/// </summary>
		private static bool can_be_selected(SpotterBankInfo info)
		{
			return (!info.IsDLC || BaseSingleton<DLCUnlockManager>.Instance.IsUnlocked(UNLOCK_CATEGORY, info.DLCUnlockKey));
		}

	} // DORNEMEXSpotterPlayer
} //namespace DORNEMEX.AudioSystem
