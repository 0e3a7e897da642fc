/*
 * Drives a character-creation menu screen: it builds a vertical list of face, body, outfit, hat
 * and glasses options, keeps the colour and decal choices behind those rows, and feeds them into
 * the paint kit's texture builder so the outfit preview follows each edit. Outside logic talks to
 * it only through named messages that mach_init registers: coroutine actions, immediate actions
 * and value requests. The expected order is init, then GetScreenReady to set up title pages and
 * the paint kit, then transition on, edits, and CleanupScreen. Colour and decal rows share objects
 * that are held both in per-row lists and in dictionaries keyed by menu id, and m_outfit_def
 * collects the values sent to the builder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX;
using DORNEMEX.CharacterManager;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.PaintKitTextureBuilder;
using DORNEMEX.UI.Screens.Common_PaintKit;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Common_CharacterCreator
{
	/// <summary>
	/// Menu screen whose state is a list controller plus the m_outfit_def being assembled. Most
	/// methods read or write rows by string id, so a row's id text here must match the ids in the
	/// title-bar page tables, the colour and decal dictionaries, and the decal slot lookups.
	/// </summary>
	public class Common_CharacterCreator : AMachScreen
	{
		/// <summary>
		/// Payload for the "SetSliderMaxAndValue" message: which row to resize, how many choices it
		/// should have, and which one to select.
		/// </summary>
		public class SliderValueSetter
		{
			public string m_menu_option;

			/// <summary>
			/// Number of choices; set_slider_value hides the row when this is 1 or less.
			/// </summary>
			public int m_total_values;

			/// <summary>
			/// Selection applied by its ToString text, since the list controller selects
			/// sub-controls by string id.
			/// </summary>
			public int m_cur_value;

			public SliderValueSetter(string menu_option, int total_values, int cur_value)
			{
				m_menu_option = menu_option;
				m_total_values = total_values;
				m_cur_value = cur_value;
			}
		}

		/// <summary>
		/// Payload for "UpdateSwitchOptions": rebuilds a switch row with one node per label, using
		/// the label array for display text.
		/// </summary>
		public class SwitchOptionsSetter
		{
			public string m_menu_option_id;

			public string m_menu_option_label;

			public int m_total_values;

			public int m_cur_value;

			/// <summary>
			/// Must hold at least m_total_values entries, because update_switch_options reads one
			/// label for each index from 0 to m_total_values - 1.
			/// </summary>
			public CC_LabelMapPair[] m_labels;

			public SwitchOptionsSetter(string menu_option_id, string menu_option_label, int total_values, int cur_value, CC_LabelMapPair[] labels)
			{
				m_menu_option_id = menu_option_id;
				m_menu_option_label = menu_option_label;
				m_total_values = total_values;
				m_cur_value = cur_value;
				m_labels = labels;
			}
		}

		/// <summary>
		/// Payload for "SetValue": selects an existing choice on a row without changing its list of
		/// choices.
		/// </summary>
		public class SwitchValueSetter
		{
			public string m_menu_option;

			public int m_cur_value;

			public SwitchValueSetter(string menu_option, int cur_value)
			{
				m_menu_option = menu_option;
				m_cur_value = cur_value;
			}
		}

		/// <summary>
		/// Payload for "SetColorValue" and the internal input to set_color_value; only the colour
		/// index, shading index and rainbow flag are copied out of m_cur_value.
		/// </summary>
		public class ColorValueSetter
		{
			public string m_menu_option;

			public DORNEMEXColorPickerColor m_cur_value;

			public ColorValueSetter(string menu_option, DORNEMEXColorPickerColor cur_value)
			{
				m_menu_option = menu_option;
				m_cur_value = cur_value;
			}
		}

		/// <summary>
		/// Payload for "SetSFDById": assigns a sprite-finder decal reference to one of the five
		/// decal rows.
		/// </summary>
		public class SFDValueSetter
		{
			public string m_menu_option;

			public PaintKitCarTextureBuilder.SpriteFinderData m_cur_value;

			public SFDValueSetter(string menu_option, PaintKitCarTextureBuilder.SpriteFinderData cur_value)
			{
				m_menu_option = menu_option;
				m_cur_value = cur_value;
			}
		}

		/// <summary>
		/// List controller that owns every row; nearly every method here reads or changes rows by
		/// id through it.
		/// </summary>
		[SerializeField]
		private UI.ElementControllers.MachElementControllers.MachBasicVerticalListController m_menu_controller;

		/// <summary>
		/// Animator driving the screen's on and off transitions, wrapped in mach_init.
		/// </summary>
		[SerializeField]
		private Animator m_screen_animator;

		/// <summary>
		/// Picker shown over the selected colour row by modify_paint_color; its accept, back, up
		/// and down handlers are registered directly as messages.
		/// </summary>
		[SerializeField]
		private UI.ElementControllers.MachElementControllers.ColorPicker m_color_picker;

		/// <summary>
		/// Picker for decals, opened by modify_decal and closed by the accept or cancel messages.
		/// </summary>
		[SerializeField]
		private UI.ElementControllers.MachElementControllers.DecalPicker m_decal_picker;

		/// <summary>
		/// Back-button prompt object; shown or hidden by show_cancel_button and its
		/// MUI_ButtonPrompt component is cached in mach_init for text changes.
		/// </summary>
		[SerializeField]
		private GameObject m_b_button_prompt;

		[SerializeField]
		private GameObject m_alt1_button_prompt;

		/// <summary>
		/// Skybox used while the screen is up; swapped into RenderSettings on transition on.
		/// </summary>
		[SerializeField]
		private Material m_skybox_material;

		/// <summary>
		/// Skybox that was active before transition on, restored in cleanup_screen. Cleanup
		/// therefore relies on transition on having run first.
		/// </summary>
		private Material m_skybox_material_was;

		/// <summary>
		/// Title bar that splits the list into pages; the pages are filled in get_screen_ready and
		/// paged with the bumper messages.
		/// </summary>
		[SerializeField]
		private UI.ElementControllers.MachElementControllers.VL_TitleBarPages m_title_bar;

		private Material m_body_material;

		/// <summary>
		/// Maps each colour row id to the colour object that is that row's single choice.
		/// set_color_value and update_color change these objects in place rather than replacing
		/// entries, so the references the menu was built from stay the same.
		/// </summary>
		private Dictionary<string, DORNEMEXColorPickerColor> m_color_picker_controls;

		/// <summary>
		/// Maps each decal row id to the chooser data object that is that row's single choice;
		/// decal handlers find the slot being edited through it.
		/// </summary>
		private Dictionary<string, PaintKitSpriteChooserData> m_sprite_picker_controls;

		/// <summary>
		/// Scratch copy of the decal row being edited, filled by modify_decal and read back by
		/// cancel_decal_select. One instance serves every decal row, so only one decal edit can be
		/// pending at a time.
		/// </summary>
		private PaintKitSpriteChooserData m_original_decal_selected;

		/// <summary>
		/// Each colour and decal list below is cleared and given exactly one element in
		/// init_settings_controller; that element is the only choice for its row and is also stored
		/// in the matching dictionary.
		/// </summary>
		private List<DORNEMEXColorPickerColor> m_facial_hair_color = new List<DORNEMEXColorPickerColor>();

		private List<DORNEMEXColorPickerColor> m_hair_color = new List<DORNEMEXColorPickerColor>();

		private List<DORNEMEXColorPickerColor> m_eyebrow_color = new List<DORNEMEXColorPickerColor>();

		private List<DORNEMEXColorPickerColor> m_eye_color = new List<DORNEMEXColorPickerColor>();

		private List<DORNEMEXColorPickerColor> m_skin_tone = new List<DORNEMEXColorPickerColor>();

		private List<DORNEMEXColorPickerColor> m_outfit_color1 = new List<DORNEMEXColorPickerColor>();

		private List<DORNEMEXColorPickerColor> m_outfit_color2 = new List<DORNEMEXColorPickerColor>();

		private List<DORNEMEXColorPickerColor> m_outfit_color3 = new List<DORNEMEXColorPickerColor>();

		private List<DORNEMEXColorPickerColor> m_hat_color1 = new List<DORNEMEXColorPickerColor>();

		private List<DORNEMEXColorPickerColor> m_hat_color2 = new List<DORNEMEXColorPickerColor>();

		private List<DORNEMEXColorPickerColor> m_hat_color3 = new List<DORNEMEXColorPickerColor>();

		private List<PaintKitSpriteChooserData> m_decal_icon_1 = new List<PaintKitSpriteChooserData>();

		private List<PaintKitSpriteChooserData> m_decal_icon_2 = new List<PaintKitSpriteChooserData>();

		private List<PaintKitSpriteChooserData> m_decal_icon_3 = new List<PaintKitSpriteChooserData>();

		private List<PaintKitSpriteChooserData> m_decal_icon_4 = new List<PaintKitSpriteChooserData>();

		private List<PaintKitSpriteChooserData> m_decal_hat = new List<PaintKitSpriteChooserData>();

		/// <summary>
		/// Outfit parameters sent to the texture builder. decals holds five slots in the order
		/// chest, right shoulder, left shoulder, back, hat, matching get_decal_idx and the
		/// cs.decals order in set_character_state.
		/// </summary>
		private PaintKitCarTextureBuilder.OutfitDefinition m_outfit_def = new PaintKitCarTextureBuilder.OutfitDefinition();

		private MUI_ButtonPrompt m_b_mui_button_prompt;

		/// <summary>
		/// Set by the "SetCareerMode" message; read in get_screen_ready and mach_transition_on to
		/// choose the first page, the name rows and which button prompt is shown.
		/// </summary>
		private bool m_career_mode;

		private DORNEMEXAnimator character_creator_transition_on;

		private DORNEMEXAnimator character_creator_transition_off;

		/// <summary>
		/// Coroutine for "SaveOutfitTextures": waits while the builder saves its current
		/// camera-target texture for m_outfit_def.
		/// </summary>
		private IEnumerator save_outfit_textures()
		{
			yield return PaintKitCarTextureBuilder.Instance.SaveCurrentCamTargetTexture(m_outfit_def);
		}

		private void select_up()
		{
			m_menu_controller.SelectUp();
		}

		private void select_down()
		{
			m_menu_controller.SelectDown();
		}

		/// <summary>
		/// Left and right are coroutines because changing a row's value can animate, so callers
		/// wait on them.
		/// </summary>
		private IEnumerator select_left()
		{
			yield return m_menu_controller.SelectLeft();
		}

		private IEnumerator select_right()
		{
			yield return m_menu_controller.SelectRight();
		}

		/// <summary>
		/// Requests: each reads the current choice of a row by id, typed as the kind of payload
		/// that row was built with. Asking a row for the wrong type depends on the controller's
		/// behaviour.
		/// </summary>
		private int get_payload_by_id(string id)
		{
			return m_menu_controller.GetPayloadById<int>(id);
		}

		private DORNEMEXColorPickerColor get_color_by_id(string id)
		{
			return m_menu_controller.GetPayloadById<DORNEMEXColorPickerColor>(id);
		}

		/// <summary>
		/// Decal rows carry chooser data, so this unwraps its sfd field for the caller.
		/// </summary>
		private PaintKitCarTextureBuilder.SpriteFinderData get_sfd_by_id(string id)
		{
			return m_menu_controller.GetPayloadById<PaintKitSpriteChooserData>(id).sfd;
		}

		private string get_string_by_id(string id)
		{
			return m_menu_controller.GetPayloadById<string>(id);
		}

		private string get_current_menu_selection()
		{
			return m_menu_controller.GetCurrentSelectedID();
		}

		/// <summary>
		/// Builds 100 placeholder switch choices with payload i and label "Option i", for example
		/// payload 7 labelled "Option 7". These stand until "UpdateSwitchOptions" replaces a row
		/// with real labels.
		/// </summary>
		private List<MachVListBasicControlNode> init_switch_control_nodes()
		{
			int[] array = new int[100];
			string[] array2 = new string[100];
			for (int i = 0; i < 100; i++)
			{
				array[i] = i;
				array2[i] = "Option " + i;
			}
			return MachDataElementUtil.CreateControlNodes(array, array2);
		}

		/// <summary>
		/// Resets the colour and decal state and rebuilds the whole list. Each colour list gets a
		/// fresh colour made with 7, 7, the row's palette type and false; each decal list gets an
		/// empty chooser data. Rows are added in display order with categories between groups. The
		/// dictionaries are then filled with those same single elements, and the controller is
		/// initialised last so it receives the finished list.
		/// </summary>
		private void init_settings_controller()
		{
			List<MachVListSubDataElement> list = new List<MachVListSubDataElement>();
			// A fresh scratch object each time, so no decal edit from an earlier run stays
			// pending.
			m_original_decal_selected = new PaintKitSpriteChooserData();
			m_facial_hair_color.Clear();
			m_facial_hair_color.Add(new DORNEMEXColorPickerColor(7, 7, PaletteType.Hair, false));
			m_hair_color.Clear();
			m_hair_color.Add(new DORNEMEXColorPickerColor(7, 7, PaletteType.Hair, false));
			m_eyebrow_color.Clear();
			m_eyebrow_color.Add(new DORNEMEXColorPickerColor(7, 7, PaletteType.Hair, false));
			m_eye_color.Clear();
			m_eye_color.Add(new DORNEMEXColorPickerColor(7, 7, PaletteType.Eye, false));
			m_skin_tone.Clear();
			m_skin_tone.Add(new DORNEMEXColorPickerColor(7, 7, PaletteType.Skin, false));
			m_outfit_color1.Clear();
			m_outfit_color1.Add(new DORNEMEXColorPickerColor(7, 7, PaletteType.Outfit, false));
			m_outfit_color2.Clear();
			m_outfit_color2.Add(new DORNEMEXColorPickerColor(7, 7, PaletteType.Outfit, false));
			m_outfit_color3.Clear();
			m_outfit_color3.Add(new DORNEMEXColorPickerColor(7, 7, PaletteType.Outfit, false));
			m_hat_color1.Clear();
			m_hat_color1.Add(new DORNEMEXColorPickerColor(7, 7, PaletteType.Outfit, false));
			m_hat_color2.Clear();
			m_hat_color2.Add(new DORNEMEXColorPickerColor(7, 7, PaletteType.Outfit, false));
			m_hat_color3.Clear();
			m_hat_color3.Add(new DORNEMEXColorPickerColor(7, 7, PaletteType.Outfit, false));
			m_decal_icon_1.Clear();
			m_decal_icon_1.Add(new PaintKitSpriteChooserData());
			m_decal_icon_2.Clear();
			m_decal_icon_2.Add(new PaintKitSpriteChooserData());
			m_decal_icon_3.Clear();
			m_decal_icon_3.Add(new PaintKitSpriteChooserData());
			m_decal_icon_4.Clear();
			m_decal_icon_4.Add(new PaintKitSpriteChooserData());
			m_decal_hat.Clear();
			m_decal_hat.Add(new PaintKitSpriteChooserData());
			// Name rows start with one choice whose payload and label are both the placeholder
			// text; set_name later replaces that row with the entered name.
			string[] labels = new string[1] { "Test Name" };
			list.Add(MachDataElementUtil.MakeVListSubDataElement("FirstName", "First Name", MachDataElementUtil.CreateControlNodes<string>(labels), labels[0]));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("LastName", "Last Name", MachDataElementUtil.CreateControlNodes<string>(labels), labels[0]));
			// Category rows are addressed by their heading text, for example "Preset Select" and
			// "Facial Hair" in the hide and show helpers and in the title-bar category lists.
			list.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Preset Select"));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Preset", "  Preset", MachDataElementUtil.CreateControlNodes(0, 100, 1), 0.ToString()));
			list.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Head"));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Head Shape", "  Shape", init_switch_control_nodes(), 0.ToString()));
			// Defaults here are strings because the controller selects a choice by its string id;
			// "60" has to match the text of one generated value.
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Head Shape Strength", "  Fullness", MachDataElementUtil.CreateControlNodes(20, 100, 20), "60"));
			list.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Complexion"));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Skin Complexion", "  Apperance", init_switch_control_nodes(), 0.ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Skin Tone", "  Tone", MachDataElementUtil.CreateControlNodes(m_skin_tone.ToArray()), m_skin_tone[0].ToString()));
			list.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Hair"));
			// This overload takes no separate id. Elsewhere this class addresses these rows by the
			// label text itself ("  Style", "  Color", "  Nostril", the decal rows), leading
			// spaces included, so editing the label changes the key everywhere.
			list.Add(MachDataElementUtil.MakeVListSubDataElement("  Style", init_switch_control_nodes(), 0.ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("  Color", MachDataElementUtil.CreateControlNodes(m_hair_color.ToArray()), m_hair_color[0].ToString()));
			list.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Facial Hair"));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Facial Hair Style", "  Style", init_switch_control_nodes(), 0.ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Facial Hair Color", "  Color", MachDataElementUtil.CreateControlNodes(m_facial_hair_color.ToArray()), m_facial_hair_color[0].ToString()));
			list.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Eye Brow"));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Eye Brow Shape", "  Shape", init_switch_control_nodes(), 0.ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Eye Brow Color", "  Color", MachDataElementUtil.CreateControlNodes(m_eyebrow_color.ToArray()), m_eyebrow_color[0].ToString()));
			list.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Eye"));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Eye Shape", "  Shape", MachDataElementUtil.CreateControlNodes(0, 100, 1), 0.ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Eye Shape Strength", "  Fullness", MachDataElementUtil.CreateControlNodes(20, 100, 20), "60"));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Eye Color", "  Color", MachDataElementUtil.CreateControlNodes(m_eye_color.ToArray()), m_eye_color[0].ToString()));
			// Position rows run from 0 to the shared mover maximum and start at "3".
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Eye In/Out", "  In/Out", MachDataElementUtil.CreateControlNodes(0, CharacterStateConsts.EyeNoseMouthMoverMax, 1), "3"));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Eye Up/Down", "  Up/Down", MachDataElementUtil.CreateControlNodes(0, CharacterStateConsts.EyeNoseMouthMoverMax, 1), "3"));
			list.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Nose"));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Nose Shape", "  Shape", MachDataElementUtil.CreateControlNodes(0, 100, 1), 0.ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Nose Shape Strength", "  Fullness", MachDataElementUtil.CreateControlNodes(20, 100, 20), "60"));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("  Nostril", MachDataElementUtil.CreateControlNodes(-100, 100, 20), 0.ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("  Bridge", MachDataElementUtil.CreateControlNodes(-100, 100, 20), 0.ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Nose Up/Down", "  Up/Down", MachDataElementUtil.CreateControlNodes(0, CharacterStateConsts.EyeNoseMouthMoverMax, 1), "3"));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Nose Front/Back", "  In/Out", MachDataElementUtil.CreateControlNodes(0, CharacterStateConsts.EyeNoseMouthMoverMax, 1), "3"));
			list.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Mouth"));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Mouth Shape", "  Shape", MachDataElementUtil.CreateControlNodes(0, 100, 1), 0.ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Mouth Shape Strength", "  Fullness", MachDataElementUtil.CreateControlNodes(20, 100, 20), "60"));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Mouth In/Out", "  In/Out", MachDataElementUtil.CreateControlNodes(0, CharacterStateConsts.EyeNoseMouthMoverMax, 1), "3"));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Mouth Up/Down", "  Up/Down", MachDataElementUtil.CreateControlNodes(0, CharacterStateConsts.EyeNoseMouthMoverMax, 1), "3"));
			list.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Chin"));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Chin Width", "  Width", MachDataElementUtil.CreateControlNodes(-100, 100, 20), 0.ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Chin Length", "  Length", MachDataElementUtil.CreateControlNodes(-100, 100, 20), 0.ToString()));
			list.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Body"));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Body Shape", "  Shape", MachDataElementUtil.CreateControlNodes(0, 100, 1), 0.ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Body Shape Strength", "  Volume", MachDataElementUtil.CreateControlNodes(20, 100, 20), "60"));
			list.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Outfit"));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Outfit Style", "  Style", MachDataElementUtil.CreateControlNodes(0, 100, 1), 0.ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Outfit Color 1", "  Primary", MachDataElementUtil.CreateControlNodes(m_outfit_color1.ToArray()), m_outfit_color1[0].ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Outfit Color 2", "  Secondary", MachDataElementUtil.CreateControlNodes(m_outfit_color2.ToArray()), m_outfit_color2[0].ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Outfit Color 3", "  Accent", MachDataElementUtil.CreateControlNodes(m_outfit_color3.ToArray()), m_outfit_color3[0].ToString()));
			// Decal rows each hold a single chooser data object; the decal picker edits that
			// object rather than stepping through choices.
			list.Add(MachDataElementUtil.MakeVListSubDataElement("  Chest", MachDataElementUtil.CreateControlNodes(m_decal_icon_1.ToArray()), m_decal_icon_1[0].ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("  Right Shoulder", MachDataElementUtil.CreateControlNodes(m_decal_icon_2.ToArray()), m_decal_icon_2[0].ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("  Left Shoulder", MachDataElementUtil.CreateControlNodes(m_decal_icon_3.ToArray()), m_decal_icon_3[0].ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("  Back", MachDataElementUtil.CreateControlNodes(m_decal_icon_4.ToArray()), m_decal_icon_4[0].ToString()));
			list.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Hat"));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Outfit Hat", "  Shape", init_switch_control_nodes(), 0.ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Hat Pinstripe", "  Style", init_switch_control_nodes(), 0.ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Hat Color 1", "  Primary", MachDataElementUtil.CreateControlNodes(m_hat_color1.ToArray()), m_hat_color1[0].ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Hat Color 2", "  Secondary", MachDataElementUtil.CreateControlNodes(m_hat_color2.ToArray()), m_hat_color2[0].ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Hat Color 3", "  Accent", MachDataElementUtil.CreateControlNodes(m_hat_color3.ToArray()), m_hat_color3[0].ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("  Hat Decal", MachDataElementUtil.CreateControlNodes(m_decal_hat.ToArray()), m_decal_hat[0].ToString()));
			list.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Glasses"));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Outfit Glasses", "  Frames", init_switch_control_nodes(), 0.ToString()));
			list.Add(MachDataElementUtil.MakeVListSubDataElement("Outfit Lenses", "  Lenses", init_switch_control_nodes(), 0.ToString()));
			// Eleven blank rows follow the glasses rows; they have no id used anywhere in this
			// class.
			for (int i = 0; i < 11; i++)
			{
				list.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListBlankLine());
			}
			// The initial selection is the id of the second element added, the last-name row.
			IMachMenuButtonDisplayable obj = list[1];
			string id = obj.GetId();
			// Keys must be exactly the ids of the colour rows above; update_color and
			// modify_paint_color look up the current selection here and throw if it is missing.
			m_color_picker_controls = new Dictionary<string, DORNEMEXColorPickerColor>();
			m_color_picker_controls.Add("Facial Hair Color", m_facial_hair_color[0]);
			m_color_picker_controls.Add("  Color", m_hair_color[0]);
			m_color_picker_controls.Add("Eye Brow Color", m_eyebrow_color[0]);
			m_color_picker_controls.Add("Eye Color", m_eye_color[0]);
			m_color_picker_controls.Add("Skin Tone", m_skin_tone[0]);
			m_color_picker_controls.Add("Outfit Color 1", m_outfit_color1[0]);
			m_color_picker_controls.Add("Outfit Color 2", m_outfit_color2[0]);
			m_color_picker_controls.Add("Outfit Color 3", m_outfit_color3[0]);
			m_color_picker_controls.Add("Hat Color 1", m_hat_color1[0]);
			m_color_picker_controls.Add("Hat Color 2", m_hat_color2[0]);
			m_color_picker_controls.Add("Hat Color 3", m_hat_color3[0]);
			// Keys must be exactly the ids of the decal rows, and each must also be handled by
			// get_decal_idx and get_decal_group.
			m_sprite_picker_controls = new Dictionary<string, PaintKitSpriteChooserData>();
			m_sprite_picker_controls.Add("  Chest", m_decal_icon_1[0]);
			m_sprite_picker_controls.Add("  Right Shoulder", m_decal_icon_2[0]);
			m_sprite_picker_controls.Add("  Left Shoulder", m_decal_icon_3[0]);
			m_sprite_picker_controls.Add("  Back", m_decal_icon_4[0]);
			m_sprite_picker_controls.Add("  Hat Decal", m_decal_hat[0]);
			// The anim system is passed on so the controller can animate row changes.
			m_menu_controller.Initialize(list, id, m_anim_system);
		}

		private void set_career_mode(bool is_career_mode)
		{
			m_career_mode = is_career_mode;
		}

		/// <summary>
		/// Coroutine for "GetScreenReady". It attaches the title bar to the list and adds seven
		/// pages, each listing the row ids and category ids it shows. It then enables the paint kit
		/// in outfit-builder mode for all car models and creates the live outfit texture before
		/// set_outfit_override, because the override writes into that texture. Finally it shows the
		/// back prompt outside career mode and the alt1 prompt in career mode.
		/// </summary>
		private IEnumerator get_screen_ready()
		{
			m_title_bar.Init(m_anim_system, m_menu_controller);
			// Only career mode puts the first- and last-name rows on the first page; otherwise
			// that page has five rows instead of seven.
			if (m_career_mode)
			{
				m_title_bar.AddPage(new UI.ElementControllers.MachElementControllers.VL_TitleBarPages.PageDisplayInfo(true, "Primary Options", new string[7] { "FirstName", "LastName", "Head Shape", "Head Shape Strength", "Preset", "Skin Complexion", "Skin Tone" }, new string[3] { "Preset Select", "Head", "Complexion" }));
			}
			else
			{
				m_title_bar.AddPage(new UI.ElementControllers.MachElementControllers.VL_TitleBarPages.PageDisplayInfo(true, "Primary Options", new string[5] { "Head Shape", "Head Shape Strength", "Preset", "Skin Complexion", "Skin Tone" }, new string[3] { "Preset Select", "Head", "Complexion" }));
			}
			m_title_bar.AddPage(new UI.ElementControllers.MachElementControllers.VL_TitleBarPages.PageDisplayInfo(true, "Hair Options", new string[6] { "  Style", "  Color", "Facial Hair Style", "Facial Hair Color", "Eye Brow Shape", "Eye Brow Color" }, new string[3] { "Facial Hair", "Hair", "Eye Brow" }));
			m_title_bar.AddPage(new UI.ElementControllers.MachElementControllers.VL_TitleBarPages.PageDisplayInfo(true, "Eye Options", new string[5] { "Eye Shape", "Eye Shape Strength", "Eye Color", "Eye In/Out", "Eye Up/Down" }, new string[1] { "Eye" }));
			m_title_bar.AddPage(new UI.ElementControllers.MachElementControllers.VL_TitleBarPages.PageDisplayInfo(true, "Nose Options", new string[6] { "Nose Shape", "Nose Shape Strength", "  Nostril", "  Bridge", "Nose Up/Down", "Nose Front/Back" }, new string[1] { "Nose" }));
			m_title_bar.AddPage(new UI.ElementControllers.MachElementControllers.VL_TitleBarPages.PageDisplayInfo(true, "Mouth Options", new string[6] { "Mouth Shape", "Mouth Shape Strength", "Mouth In/Out", "Mouth Up/Down", "Chin Width", "Chin Length" }, new string[2] { "Mouth", "Chin" }));
			m_title_bar.AddPage(new UI.ElementControllers.MachElementControllers.VL_TitleBarPages.PageDisplayInfo(true, "Head Accesories", new string[8] { "Outfit Hat", "Hat Pinstripe", "Hat Color 1", "Hat Color 2", "Hat Color 3", "  Hat Decal", "Outfit Glasses", "Outfit Lenses" }, new string[2] { "Hat", "Glasses" }));
			m_title_bar.AddPage(new UI.ElementControllers.MachElementControllers.VL_TitleBarPages.PageDisplayInfo(true, "Outfit Options", new string[10] { "Body Shape", "Body Shape Strength", "Outfit Style", "Outfit Color 1", "Outfit Color 2", "Outfit Color 3", "  Chest", "  Right Shoulder", "  Left Shoulder", "  Back" }, new string[2] { "Body", "Outfit" }));
			PaintKitCarTextureBuilder pkb = PaintKitCarTextureBuilder.Instance;
			yield return PaintKitCarTextureBuilder.Instance.EnablePaintKit(LeagueType.MAX, pkb.AllCarModels(), PaintKitCarTextureBuilder.PaintkitMode.OutfitBuilder);
			PaintKitCarTextureBuilder.Instance.CreateLiveOutfitTexture();
			set_outfit_override();
			show_cancel_button(!m_career_mode);
			show_alt1_button(m_career_mode);
		}

		/// <summary>
		/// Starts the title-bar menu and sets name rows to match career mode, then swaps in the
		/// screen's skybox, saving the previous one. The outfit is rebuilt before the transition
		/// animation plays so the preview is current when the screen appears.
		/// </summary>
		protected override IEnumerator mach_transition_on()
		{
			m_title_bar.StartMenu();
			show_name_entry(m_career_mode);
			m_skybox_material_was = RenderSettings.skybox;
			RenderSettings.skybox = m_skybox_material;
			set_outfit_override();
			yield return m_anim_system.PlayTransition(character_creator_transition_on);
		}

		protected override IEnumerator mach_transition_off()
		{
			yield return m_anim_system.PlayTransition(character_creator_transition_off);
		}

		/// <summary>
		/// Coroutine for "CleanupScreen". It undoes get_screen_ready in reverse: it frees the live
		/// outfit texture, waits for the paint kit to shut down, then restores the skybox saved on
		/// transition on.
		/// </summary>
		private IEnumerator cleanup_screen()
		{
			PaintKitCarTextureBuilder.Instance.CleanupLiveOutfitTexture();
			yield return PaintKitCarTextureBuilder.Instance.DisablePaintKit();
			RenderSettings.skybox = m_skybox_material_was;
		}

		/// <summary>
		/// Category headers use this: shown and enabled but skipped by selection.
		/// </summary>
		private void set_as_visible_but_not_selectable(string id)
		{
			m_menu_controller.SetIsEnabledById(id, true);
			m_menu_controller.SetIsSelectableById(id, false);
			m_menu_controller.SetIsVisibleById(id, true);
		}

		private void set_as_visible(string id)
		{
			m_menu_controller.SetIsEnabledById(id, true);
			m_menu_controller.SetIsSelectableById(id, true);
			m_menu_controller.SetIsVisibleById(id, true);
		}

		/// <summary>
		/// Hides a row completely; enabled, selectable and visible are all cleared together so the
		/// controller cannot land on it.
		/// </summary>
		private void set_as_hidden(string id)
		{
			m_menu_controller.SetIsEnabledById(id, false);
			m_menu_controller.SetIsSelectableById(id, false);
			m_menu_controller.SetIsVisibleById(id, false);
		}

		/// <summary>
		/// Hides the facial-hair category and both of its rows. The scroll window is reset
		/// afterwards, as in every show or hide helper, because the set of visible rows has
		/// changed.
		/// </summary>
		private void hide_facial_hair()
		{
			set_as_hidden("Facial Hair");
			set_as_hidden("Facial Hair Style");
			set_as_hidden("Facial Hair Color");
			m_menu_controller.ResetScrollWindow();
		}

		private void show_facial_hair()
		{
			set_as_visible_but_not_selectable("Facial Hair");
			set_as_visible("Facial Hair Style");
			set_as_visible("Facial Hair Color");
			m_menu_controller.ResetScrollWindow();
		}

		/// <summary>
		/// Hides only the colour row and leaves the style row visible.
		/// </summary>
		private void hide_facial_hair_color()
		{
			set_as_hidden("Facial Hair Color");
			m_menu_controller.ResetScrollWindow();
		}

		private void show_facial_hair_color()
		{
			set_as_visible("Facial Hair Color");
			m_menu_controller.ResetScrollWindow();
		}

		private void hide_glasses_lenses()
		{
			set_as_hidden("Outfit Lenses");
			m_menu_controller.ResetScrollWindow();
		}

		private void show_glasses_lenses()
		{
			set_as_visible("Outfit Lenses");
			m_menu_controller.ResetScrollWindow();
		}

		/// <summary>
		/// Preset header and its row go together; show_preset_options makes the header fully
		/// selectable, unlike show_facial_hair.
		/// </summary>
		private void hide_preset_options()
		{
			set_as_hidden("Preset Select");
			set_as_hidden("Preset");
			m_menu_controller.ResetScrollWindow();
		}

		private void show_preset_options()
		{
			set_as_visible("Preset Select");
			set_as_visible("Preset");
			m_menu_controller.ResetScrollWindow();
		}

		/// <summary>
		/// Snapshot of the list values; have_made_changes compares against the latest snapshot, so
		/// it answers relative to the last "MarkListSavepoint".
		/// </summary>
		private void mark_list_savepoint()
		{
			m_menu_controller.SaveSnapshot();
		}

		private bool have_made_changes()
		{
			return m_menu_controller.ChangedFromSnapshot();
		}

		/// <summary>
		/// Resizes a row to m_total_values choices and selects m_cur_value, or hides it when there
		/// is one choice or fewer. A row that is currently visible is re-marked enabled and
		/// selectable, while a hidden row is not shown again here. Example: total 5, current 2 on a
		/// visible row sets five choices and selects "2"; total 1 hides the row.
		/// </summary>
		private void set_slider_value(SliderValueSetter val_setter)
		{
			if (val_setter.m_total_values > 1)
			{
				if (m_menu_controller.IsVisible(val_setter.m_menu_option))
				{
					set_as_visible(val_setter.m_menu_option);
				}
				m_menu_controller.SetSubControlNumberOfChoices(val_setter.m_menu_option, val_setter.m_total_values);
				m_menu_controller.SetSubControlSelectedById(val_setter.m_menu_option, val_setter.m_cur_value.ToString());
			}
			else
			{
				set_as_hidden(val_setter.m_menu_option);
			}
			m_menu_controller.ResetScrollWindow();
		}

		/// <summary>
		/// Replaces a switch row with m_total_values choices, payload i and label m_labels[i].
		/// Example: total 3 gives payloads 0, 1, 2 with the first three labels, and the selection
		/// is set to the text of m_cur_value. The choice count is applied again after the element
		/// is swapped.
		/// </summary>
		private void update_switch_options(SwitchOptionsSetter opt_setter)
		{
			List<int> payloads = new List<int>();
			List<string> labels = new List<string>();
			for (int i = 0; i < opt_setter.m_total_values; i++)
			{
				payloads.Add(i);
				labels.Add(opt_setter.m_labels[i].label);
			}
			m_menu_controller.UpdateDataElement(opt_setter.m_menu_option_id, MachDataElementUtil.MakeVListSubDataElement(opt_setter.m_menu_option_id, opt_setter.m_menu_option_label, MachDataElementUtil.CreateControlNodes(payloads.ToArray(), labels.ToArray()), opt_setter.m_cur_value.ToString()));
			m_menu_controller.SetSubControlNumberOfChoices(opt_setter.m_menu_option_id, opt_setter.m_total_values);
		}

		/// <summary>
		/// Selects by text, so the value must match a payload string already on that row.
		/// </summary>
		private void set_value(SwitchValueSetter val_setter)
		{
			m_menu_controller.SetSubControlSelectedById(val_setter.m_menu_option, val_setter.m_cur_value.ToString());
		}

		/// <summary>
		/// Opens the decal picker for the highlighted decal row at that row's on-screen height. The
		/// current selection must be a decal row, or the dictionary lookup throws.
		/// </summary>
		private IEnumerator popup_decal_picker()
		{
			PaintKitSpriteChooserData our_sprite_picker = m_sprite_picker_controls[m_menu_controller.GetCurrentSelectedID()];
			yield return m_decal_picker.Show(our_sprite_picker, m_menu_controller.GetSelectVisualPosition().y);
		}

		/// <summary>
		/// Re-shows the picker for the active decal set after the builder's set has changed.
		/// </summary>
		private void switch_decal_sets()
		{
			PaintKitSpriteChooserData our_sprite_picker = m_sprite_picker_controls[m_menu_controller.GetCurrentSelectedID()];
			m_decal_picker.ChangeDecalSets(our_sprite_picker, m_menu_controller.GetSelectVisualPosition().y, m_anim_system);
		}

		/// <summary>
		/// Coroutine for "ModifyDecal". It first records the row's current sfd and sprite so
		/// cancel_decal_select can restore them. It then picks the decal set the picker opens on:
		/// the row's own set when it has an sfd with set 0 or more, otherwise the builder's current
		/// set. Example: a row whose sfd has set 2 opens on set 2; an empty row keeps whatever set
		/// is current.
		/// </summary>
		private IEnumerator modify_decal()
		{
			PaintKitSpriteChooserData our_sprite_picker = m_sprite_picker_controls[m_menu_controller.GetCurrentSelectedID()];
			m_original_decal_selected.sfd = our_sprite_picker.sfd;
			m_original_decal_selected.sprite = our_sprite_picker.sprite;
			int starting_set = ((our_sprite_picker.sfd != null && our_sprite_picker.sfd.set >= 0) ? our_sprite_picker.sfd.set : PaintKitCarTextureBuilder.Instance.GetCurrentDecalSet());
			PaintKitCarTextureBuilder.Instance.SetCurrentDecalSet(starting_set);
			yield return popup_decal_picker();
		}

		/// <summary>
		/// Coroutine for "CancelDecalSelect". It puts the recorded sfd back into the row's chooser
		/// data, into m_outfit_def and into the builder, undoing any preview made while browsing.
		/// Then it hides the picker, passing false, and sets the back prompt text to "Exit".
		/// </summary>
		private IEnumerator cancel_decal_select()
		{
			PaintKitSpriteChooserData our_sprite_picker = m_sprite_picker_controls[m_menu_controller.GetCurrentSelectedID()];
			if (our_sprite_picker != null)
			{
				our_sprite_picker.sfd = m_original_decal_selected.sfd;
				int decal_slot_idx = get_decal_idx(m_menu_controller.GetCurrentSelectedID());
				m_outfit_def.decals[decal_slot_idx] = m_original_decal_selected.sfd;
				PaintKitCarTextureBuilder.Instance.SetOneOutfitDecal(get_decal_group(m_menu_controller.GetCurrentSelectedID()), m_original_decal_selected.sfd);
				set_decal_sprite_data(m_menu_controller.GetCurrentSelectedID(), m_original_decal_selected.sfd);
			}
			yield return m_decal_picker.HideDecals(false);
			m_b_mui_button_prompt.SetButtonPromptText("Exit");
		}

		/// <summary>
		/// Coroutine for "AcceptDecalSelect". It keeps the sfd that save_decal_slot wrote into
		/// m_outfit_def while browsing. After the picker hides, that value refreshes the row's
		/// chooser data and name and is pushed to the builder.
		/// </summary>
		private IEnumerator accept_decal_select()
		{
			int decal_slot_idx = get_decal_idx(m_menu_controller.GetCurrentSelectedID());
			yield return m_decal_picker.HideDecals(true);
			m_b_mui_button_prompt.SetButtonPromptText("Exit");
			set_decal_sprite_data(m_menu_controller.GetCurrentSelectedID(), m_outfit_def.decals[decal_slot_idx]);
			PaintKitCarTextureBuilder.Instance.SetOneOutfitDecal(get_decal_group(m_menu_controller.GetCurrentSelectedID()), m_outfit_def.decals[decal_slot_idx]);
		}

		/// <summary>
		/// Maps a decal row id to its slot in m_outfit_def.decals: chest 0, right shoulder 1, left
		/// shoulder 2, back 3, hat 4. Any other id gives -1.
		/// </summary>
		private int get_decal_idx(string control_name)
		{
			if (control_name == "  Chest")
			{
				return 0;
			}
			if (control_name == "  Right Shoulder")
			{
				return 1;
			}
			if (control_name == "  Left Shoulder")
			{
				return 2;
			}
			if (control_name == "  Back")
			{
				return 3;
			}
			if (control_name == "  Hat Decal")
			{
				return 4;
			}
			return -1;
		}

		/// <summary>
		/// Same mapping as get_decal_idx but to the builder's graphic group; any other id gives
		/// MAX. Both tables must change together.
		/// </summary>
		private PaintKitCarTextureBuilder.DecalOutfitGraphicGroups get_decal_group(string control_name)
		{
			if (control_name == "  Chest")
			{
				return PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.CHEST;
			}
			if (control_name == "  Right Shoulder")
			{
				return PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.R_SHOULDER;
			}
			if (control_name == "  Left Shoulder")
			{
				return PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.L_SHOULDER;
			}
			if (control_name == "  Back")
			{
				return PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.BACK;
			}
			if (control_name == "  Hat Decal")
			{
				return PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.HAT;
			}
			return PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.MAX;
		}

		/// <summary>
		/// Immediate "SaveDecalSlot" and the last step of switching sets. It writes the picker's
		/// highlighted entry into the current row's name, its m_outfit_def slot and the builder, so
		/// the preview follows the highlight before anything is accepted.
		/// </summary>
		private void save_decal_slot()
		{
			string currentSelectedID = m_menu_controller.GetCurrentSelectedID();
			PaintKitSpriteChooserData our_sprite_data = m_sprite_picker_controls[currentSelectedID];
			if (our_sprite_data != null)
			{
				MachDecalListDataElement selectedPayload = m_decal_picker.GetSelectedPayload();
				our_sprite_data.name = selectedPayload.GetLabel();
				int decal_slot_idx = get_decal_idx(currentSelectedID);
				m_outfit_def.decals[decal_slot_idx] = selectedPayload.decal.sfd;
				PaintKitCarTextureBuilder.Instance.SetOneOutfitDecal(get_decal_group(m_menu_controller.GetCurrentSelectedID()), selectedPayload.decal.sfd);
			}
		}

		/// <summary>
		/// Order matters: the builder's set changes first, the picker then redraws for that set,
		/// and only then is the newly highlighted decal saved.
		/// </summary>
		private void next_decal_set()
		{
			PaintKitCarTextureBuilder.Instance.NextDecalSet();
			switch_decal_sets();
			save_decal_slot();
		}

		private void prev_decal_set()
		{
			PaintKitCarTextureBuilder.Instance.PrevDecalSet();
			switch_decal_sets();
			save_decal_slot();
		}

		/// <summary>
		/// True when the highlighted row has a colour entry, which is one of the eleven colour rows
		/// registered in init_settings_controller.
		/// </summary>
		private bool get_payload_has_color_swatch()
		{
			return m_color_picker_controls.ContainsKey(m_menu_controller.GetCurrentSelectedID());
		}

		/// <summary>
		/// Prompt text for the colour action: "Change Tone" on the skin-tone row and "Change Color"
		/// on any other row.
		/// </summary>
		private string change_color_text()
		{
			return (get_current_menu_selection() == "Skin Tone") ? "Change Tone" : "Change Color";
		}

		/// <summary>
		/// Copies colour index, shading index and rainbow flag into the row's existing colour
		/// object. A missing key throws before the null check is reached, so m_menu_option must be
		/// one of the colour row ids.
		/// </summary>
		private void set_color_value(ColorValueSetter set_val)
		{
			DORNEMEXColorPickerColor dorneMexColorPickerColor = m_color_picker_controls[set_val.m_menu_option];
			if (dorneMexColorPickerColor != null)
			{
				dorneMexColorPickerColor.color_idx = set_val.m_cur_value.color_idx;
				dorneMexColorPickerColor.shading_idx = set_val.m_cur_value.shading_idx;
				dorneMexColorPickerColor.rainbow_color = set_val.m_cur_value.rainbow_color;
			}
		}

		private void set_decal_sprite_data(SFDValueSetter set_val)
		{
			set_decal_sprite_data(set_val.m_menu_option, set_val.m_cur_value);
		}

		/// <summary>
		/// Points a decal row's chooser data at sprite_finder and stores it in the matching
		/// m_outfit_def slot. The display name comes from the picker only when there is an sfd with
		/// asset bundle index 0 or more; otherwise the name is cleared. The builder is not told
		/// here, so callers that need the preview updated call SetOneOutfitDecal themselves.
		/// </summary>
		private void set_decal_sprite_data(string control_id, PaintKitCarTextureBuilder.SpriteFinderData sprite_finder)
		{
			PaintKitSpriteChooserData paintKitSpriteChooserData = m_sprite_picker_controls[control_id];
			int decal_slot_idx = get_decal_idx(control_id);
			if (paintKitSpriteChooserData != null)
			{
				paintKitSpriteChooserData.sfd = sprite_finder;
				if (sprite_finder != null && sprite_finder.asset_bundle_idx >= 0)
				{
					paintKitSpriteChooserData.name = m_decal_picker.GetDecalName(sprite_finder);
				}
				else
				{
					paintKitSpriteChooserData.name = null;
				}
				m_outfit_def.decals[decal_slot_idx] = sprite_finder;
			}
		}

		/// <summary>
		/// Rebuilds a name row so its one choice is the entered text. Only "FirstName" and
		/// "LastName" get a label; any other field id gets an empty label.
		/// </summary>
		private void set_name(NamePacket name_info)
		{
			string label = string.Empty;
			if (name_info.fieldId == "FirstName")
			{
				label = "First Name";
			}
			else if (name_info.fieldId == "LastName")
			{
				label = "Last Name";
			}
			string[] labels = new string[1] { name_info.nameEntry };
			m_menu_controller.UpdateDataElement(name_info.fieldId, MachDataElementUtil.MakeVListSubDataElement(name_info.fieldId, label, MachDataElementUtil.CreateControlNodes<string>(labels), labels[0]));
		}

		/// <summary>
		/// Changes only visibility and selectability; the enabled flag is left as it was.
		/// </summary>
		private void show_name_entry(bool show)
		{
			m_menu_controller.SetIsVisibleById("FirstName", show);
			m_menu_controller.SetIsSelectableById("FirstName", show);
			m_menu_controller.SetIsVisibleById("LastName", show);
			m_menu_controller.SetIsSelectableById("LastName", show);
		}

		/// <summary>
		/// Gives m_outfit_def a new SpriteFinderData built from the given one instead of sharing
		/// cs's instance, and passes null through.
		/// </summary>
		private PaintKitCarTextureBuilder.SpriteFinderData copy_sfd(PaintKitCarTextureBuilder.SpriteFinderData sfd)
		{
			if (sfd != null)
			{
				return new PaintKitCarTextureBuilder.SpriteFinderData(sfd);
			}
			return null;
		}

		/// <summary>
		/// Loads a saved character into the menu. Style-type fields go through
		/// convert_array_idx_to_selection with their table, while outfit style, glasses, lenses,
		/// weights, strengths and position sliders are used as they are. The get_*_idx readers
		/// below undo the same conversions. Colours are copied into the existing colour objects,
		/// and the five decals are copied into m_outfit_def, mirrored into the decal rows and sent
		/// to the builder.
		/// </summary>
		private void set_character_state(CharacterState cs)
		{
			m_menu_controller.SetSubControlSelectedById("  Style", CharacterStateConsts.convert_array_idx_to_selection(cs.HairStyleIdx, CharacterStateConsts.HAIR_STYLES).ToString());
			m_menu_controller.SetSubControlSelectedById("Facial Hair Style", CharacterStateConsts.convert_array_idx_to_selection(cs.FacialHairStyleIdx, CharacterStateConsts.FACIAL_HAIRS).ToString());
			m_menu_controller.SetSubControlSelectedById("Eye Brow Shape", CharacterStateConsts.convert_array_idx_to_selection(cs.EyebrowStyleIdx, CharacterStateConsts.EYE_BROWS).ToString());
			m_menu_controller.SetSubControlSelectedById("Skin Complexion", CharacterStateConsts.convert_array_idx_to_selection(cs.SkinMatIdx, CharacterStateConsts.SKIN_COMPLEXIONS).ToString());
			m_menu_controller.SetSubControlSelectedById("Outfit Style", cs.OutfitMatIdx.ToString());
			m_menu_controller.SetSubControlSelectedById("Outfit Hat", CharacterStateConsts.convert_array_idx_to_selection(cs.HatStyleIdx, CharacterStateConsts.HAT_MODELS).ToString());
			m_menu_controller.SetSubControlSelectedById("Hat Pinstripe", CharacterStateConsts.convert_array_idx_to_selection(cs.HatMatIdx, CharacterStateConsts.HAT_PINSTRIPES).ToString());
			m_menu_controller.SetSubControlSelectedById("Outfit Glasses", cs.GlassesIdx.ToString());
			m_menu_controller.SetSubControlSelectedById("Outfit Lenses", cs.LensesIdx.ToString());
			m_menu_controller.SetSubControlSelectedById("Body Shape", CharacterStateConsts.convert_array_idx_to_selection(cs.GetSelectedBodyShape(), CharacterStateConsts.BodySizeMap).ToString());
			m_menu_controller.SetSubControlSelectedById("Body Shape Strength", cs.GetBodyWeight().ToString());
			m_menu_controller.SetSubControlSelectedById("Head Shape", CharacterStateConsts.convert_array_idx_to_selection(cs.GetSelectedHeadShape(), CharacterStateConsts.HEAD_SHAPES).ToString());
			m_menu_controller.SetSubControlSelectedById("Head Shape Strength", cs.GetHeadWeight().ToString());
			m_menu_controller.SetSubControlSelectedById("Nose Shape", CharacterStateConsts.convert_array_idx_to_selection(cs.GetSelectedNoseShape(), CharacterStateConsts.NoseShapeMap).ToString());
			m_menu_controller.SetSubControlSelectedById("Nose Shape Strength", cs.GetNoseWeight().ToString());
			m_menu_controller.SetSubControlSelectedById("Mouth Shape", CharacterStateConsts.convert_array_idx_to_selection(cs.GetSelectedMouthShape(), CharacterStateConsts.MouthSizeMap).ToString());
			m_menu_controller.SetSubControlSelectedById("Mouth Shape Strength", cs.GetMouthWeight().ToString());
			m_menu_controller.SetSubControlSelectedById("Eye Shape", CharacterStateConsts.convert_array_idx_to_selection(cs.GetSelectedEyeShape(), CharacterStateConsts.EyeShapeMap).ToString());
			m_menu_controller.SetSubControlSelectedById("Eye Shape Strength", cs.GetEyeWeight().ToString());
			m_menu_controller.SetSubControlSelectedById("  Nostril", cs.GetNostrilStrength().ToString());
			m_menu_controller.SetSubControlSelectedById("  Bridge", cs.GetNoseBridgeStrength().ToString());
			m_menu_controller.SetSubControlSelectedById("Chin Width", cs.GetChinWidthStength().ToString());
			m_menu_controller.SetSubControlSelectedById("Chin Length", cs.GetChinLengthStength().ToString());
			m_menu_controller.SetSubControlSelectedById("Eye In/Out", cs.EyePosSliderX.ToString());
			m_menu_controller.SetSubControlSelectedById("Eye Up/Down", cs.EyePosSliderY.ToString());
			m_menu_controller.SetSubControlSelectedById("Nose Up/Down", cs.NosePosSliderY.ToString());
			m_menu_controller.SetSubControlSelectedById("Nose Front/Back", cs.NosePosSliderZ.ToString());
			m_menu_controller.SetSubControlSelectedById("Mouth In/Out", cs.MouthPosSliderX.ToString());
			m_menu_controller.SetSubControlSelectedById("Mouth Up/Down", cs.MouthPosSliderY.ToString());
			set_color_value(new ColorValueSetter("  Color", cs.HairColor));
			set_color_value(new ColorValueSetter("Facial Hair Color", cs.FacialHairColor));
			set_color_value(new ColorValueSetter("Eye Brow Color", cs.EyebrowColor));
			set_color_value(new ColorValueSetter("Eye Color", cs.EyeColor));
			set_color_value(new ColorValueSetter("Skin Tone", cs.SkinTone));
			set_color_value(new ColorValueSetter("Outfit Color 1", cs.OutfitColor1));
			set_color_value(new ColorValueSetter("Outfit Color 2", cs.OutfitColor2));
			set_color_value(new ColorValueSetter("Outfit Color 3", cs.OutfitColor3));
			set_color_value(new ColorValueSetter("Hat Color 1", cs.HatColor1));
			set_color_value(new ColorValueSetter("Hat Color 2", cs.HatColor2));
			set_color_value(new ColorValueSetter("Hat Color 3", cs.HatColor3));
			// cs.decals uses the same slot order as m_outfit_def.decals; see get_decal_idx.
			m_outfit_def.decals[0] = copy_sfd(cs.decals[0]);
			m_outfit_def.decals[1] = copy_sfd(cs.decals[1]);
			m_outfit_def.decals[2] = copy_sfd(cs.decals[2]);
			m_outfit_def.decals[3] = copy_sfd(cs.decals[3]);
			m_outfit_def.decals[4] = copy_sfd(cs.decals[4]);
			// Rewrites each slot with the same value but also refreshes the row's chooser sfd and
			// name.
			set_decal_sprite_data("  Chest", m_outfit_def.decals[0]);
			set_decal_sprite_data("  Right Shoulder", m_outfit_def.decals[1]);
			set_decal_sprite_data("  Left Shoulder", m_outfit_def.decals[2]);
			set_decal_sprite_data("  Back", m_outfit_def.decals[3]);
			set_decal_sprite_data("  Hat Decal", m_outfit_def.decals[4]);
			// Pushes each decal to the builder so the preview shows it without waiting for a full
			// rebuild.
			PaintKitCarTextureBuilder.Instance.SetOneOutfitDecal(get_decal_group("  Chest"), m_outfit_def.decals[0]);
			PaintKitCarTextureBuilder.Instance.SetOneOutfitDecal(get_decal_group("  Right Shoulder"), m_outfit_def.decals[1]);
			PaintKitCarTextureBuilder.Instance.SetOneOutfitDecal(get_decal_group("  Left Shoulder"), m_outfit_def.decals[2]);
			PaintKitCarTextureBuilder.Instance.SetOneOutfitDecal(get_decal_group("  Back"), m_outfit_def.decals[3]);
			PaintKitCarTextureBuilder.Instance.SetOneOutfitDecal(get_decal_group("  Hat Decal"), m_outfit_def.decals[4]);
		}

		/// <summary>
		/// Colour getters read the row payload from the list controller instead of the colour
		/// dictionary; they feed set_outfit_override.
		/// </summary>
		private DORNEMEXColorPickerColor get_outfit_color_1_start()
		{
			return m_menu_controller.GetPayloadById<DORNEMEXColorPickerColor>("Outfit Color 1");
		}

		private DORNEMEXColorPickerColor get_outfit_color_2_start()
		{
			return m_menu_controller.GetPayloadById<DORNEMEXColorPickerColor>("Outfit Color 2");
		}

		private DORNEMEXColorPickerColor get_outfit_color_3_start()
		{
			return m_menu_controller.GetPayloadById<DORNEMEXColorPickerColor>("Outfit Color 3");
		}

		private int get_outfit_idx()
		{
			return m_menu_controller.GetPayloadById<int>("Outfit Style");
		}

		/// <summary>
		/// Hat model and hat pinstripe are converted from menu selection back to array index,
		/// reversing set_character_state. Outfit style, glasses and lenses need no conversion.
		/// </summary>
		private int get_hat_idx()
		{
			return CharacterStateConsts.convert_selection_to_array_idx(m_menu_controller.GetPayloadById<int>("Outfit Hat"), CharacterStateConsts.HAT_MODELS);
		}

		private int get_glasses_idx()
		{
			return m_menu_controller.GetPayloadById<int>("Outfit Glasses");
		}

		private int get_lenses_idx()
		{
			return m_menu_controller.GetPayloadById<int>("Outfit Lenses");
		}

		private int get_hat_pinstripe_idx()
		{
			return CharacterStateConsts.convert_selection_to_array_idx(m_menu_controller.GetPayloadById<int>("Hat Pinstripe"), CharacterStateConsts.HAT_PINSTRIPES);
		}

		private DORNEMEXColorPickerColor get_hat_color_1_start()
		{
			return m_menu_controller.GetPayloadById<DORNEMEXColorPickerColor>("Hat Color 1");
		}

		private DORNEMEXColorPickerColor get_hat_color_2_start()
		{
			return m_menu_controller.GetPayloadById<DORNEMEXColorPickerColor>("Hat Color 2");
		}

		private DORNEMEXColorPickerColor get_hat_color_3_start()
		{
			return m_menu_controller.GetPayloadById<DORNEMEXColorPickerColor>("Hat Color 3");
		}

		/// <summary>
		/// Rebuilds the outfit preview from the menu. It always refreshes the five decal rows from
		/// m_outfit_def first. It rebuilds the texture only when each outfit colour list has a
		/// non-null first element and the builder reports it is ready; it then copies every outfit
		/// field from the current row values, builds the texture and copies the render texture into
		/// the live texture. When not ready it does nothing further, so callers may invoke it
		/// early.
		/// </summary>
		private void set_outfit_override()
		{
			set_decal_sprite_data("  Chest", m_outfit_def.decals[0]);
			set_decal_sprite_data("  Right Shoulder", m_outfit_def.decals[1]);
			set_decal_sprite_data("  Left Shoulder", m_outfit_def.decals[2]);
			set_decal_sprite_data("  Back", m_outfit_def.decals[3]);
			set_decal_sprite_data("  Hat Decal", m_outfit_def.decals[4]);
			if (m_outfit_color1.Count >= 1 && m_outfit_color1[0] != null && m_outfit_color2.Count >= 1 && m_outfit_color2[0] != null && m_outfit_color3.Count >= 1 && m_outfit_color3[0] != null && PaintKitCarTextureBuilder.Instance.ReadyToBuildOutfit())
			{
				m_outfit_def.pinstripe1_start = get_outfit_color_1_start();
				m_outfit_def.pinstripe2_start = get_outfit_color_2_start();
				m_outfit_def.pinstripe3_start = get_outfit_color_3_start();
				m_outfit_def.outfit_pinstripe_idx = get_outfit_idx();
				m_outfit_def.outfit_hat_idx = get_hat_idx();
				m_outfit_def.outfit_hat_pinstripe_idx = get_hat_pinstripe_idx();
				m_outfit_def.hat_pinstripe1_start = get_hat_color_1_start();
				m_outfit_def.hat_pinstripe2_start = get_hat_color_2_start();
				m_outfit_def.hat_pinstripe3_start = get_hat_color_3_start();
				m_outfit_def.outfit_glasses_idx = get_glasses_idx();
				m_outfit_def.outfit_lenses_idx = get_lenses_idx();
				PaintKitCarTextureBuilder.Instance.BuildOutfitTexture(m_outfit_def);
				PaintKitCarTextureBuilder.Instance.CopyRenderTextureToLiveTexture();
			}
		}

		private void set_selected_menu_option(string selected_item)
		{
			m_menu_controller.SetSelectedById(selected_item);
		}

		/// <summary>
		/// Toggles the back prompt object; its text is changed separately through
		/// m_b_mui_button_prompt.
		/// </summary>
		private void show_cancel_button(bool show)
		{
			m_b_button_prompt.SetActive(show);
		}

		private void show_alt1_button(bool show)
		{
			m_alt1_button_prompt.SetActive(show);
		}

		/// <summary>
		/// Caches the back prompt component, builds the list, then registers every message the
		/// screen answers. Coroutine methods are registered as actions, void ones as immediate
		/// actions and value-returning ones as requests. Title-bar, colour-picker and decal-picker
		/// handlers are bound directly to those serialized components. The transition animators and
		/// both pickers are set up last.
		/// </summary>
		protected override void mach_init()
		{
			m_b_mui_button_prompt = m_b_button_prompt.GetComponent<MUI_ButtonPrompt>();
			init_settings_controller();
			m_msg_handler_registry.RegisterAction("SaveOutfitTextures", save_outfit_textures);
			m_msg_handler_registry.RegisterImmediateAction("ShowCancelButton", delegate(bool s)
			{
				show_cancel_button(s);
			});
			m_msg_handler_registry.RegisterImmediateAction("ShowAlt1Button", delegate(bool s)
			{
				show_alt1_button(s);
			});
			m_msg_handler_registry.RegisterImmediateAction("SelectUp", delegate
			{
				select_up();
			});
			m_msg_handler_registry.RegisterImmediateAction("SelectDown", delegate
			{
				select_down();
			});
			m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterAction("SelectRight", select_right);
			// Requests are cast to explicit Func types so each registers with the right return
			// type.
			m_msg_handler_registry.RegisterRequest("GetPayloadById", (Func<string, int>)get_payload_by_id);
			m_msg_handler_registry.RegisterRequest("GetColorById", (Func<string, DORNEMEXColorPickerColor>)get_color_by_id);
			m_msg_handler_registry.RegisterRequest("GetSFDById", (Func<string, PaintKitCarTextureBuilder.SpriteFinderData>)get_sfd_by_id);
			m_msg_handler_registry.RegisterImmediateAction("SetSFDById", delegate(SFDValueSetter setter)
			{
				set_decal_sprite_data(setter);
			});
			m_msg_handler_registry.RegisterRequest("GetNameById", (Func<string, string>)get_string_by_id);
			m_msg_handler_registry.RegisterImmediateAction("MarkListSavepoint", delegate
			{
				mark_list_savepoint();
			});
			m_msg_handler_registry.RegisterRequest("HaveMadeChanges", (Func<bool>)have_made_changes);
			m_msg_handler_registry.RegisterRequest("CurrentSelection", (Func<string>)get_current_menu_selection);
			m_msg_handler_registry.RegisterImmediateAction("HideFacialHair", delegate
			{
				hide_facial_hair();
			});
			m_msg_handler_registry.RegisterImmediateAction("ShowFacialHair", delegate
			{
				show_facial_hair();
			});
			m_msg_handler_registry.RegisterImmediateAction("HideFacialHairColor", delegate
			{
				hide_facial_hair_color();
			});
			m_msg_handler_registry.RegisterImmediateAction("ShowFacialHairColor", delegate
			{
				show_facial_hair_color();
			});
			m_msg_handler_registry.RegisterImmediateAction("HideGlassesLenses", delegate
			{
				hide_glasses_lenses();
			});
			m_msg_handler_registry.RegisterImmediateAction("ShowGlassesLenses", delegate
			{
				show_glasses_lenses();
			});
			m_msg_handler_registry.RegisterImmediateAction("HidePresets", delegate
			{
				hide_preset_options();
			});
			m_msg_handler_registry.RegisterImmediateAction("ShowPresets", delegate
			{
				show_preset_options();
			});
			m_msg_handler_registry.RegisterAction("GetScreenReady", get_screen_ready);
			m_msg_handler_registry.RegisterImmediateAction("SetCareerMode", delegate(bool s)
			{
				set_career_mode(s);
			});
			m_msg_handler_registry.RegisterImmediateAction("UpdateSwitchOptions", delegate(SwitchOptionsSetter s)
			{
				update_switch_options(s);
			});
			m_msg_handler_registry.RegisterAction("CleanupScreen", cleanup_screen);
			// The bumper messages page through the title bar set up in get_screen_ready.
			m_msg_handler_registry.RegisterImmediateAction<Action>("RightBumper", m_title_bar.NextPage);
			m_msg_handler_registry.RegisterImmediateAction<Action>("LeftBumper", m_title_bar.PrevPage);
			m_msg_handler_registry.RegisterRequest("GetPage", m_title_bar.GetPage);
			m_msg_handler_registry.RegisterAction("ModifyDecal", modify_decal);
			m_msg_handler_registry.RegisterImmediateAction("PickDecalUp", m_decal_picker.SelectUp);
			m_msg_handler_registry.RegisterImmediateAction("PickDecalDown", m_decal_picker.SelectDown);
			m_msg_handler_registry.RegisterImmediateAction("NextDecalSet", next_decal_set);
			m_msg_handler_registry.RegisterImmediateAction("PrevDecalSet", prev_decal_set);
			m_msg_handler_registry.RegisterAction("CancelDecalSelect", cancel_decal_select);
			m_msg_handler_registry.RegisterAction("AcceptDecalSelect", accept_decal_select);
			m_msg_handler_registry.RegisterImmediateAction("SaveDecalSlot", save_decal_slot);
			m_msg_handler_registry.RegisterAction("ModifyPaintColor", modify_paint_color);
			m_msg_handler_registry.RegisterAction("PickColorAcceptButton", m_color_picker.AcceptButtonPressed);
			m_msg_handler_registry.RegisterAction("PickColorBackButton", m_color_picker.BackButtonPressed);
			m_msg_handler_registry.RegisterImmediateAction("PickColorUp", m_color_picker.UpPressed);
			m_msg_handler_registry.RegisterImmediateAction("PickColorDown", m_color_picker.DownPressed);
			// Lets the caller poll the colour picker to see when picking has finished.
			m_msg_handler_registry.RegisterRequest("PickColorDone", m_color_picker.DonePicking);
			// Fires while picking, so the chosen colour object tracks the picker live.
			m_msg_handler_registry.RegisterImmediateAction("PickColorUpdateColor", update_color);
			m_msg_handler_registry.RegisterImmediateAction("ShowNameEntry", delegate(bool s)
			{
				show_name_entry(s);
			});
			m_msg_handler_registry.RegisterImmediateAction("SetName", delegate(NamePacket n)
			{
				set_name(n);
			});
			m_msg_handler_registry.RegisterImmediateAction("SetSliderMaxAndValue", delegate(SliderValueSetter s)
			{
				set_slider_value(s);
			});
			m_msg_handler_registry.RegisterImmediateAction("SetValue", delegate(SwitchValueSetter s)
			{
				set_value(s);
			});
			m_msg_handler_registry.RegisterImmediateAction("SetColorValue", delegate(ColorValueSetter s)
			{
				set_color_value(s);
			});
			m_msg_handler_registry.RegisterImmediateAction("SetCharacterState", delegate(CharacterState cs)
			{
				set_character_state(cs);
			});
			m_msg_handler_registry.RegisterImmediateAction("SetOutfitOverride", delegate
			{
				set_outfit_override();
			});
			m_msg_handler_registry.RegisterImmediateAction("SetSelectedMenuOption", delegate(string s)
			{
				set_selected_menu_option(s);
			});
			// Names of the animator states that the transitions play.
			character_creator_transition_on = new DORNEMEXAnimator(m_screen_animator, "CharacterCreator_TransitionOn", false);
			character_creator_transition_off = new DORNEMEXAnimator(m_screen_animator, "CharacterCreator_TransitionOff", false);
			m_color_picker.Init(m_anim_system);
			m_decal_picker.Init(m_anim_system);
		}

		/// <summary>
		/// Coroutine for "ModifyPaintColor": moves the colour picker to the selected row's height
		/// while keeping its x and z. It then opens the picker on that row's colour object, which
		/// it edits in place. The selection must be a colour row, or the lookup throws.
		/// </summary>
		private IEnumerator modify_paint_color()
		{
			Vector3 color_picker_pos = m_color_picker.transform.position;
			color_picker_pos.y = m_menu_controller.GetSelectVisualPosition().y;
			m_color_picker.transform.position = color_picker_pos;
			yield return m_color_picker.ModifyPaintColor(m_color_picker_controls[m_menu_controller.GetCurrentSelectedID()]);
		}

		/// <summary>
		/// Copies the picker's current colour into the selected row's colour object, so the row and
		/// anything holding that object see the new value.
		/// </summary>
		private void update_color()
		{
			DORNEMEXColorPickerColor color = m_color_picker.GetColor();
			m_color_picker_controls[m_menu_controller.GetCurrentSelectedID()].CopyColor(color);
		}
	}
}
