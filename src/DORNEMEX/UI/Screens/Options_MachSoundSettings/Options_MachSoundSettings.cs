/*
 * Builds and serves the audio options screen. On init it creates a slider helper, fills a vertical
 * list controller with category headers and rows (volumes, victory anthem, spotter, spotter
 * output, in-game effects) preselected from the saved settings data, then registers named actions
 * and requests. The handler works only through those names: navigation actions move the list
 * cursor or change a row's value, and the Get requests read the currently selected payloads back.
 * SetDefaults only moves selections and does not apply anything itself. Update shows the jingle
 * test icon on every frame that the jingle player reports it is playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;
using DORNEMEX.Input;
using DORNEMEX.UI;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.Utility.MemCard;
using UnityEngine.UI;
using TMPro;
using UnityEngine;
using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.Screens.Options_MachSoundSettings
{
	public class Options_MachSoundSettings : AMachScreen
	{
		[SerializeField]
		private MachBasicVerticalListController m_sound_settings_controller;
		[SerializeField]
		private GameObject m_jingle_test_icon;
		[SerializeField]
		private MUI_ButtonPrompt m_preview_button;

		/// <summary>
		/// Created in mach_init before init_settings_controller, which needs it to build the
		/// crowd-level and wall-reverb sliders. Those two float values are read and written only
		/// through this helper, not as plain payloads.
		/// </summary>
		SliderHelper m_sh;

		enum DataElementState
		{
			ENABLED,
			DISABLED
		};

		/// <summary>
		/// Passes the jingle's id, its name and the id again to the node constructor.
		/// </summary>
		static Converter<JingleFontendInfo, MachVListBasicControlNode> jingle_to_node = delegate ( JingleFontendInfo x ) {
			return new MachVListBasicControlNode( x.id, x.name, x.id );
		};
		/// <summary>
		/// The spotter string is used for all three node arguments.
		/// </summary>
		static Converter<string, MachVListBasicControlNode> spotter_to_node = delegate ( string x ) {
			return new MachVListBasicControlNode( x, x, x );
		};

		const string MUSIC_ID = "Music Volume";
		const string EFFECTS_ID = "Effects Volume";
		const string SPOTTER_VOL_ID = "Spotter Volume";
		const string JINGLE_VOL_ID = "Victory Anthem Volume";
		const string JINGLE_SELECT_ID = "Victory Anthem";
		const string SPOTTER_ID = "Spotter";
		const string SPOTTER_OUT_ID = "Spotter Output";
		const string CROWD_LEVEL_ID = "Crowd Level";
		const string WALL_REVERB_ID = "Wall Reverb";
		const string BASS_BOOST_ID = "Bass Boost";

		const int COUNT_BY_TENS = 10;

		/// <summary>
		/// These labels also serve as node ids and selection keys in the spotter output row, so a
		/// setting is selected by its label. Any other enum value yields an empty string.
		/// </summary>
		static string get_spotter_output_name(SpeakerOutput output)
		{
			switch (output)
			{
			case SpeakerOutput.CONTROLLER:
				return "Wireless Controller";
			case SpeakerOutput.SPEAKERS:
				return "Speakers";
			case SpeakerOutput.HEADPHONES:
				return "Headphones";
			default:
				return string.Empty;
			}
		}
		void select_up()
		{
			m_sound_settings_controller.SelectUp();
		}

		void select_down()
		{
			m_sound_settings_controller.SelectDown();
		}

		IEnumerator select_left()
		{
			yield return m_sound_settings_controller.SelectLeft();
		}

		IEnumerator select_right()
		{
            yield return m_sound_settings_controller.SelectRight();
        }

		/// <summary>
		/// Reads the int payload of the currently selected entry in the row with this id; the
		/// music, effects, spotter and jingle volume getters all go through here.
		/// </summary>
		int get_volume(string id)
		{
			return m_sound_settings_controller.GetPayloadById<int>(id);
		}

		int get_music_volume()
		{
			return get_volume(MUSIC_ID);
		}

		int get_effects_volume()
		{
			return get_volume(EFFECTS_ID);
		}

		int get_spotter_volume()
		{
			return get_volume(SPOTTER_VOL_ID);
		}

		float get_crowd_level()
		{
			return m_sh.GetValFromController(m_sound_settings_controller, CROWD_LEVEL_ID);
		}

		float get_wall_reverb()
		{
			return m_sh.GetValFromController(m_sound_settings_controller, WALL_REVERB_ID);
		}

		bool get_bass_boost()
		{
			return m_sound_settings_controller.GetPayloadById<bool>(BASS_BOOST_ID);
		}

		int get_jingle_volume()
		{
			return get_volume(JINGLE_VOL_ID);
		}

		string get_jingle_name()
		{
			return m_sound_settings_controller.GetPayloadById<string>(JINGLE_SELECT_ID);
		}

		string get_spotter()
		{
			return m_sound_settings_controller.GetPayloadById<string>(SPOTTER_ID);
		}

		SpeakerOutput get_spotter_output()
		{
			return m_sound_settings_controller.GetPayloadById<SpeakerOutput>(SPOTTER_OUT_ID);
		}

		/// <summary>
		/// Builds defaults from the player's current experience setting and moves each row's
		/// selection to them. The anthem row is set to the jingle player's current selection rather
		/// than a default, and the spotter row is not touched. It only changes the screen; the
		/// handler applies the values afterwards by reading them back. It finishes without waiting.
		/// </summary>
		IEnumerator restore_default_settings()
		{
			Data defaults = GameState.Settings.Defaults.MakeDefaults(GSProxy.playerState.GetSettingsData().experience);
			m_sound_settings_controller.SetSubControlSelectedById(MUSIC_ID, defaults.musicVolume.ToString());
			m_sound_settings_controller.SetSubControlSelectedById(EFFECTS_ID, defaults.sfxVolume.ToString());
			m_sound_settings_controller.SetSubControlSelectedById(SPOTTER_VOL_ID, defaults.spotterVolume.ToString());
			m_sound_settings_controller.SetSubControlSelectedById(JINGLE_VOL_ID, defaults.jingleVolume.ToString());
			m_sound_settings_controller.SetSubControlSelectedById(JINGLE_SELECT_ID, DORNEMEXAudio.jinglePlayer.GetSelectedPlayerJingle());
			m_sound_settings_controller.SetSubControlSelectedById(SPOTTER_OUT_ID, get_spotter_output_name(defaults.spotterOutput));
			m_sh.SetValInController(m_sound_settings_controller, CROWD_LEVEL_ID, defaults.sfx_crowdLevel);
			m_sh.SetValInController(m_sound_settings_controller, WALL_REVERB_ID, defaults.sfx_wallReverb);
			m_sound_settings_controller.SetSubControlSelectedById(BASS_BOOST_ID, defaults.sfx_bassBoost.ToString());
			yield break;
		}

		/// <summary>
		/// The preview is allowed only while the cursor is on the victory anthem row.
		/// </summary>
		bool should_allow_preview()
		{
			return m_sound_settings_controller.GetCurrentSelectedID() == JINGLE_SELECT_ID;
		}

		void show_hide_preview_button()
		{
			m_preview_button.gameObject.SetActive(should_allow_preview());
		}

		List<MachVListBasicControlNode> create_jingle_control_nodes(List<JingleFontendInfo> jingles)
		{
			return jingles.ConvertAll(jingle_to_node);
		}

		List<MachVListBasicControlNode> create_spotter_control_nodes(List<string> spotters)
		{
			return spotters.ConvertAll(spotter_to_node);
		}

		/// <summary>
		/// Adds a node for each SpeakerOutput member whose bits are all set in the controller's
		/// audio caps; a zero-valued member would always pass this test. The label is both node id
		/// and text, and the enum value is the payload that get_spotter_output returns.
		/// </summary>
		List<MachVListBasicControlNode> create_spotter_output_control_nodes()
		{
			List<MachVListBasicControlNode> controlNodes = new List<MachVListBasicControlNode>();
			SpeakerOutput controllerSpeakerCaps = PlatformProxy.platformUserFeatures.GetControllerAudio().GetCaps();
			foreach (SpeakerOutput speakerOutput in Enum.GetValues(typeof(SpeakerOutput)))
				if ((controllerSpeakerCaps & speakerOutput) == speakerOutput)
				{
					string output_name = get_spotter_output_name(speakerOutput);
					controlNodes.Add(new MachVListBasicControlNode(output_name, output_name, speakerOutput));
				}
			return controlNodes;
		}

		/// <summary>
		/// Creates one node per step and pairs a counter that starts at 0 with the step's value as
		/// text. For (0, 100, 10) this gives 11 nodes: counter 0 with "0", 1 with "10", up to 10
		/// with "100".
		/// </summary>
		List<MachVListBasicControlNode> create_slider_control_nodes(int min_value, int max_value, int step_value)
		{
			List<MachVListBasicControlNode> l = new List<MachVListBasicControlNode>();

			int vol = 0;
			for (int i = min_value; i <= max_value; i += step_value)
			{
				l.Add(MachDataElementUtil.CreateControlNode(vol, i.ToString()));
				vol++;
			}
			return l;
		}

		/// <summary>
		/// Defines two sliders, each ranging from 0 to 1 in steps of 0.1, keyed by the same ids the
		/// getters and SetValInController use.
		/// </summary>
		static SliderHelper create_slider_helper()
		{
			List<SliderHelper.SliderDef> sliderDefs = new List<SliderHelper.SliderDef>()
			{
				new SliderHelper.SliderDef(CROWD_LEVEL_ID, CROWD_LEVEL_ID, 0f, 1f, 0.1f),
				new SliderHelper.SliderDef(WALL_REVERB_ID, WALL_REVERB_ID, 0f, 1f, 0.1f),
			};
			return new SliderHelper(sliderDefs);
		}

		/// <summary>
		/// ENABLED uses the four-argument constructor; DISABLED uses the overload with three false
		/// flags. Only the spotter output row ever passes DISABLED.
		/// </summary>
		MachVListSubDataElement make_data_element(string title, List<MachVListBasicControlNode> values, string selected_id, DataElementState state = DataElementState.ENABLED)
		{
			return state == DataElementState.ENABLED ? new MachVListSubDataElement(title, title, values, selected_id) : new MachVListSubDataElement(title, title, values, false, false, false, selected_id);
		}

		/// <summary>
		/// The order of the list below is the on-screen row order, with category headers between
		/// groups. Volume rows are preselected by the stored value's text, the anthem and spotter
		/// rows by the players' current choices, and spotter output by its label.
		/// </summary>
		void init_settings_controller()
		{
			Data settings = GSProxy.playerState.GetSettingsData();

			List<JingleFontendInfo> jingles = DORNEMEXAudio.jinglePlayer.GetAllJingles();
			List<string> spotters = DORNEMEXAudio.spotterPlayer.GetAllSpotters();
			SpeakerOutput controller_output_caps = PlatformProxy.platformUserFeatures.GetControllerAudio().GetCaps();
			int output_count = 0;
			foreach (SpeakerOutput speakerOutput in Enum.GetValues(typeof(SpeakerOutput)))
			{
				if ((controller_output_caps & speakerOutput) == speakerOutput)
					output_count++;
			}
			// The output row is enabled only when the controller reports more than one output. For
			// example, caps covering only one member give a count of 1, so the row is built
			// disabled.
			DataElementState optionMode = output_count > 1 ? DataElementState.ENABLED : DataElementState.DISABLED;

			// Labels for the bass boost row; its preselection is the stored bool's ToString text.
			string[] enabledLabels = new string[] { "Off", "On"};
			List<MachVListSubDataElement> te = new List<MachVListSubDataElement>()
			{
				//AUDIO
				MachDataElementUtil.MakeVListCategory("AUDIO"),
				make_data_element(MUSIC_ID, create_slider_control_nodes(0, 100, COUNT_BY_TENS), settings.musicVolume.ToString()),
				make_data_element(EFFECTS_ID, create_slider_control_nodes(0, 100, COUNT_BY_TENS), settings.sfxVolume.ToString()),
				//VICTORY ANTHEM
				MachDataElementUtil.MakeVListCategory("Victory Anthem ID", JINGLE_SELECT_ID), 
				make_data_element(JINGLE_VOL_ID, create_slider_control_nodes(0, 100, COUNT_BY_TENS), settings.jingleVolume.ToString()),
				make_data_element(JINGLE_SELECT_ID, create_jingle_control_nodes(jingles), DORNEMEXAudio.jinglePlayer.GetSelectedPlayerJingle()),
				//SPOTTER
				MachDataElementUtil.MakeVListCategory("Spotter ID", SPOTTER_ID),
				make_data_element(SPOTTER_VOL_ID, create_slider_control_nodes(0, 100, COUNT_BY_TENS), settings.spotterVolume.ToString()),
				make_data_element(SPOTTER_ID, create_spotter_control_nodes(spotters), DORNEMEXAudio.spotterPlayer.GetCurrentSpotter()),
				make_data_element(SPOTTER_OUT_ID, create_spotter_output_control_nodes(), get_spotter_output_name(settings.spotterOutput), optionMode),
				//in-game effects
				MachDataElementUtil.MakeVListCategory("In-Game Effects ID", "In-Game Effects"),
				m_sh.MakeSlider(CROWD_LEVEL_ID),
				m_sh.MakeSlider(WALL_REVERB_ID),
				make_data_element(BASS_BOOST_ID, MachDataElementUtil.CreateBoolControlNodes(enabledLabels, false), settings.sfx_bassBoost.ToString())
			};

			// The cursor starts on the music row. The slider values are set only after Initialize
			// has loaded the list into the controller.
			m_sound_settings_controller.Initialize(te, MUSIC_ID, m_anim_system );
			m_sh.SetValInController(m_sound_settings_controller, CROWD_LEVEL_ID, settings.sfx_crowdLevel);
			m_sh.SetValInController(m_sound_settings_controller, WALL_REVERB_ID, settings.sfx_wallReverb);
		}

		/// <summary>
		/// The slider helper must exist before the list is built, because init_settings_controller
		/// calls m_sh.MakeSlider.
		/// </summary>
		protected override void mach_init()
		{
			m_sh = create_slider_helper();
			init_settings_controller();

			// Up and down are immediate actions; left and right are coroutine actions that the
			// handler yields on before it reads values back.
			m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
			m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);
			m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterAction("SelectRight", select_right);

			m_msg_handler_registry.RegisterRequest<int>("GetMusicVolume", get_music_volume);
			m_msg_handler_registry.RegisterRequest<int>("GetEffectsVolume", get_effects_volume);
			m_msg_handler_registry.RegisterRequest<int>("GetSpotterVolume", get_spotter_volume);
			m_msg_handler_registry.RegisterRequest<int>("GetJingleVolume", get_jingle_volume);
			m_msg_handler_registry.RegisterRequest<string>("GetJingleName", get_jingle_name);
			m_msg_handler_registry.RegisterRequest<string>("GetSpotter", get_spotter);
			m_msg_handler_registry.RegisterRequest<SpeakerOutput>("GetSpotterOutput", get_spotter_output);
			m_msg_handler_registry.RegisterRequest<float>("GetCrowdLevel", get_crowd_level);
			m_msg_handler_registry.RegisterRequest<float>("GetWallReverb", get_wall_reverb);
			m_msg_handler_registry.RegisterRequest<bool>("GetBassBoost", get_bass_boost);
			// The handler calls this on every frame of its loop so the preview prompt follows the
			// cursor.
			m_msg_handler_registry.RegisterImmediateAction("ShowHidePreviewButton", show_hide_preview_button);
			m_msg_handler_registry.RegisterRequest<bool>("AllowPreviewJingle", should_allow_preview);
			m_msg_handler_registry.RegisterAction("SetDefaults", restore_default_settings);
		}

		protected override IEnumerator mach_transition_on()
		{
			yield return m_sound_settings_controller.TransitionOn();		
		}

		protected override IEnumerator mach_transition_off()
		{
			yield return m_sound_settings_controller.TransitionOff();
		}

		void Update()
		{
			m_jingle_test_icon.gameObject.SetActive(DORNEMEXAudio.jinglePlayer.IsPlaying());
		}
	}
}
