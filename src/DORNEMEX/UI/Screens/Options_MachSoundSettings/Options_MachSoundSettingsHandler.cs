/*
 * Drives the audio options screen and applies its values live. At init it snapshots the current
 * settings. Each frame it reads input and forwards navigation to the screen; after left, right or
 * defaults it reads every value back and applies it to the settings data and audio mixers without
 * saving. On cancel it compares the screen with the snapshot and asks for confirmation only if
 * something changed. Accepting restores the snapshot and saves. save_changes applies the screen
 * values and cancel_changes the snapshot, both through set_changes.
 */
using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;
using DORNEMEX.Input;
using DORNEMEX.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.Utility.MemCard;
using System.Collections;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Options_MachSoundSettings
{
	public class Options_MachSoundSettingsReturn : HandlerReturn
	{
		public enum ReturnValue
		{
			EXIT,
			NONE
		}
		public ReturnValue selection;

		public Options_MachSoundSettingsReturn(HandlerAction action_to_exit)
			: base(action_to_exit)
		{
		}
	}

	public class Options_MachSoundSettingsHandler : AMachScreenHandler<Options_MachSoundSettingsReturn>
	{
		/// <summary>
		/// One full set of audio values, filled either from the screen or from the saved settings.
		/// Equals compares the two float sliders with Mathf.Approximately and everything else
		/// exactly, with strings compared by value.
		/// </summary>
		struct SoundSettings : System.IEquatable<SoundSettings>
		{
			public int music_vol;
			public int sfx_vol;
			public int spotter_vol;
			public int jingle_vol;
			public string jingle_name;
			public string spotter;
			public SpeakerOutput spotter_output;
			public float sfx_crowd_lvl;
			public float sfx_wall_reverb;
			public bool sfx_bass_boost;

			public bool Equals(SoundSettings s)
			{
				return music_vol == s.music_vol
					&& sfx_vol == s.sfx_vol
					&& spotter_vol == s.spotter_vol
					&& jingle_vol == s.jingle_vol
					&& jingle_name == s.jingle_name
					&& spotter == s.spotter
					&& spotter_output == s.spotter_output
					&& Mathf.Approximately(sfx_crowd_lvl, s.sfx_crowd_lvl)
					&& Mathf.Approximately(sfx_wall_reverb, s.sfx_wall_reverb)
					&& sfx_bass_boost == s.sfx_bass_boost;
			}
		}

		/// <summary>
		/// Filled in mach_init. It is the baseline for changes_were_made and the values that
		/// cancel_changes reapplies.
		/// </summary>
		private SoundSettings m_original_settings;

		public Options_MachSoundSettingsHandler() 
			: base(typeof(Options_MachSoundSettings).ToString(), HandlerAction.HA_PRESENT) { }

		/// <summary>
		/// Each name must match a request the screen registered in its mach_init. A missing name
		/// means that value cannot be read.
		/// </summary>
		SoundSettings get_screen_settings()
		{
			SoundSettings s = new SoundSettings();
			s.music_vol      = m_screen.GetValue<int>("GetMusicVolume");
			s.sfx_vol        = m_screen.GetValue<int>("GetEffectsVolume");
			s.spotter_vol    = m_screen.GetValue<int>("GetSpotterVolume");
			s.jingle_vol     = m_screen.GetValue<int>("GetJingleVolume");
			s.jingle_name    = m_screen.GetValue<string>("GetJingleName");
			s.spotter        = m_screen.GetValue<string>("GetSpotter");
			s.spotter_output = m_screen.GetValue<SpeakerOutput>("GetSpotterOutput");
			s.sfx_crowd_lvl  = m_screen.GetValue<float>("GetCrowdLevel");
			s.sfx_wall_reverb = m_screen.GetValue<float>("GetWallReverb");
			s.sfx_bass_boost = m_screen.GetValue<bool>("GetBassBoost");

			return s;
		}

		protected override IEnumerator save_changes(bool save)
		{
			SoundSettings cur_settings = get_screen_settings();
			yield return set_changes(cur_settings, save);
		}

		protected override IEnumerator cancel_changes(bool save)
		{
			yield return set_changes(m_original_settings, save);
		}

		protected override string get_tab_name()
		{
			return "Audio";
		}

		protected override void mach_init()
		{
			m_original_settings = new SoundSettings();

			var settings = GSProxy.playerState.GetSettingsData();

			m_original_settings.music_vol = settings.musicVolume;
			m_original_settings.sfx_vol = settings.sfxVolume;
			m_original_settings.spotter_vol = settings.spotterVolume;
			m_original_settings.jingle_vol = settings.jingleVolume;
			// The anthem and spotter come from the audio players, not from the settings data.
			m_original_settings.jingle_name = DORNEMEXAudio.jinglePlayer.GetSelectedPlayerJingle();
			m_original_settings.spotter_output = settings.spotterOutput;
			m_original_settings.spotter = DORNEMEXAudio.spotterPlayer.GetCurrentSpotter();
			m_original_settings.sfx_crowd_lvl = settings.sfx_crowdLevel;
			m_original_settings.sfx_wall_reverb = settings.sfx_wallReverb;
			m_original_settings.sfx_bass_boost = settings.sfx_bassBoost;
		}

		protected override IEnumerator mach_transition_on()
		{
			yield return base.mach_transition_on();
		}

		protected override IEnumerator mach_update()
		{
			bool should_exit = false;

			while (!should_exit)
			{
				// If the discard popup is declined, nothing is reverted and the loop carries on.
				// An accepted discard exits with HA_CONFIRM, while leaving with no changes exits
				// with HA_BACK.
				if (m_input_state.CANCEL_BTN)
				{
					ClearInput();
					if (changes_were_made())
					{
						MachPopupHandler popupHandler = new MachPopupHandler(HandlerAction.HA_BACK, "Discard Changes", "Are you sure you would like to discard your changes?", "Discard", "Cancel", true);
						yield return MachUIWindowManager.DoScreen(popupHandler);
						if (popupHandler.GetReturnValue().Accepted())
						{
							// Reapplies the snapshot to the settings data and players, then saves
							// it.
							yield return cancel_changes(true);
							should_exit = exit_screen(HandlerAction.HA_CONFIRM);
						}
					}
					else
					{
						should_exit = exit_screen(HandlerAction.HA_BACK);
					}
				}
				else if (m_input_state.ALT1_BTN)
				{
					// The preview plays only while the cursor is on the anthem row, and it plays
					// whichever jingle is selected there.
					if (m_screen.GetValue<bool>("AllowPreviewJingle"))
					{
						ClearInput();
						string jingle_name = m_screen.GetValue<string>("GetJingleName");
						DORNEMEXAudio.jinglePlayer.Play(jingle_name);
					}
				}
				else if (m_input_state.ALT2_BTN)
				{
					ClearInput();
					play_sound(HandlerAction.HA_OPTION);
					// The defaults are only shown by the screen until update_volume_from_screen
					// pushes them into the settings data and mixers; they are not saved here.
					yield return m_screen.DoAction("SetDefaults");
					yield return update_volume_from_screen();
				}
				else if (m_input_state.UP)
				{
					// Moving up or down changes no value, so nothing is applied.
					ClearInput();
					m_screen.DoImmediateAction("SelectUp");
				}
				else if (m_input_state.DOWN)
				{
					ClearInput();
					m_screen.DoImmediateAction("SelectDown");
				}
				else if (m_input_state.RIGHT)
				{
					ClearInput();
					yield return m_screen.DoAction("SelectRight");
					yield return update_volume_from_screen();
				}
				else if (m_input_state.LEFT)
				{
					ClearInput();
					yield return m_screen.DoAction("SelectLeft");
					yield return update_volume_from_screen();
				}
				// Runs after every branch, including frames with no input.
				m_screen.DoImmediateAction("ShowHidePreviewButton");
				yield return null;
			}
		}

		public override Options_MachSoundSettingsReturn GetExitValue()
		{
			return new Options_MachSoundSettingsReturn(HandlerAction.HA_EXIT);
		}

		/// <summary>
		/// Compares the live screen values with the snapshot, so changing a value and then changing
		/// it back counts as no change.
		/// </summary>
		protected override bool changes_were_made()
		{
			SoundSettings s = get_screen_settings();
			bool changes_exist = !m_original_settings.Equals(s);
			return changes_exist;
		}

		bool exit_screen(HandlerAction action_to_exit)
		{
			var handler = new Options_MachSoundSettingsReturn(action_to_exit);
			handler.selection = Options_MachSoundSettingsReturn.ReturnValue.EXIT;
			SetReturnValue(handler);
			return true;
		}

		IEnumerator update_volume_from_screen()
		{
			var s = get_screen_settings();
			yield return set_changes(s, false);
		}

		/// <summary>
		/// Copies the values into the shared settings data and pushes the four volumes to their
		/// mixers with SetVolume0to10. The jingle name goes to the jingle player and is not stored
		/// in the settings data. Spotter output and the effects values are only written to the
		/// settings data here. It saves to the memory card only when save is true.
		/// </summary>
		IEnumerator set_changes(SoundSettings s, bool save)
		{
			Data settings = GSProxy.playerState.GetSettingsData();
			settings.musicVolume = s.music_vol;
			settings.sfxVolume = s.sfx_vol;
			settings.jingleVolume = s.jingle_vol;
			settings.spotter = s.spotter;
			settings.spotterVolume = s.spotter_vol;
			settings.spotterOutput = s.spotter_output;
			settings.sfx_crowdLevel = s.sfx_crowd_lvl;
			settings.sfx_wallReverb = s.sfx_wall_reverb;
			settings.sfx_bassBoost = s.sfx_bass_boost;

			DORNEMEXAudio.mixerManager.SetVolume0to10(Mixer.MUSIC, settings.musicVolume);
			DORNEMEXAudio.mixerManager.SetVolume0to10(Mixer.EFFECTS, settings.sfxVolume);
			DORNEMEXAudio.mixerManager.SetVolume0to10(Mixer.JINGLE, settings.jingleVolume);
			DORNEMEXAudio.mixerManager.SetVolume0to10(Mixer.SPOTTER, settings.spotterVolume);
			DORNEMEXAudio.jinglePlayer.SetSelectedPlayerJingle(s.jingle_name);
			DORNEMEXAudio.spotterPlayer.SetCurrentSpotter(s.spotter);
			if (save)
				yield return MemCardSystem.Save();
		}
	}
}
