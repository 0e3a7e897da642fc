/*
 * Runs a paint kit editor screen. A vertical menu of controls covers series and make, paint
 * scheme, base and stripe colors, decals, car number and rims, and each control holds a payload.
 * update_car reads those payloads into the shared m_our_paint_kit_def and has the
 * PaintKitCarTextureBuilder singleton render the result onto the UI car. mach_init builds the menu
 * and registers its handlers under message names, and the screen's behavior is reached through
 * those messages. LoadPaintKit copies a saved definition into the controls, the picker and
 * navigation handlers then edit controls or the definition and rebuild, and SavePaintKit writes a
 * copy back to player state and resets the menu snapshot used for change tracking.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;

using DORNEMEX.UI.Elements;
using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;

using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Types;
using DORNEMEX.CarManager;
using static DORNEMEX.CarManager.TireLoader;
using DORNEMEX.UI.PaintKitTextureBuilder;

using DORNEMEX.GameState;


namespace DORNEMEX.UI.Screens.Common_PaintKit
{
	/// <summary>
	/// Paint kit screen built on AMachScreen. Its editing state lives in three places: the menu
	/// controller's payloads, the color and decal lookup dictionaries keyed by control ID, and
	/// m_our_paint_kit_def, which update_car refills from the payloads before each rebuild.
	/// </summary>
	public class Common_PaintKit : AMachScreen {
	[SerializeField]
	private MachBasicVerticalListController m_menu_controller;

	[SerializeField]
	private Animator m_screen_animator;
	
	[SerializeField]
	private GameObject m_alt_1_button_prompt;	

    [SerializeField]
	private GameObject m_b_button_prompt;
	/// <summary>
	/// Component taken from m_b_button_prompt in mach_init, before any handler can use it; the
	/// decal and series pickers set its text back to "Exit" when they close.
	/// </summary>
	private MUI_ButtonPrompt m_b_mui_button_prompt;

	[SerializeField]
	private VL_TitleBarPages m_title_bar;

	[SerializeField]
	private ColorPicker m_color_picker;

	[SerializeField]
	private DecalPicker m_decal_picker;

	[SerializeField]
	private SeriesMakePicker m_series_make_picker;

	/// <summary>
	/// Indexed by the car model value in set_make_and_series; a model index outside the array
	/// leaves the make sprite unchanged.
	/// </summary>
	[SerializeField]
	private Sprite [] make_logos;

    [SerializeField]
    private GameObject m_change_series_selected_text;

	/// <summary>
	/// Holds a single element, which is the only payload of the "Series / Manufacturer" control and
	/// whose sprites set_make_and_series fills in.
	/// </summary>
	private List<SeriesMakeChooserData> m_series_make = new List<SeriesMakeChooserData>();
	/// <summary>
	/// Each color list is cleared and given one element in init_settings_controller. That element
	/// is handed to the menu through CreateControlNodes and is also stored in
	/// m_color_picker_controls, where the color handlers edit it.
	/// </summary>
	private List<DORNEMEXColorPickerColor> m_car_number_color = new List<DORNEMEXColorPickerColor>();
	private List<DORNEMEXColorPickerColor> m_pinstripe_1_start = new List<DORNEMEXColorPickerColor>();
	private List<DORNEMEXColorPickerColor> m_pinstripe_1_end = new List<DORNEMEXColorPickerColor>();
	private List<DORNEMEXColorPickerColor> m_pinstripe_2_start = new List<DORNEMEXColorPickerColor>();
	private List<DORNEMEXColorPickerColor> m_pinstripe_2_end = new List<DORNEMEXColorPickerColor>();
	private List<DORNEMEXColorPickerColor> m_pinstripe_3_start = new List<DORNEMEXColorPickerColor>();
	private List<DORNEMEXColorPickerColor> m_pinstripe_3_end = new List<DORNEMEXColorPickerColor>();
	private List<DORNEMEXColorPickerColor> m_base_color = new List<DORNEMEXColorPickerColor>();

	/// <summary>
	/// The numbered decal lists belong to controls as registered in m_sprite_picker_controls: 1
	/// Hood, 2 Decklid, 3 Rear TV, 4 Side, 5 Rear Quarter. The menu lists these controls in a
	/// different order.
	/// </summary>
	private List<PaintKitSpriteChooserData> m_decal_icon_1 = new List<PaintKitSpriteChooserData>();
	private List<PaintKitSpriteChooserData> m_decal_icon_2 = new List<PaintKitSpriteChooserData>();
	private List<PaintKitSpriteChooserData> m_decal_icon_3 = new List<PaintKitSpriteChooserData>();
	private List<PaintKitSpriteChooserData> m_decal_icon_4 = new List<PaintKitSpriteChooserData>();
	private List<PaintKitSpriteChooserData> m_decal_icon_5 = new List<PaintKitSpriteChooserData>();

	/// <summary>
	/// Both dictionaries are keyed by menu control ID. Membership answers the
	/// DoesCurrentSelectionHave... requests, and indexing with an ID that is not a key throws
	/// KeyNotFoundException, so the picker handlers expect the current selection to be one of their
	/// controls.
	/// </summary>
	private Dictionary<string, DORNEMEXColorPickerColor> m_color_picker_controls = new Dictionary<string, DORNEMEXColorPickerColor>();
	private Dictionary<string, PaintKitSpriteChooserData> m_sprite_picker_controls = new Dictionary<string, PaintKitSpriteChooserData>();

	/// <summary>
	/// Holds the decal choice from before modify_decal opened the picker, so cancel_decal_select
	/// can restore it; it is created in init_settings_controller, which must run first.
	/// </summary>
	private PaintKitSpriteChooserData m_original_decal_selected;
	private int m_original_color_modified_idx;
	private int m_original_shade_modified_idx;
	private int m_last_color_modified_idx;
	private int m_last_shade_modified_idx;

    /// <summary>
    /// Upper end of the int range given to the "Paint Scheme" control; build_car_tables later sets
    /// the control's choice count from the builder.
    /// </summary>
    const int MAX_PINSTRIPES = 50;

	// Animators

    DORNEMEXAnimator m_paint_kit_start_offscreen;
	/// <summary>
	/// Created in mach_init from states of m_screen_animator and played through m_anim_system by
	/// the load and transition coroutines.
	/// </summary>
	DORNEMEXAnimator m_paint_kit_transition_on;
	DORNEMEXAnimator m_paint_kit_transition_off;

	/// <summary>
	/// Set in load_car_paint_kit when the sponsor index is 0 or more; in that mode show_decal_mode
	/// hides the decal controls and the paint scheme.
	/// </summary>
	bool m_career_mode;
	/// <summary>
	/// Gate for update_car: cleared by the DontCopyCarTextureAnymore message and set back to true
	/// only in mach_init.
	/// </summary>
	bool m_update_car_with_camera = true;
	/// <summary>
	/// Working definition that update_car fills and renders. mach_init creates it with FORD and
	/// CUP, and load_car_paint_kit overwrites league and model.
	/// </summary>
	private PaintKitCarTextureBuilder.PaintKitDefinition m_our_paint_kit_def;
    
    //====
	// Handlers
	//====

	Common_PaintKitHandler.CameraViews get_special_car_cam_wanted()
	{
		// get_decal_group returns a decal group only for the five decal IDs and MAX for every
		// other ID.
		PaintKitCarTextureBuilder.DecalCarGraphicGroups decal_group = get_decal_group(m_menu_controller.GetCurrentSelectedID());
        Common_PaintKitHandler.CameraViews cam_view_wanted = Common_PaintKitHandler.CameraViews.NONE;          //default view for other car car materials

        // The cast keeps the numeric value, so a group below 5 becomes the camera view with the
        // same number; any other value leaves NONE.
        if((int)decal_group < 5)
        {
            cam_view_wanted = (Common_PaintKitHandler.CameraViews)decal_group;
        }

        string id = m_menu_controller.GetCurrentSelectedID();
        // Explicit ID checks run after the cast and take precedence. For example "Side" maps to
        // FRONT_WHEEL either way, while "Number Fill" and "Number" both move to NUMBER and "Base
        // Paint" keeps whatever the cast step chose.
        if (id == "Hood")
            cam_view_wanted = Common_PaintKitHandler.CameraViews.HOOD;
        else if (id == "Decklid")
             cam_view_wanted = Common_PaintKitHandler.CameraViews.DECKLID;
        else if (id == "Rear TV")
            cam_view_wanted = Common_PaintKitHandler.CameraViews.REAR_TV;
        else if (id == "Side")
            cam_view_wanted = Common_PaintKitHandler.CameraViews.FRONT_WHEEL;
        else if (id == "Rear Quarter")
            cam_view_wanted = Common_PaintKitHandler.CameraViews.REAR_WHEEL;
        else if (id == "Rim Style")
            cam_view_wanted = Common_PaintKitHandler.CameraViews.RIM;
        else if (id == "Number Fill" || id == "Number")
            cam_view_wanted = Common_PaintKitHandler.CameraViews.NUMBER;

        return cam_view_wanted;
	}

	// Pallette Navigation

	void select_up()
	{
		m_menu_controller.SelectUp();
	}

	void select_down()
	{
		m_menu_controller.SelectDown();
	}

	/// <summary>
	/// Waits for the menu's own left move to finish before update_car, so the rebuild reads the
	/// newly chosen payload instead of the old one.
	/// </summary>
	IEnumerator select_left()
	{
		yield return m_menu_controller.SelectLeft();
		
		update_car();
	}

	IEnumerator select_right()
	{
		yield return m_menu_controller.SelectRight();
		
		update_car();
	}

	// Getters for current menu option selected
	CareerCarNumberId get_car_number()
	{
        // Each getter reads a payload by control ID string, and the type argument must match the
        // payload type set up in init_settings_controller; the IDs must be spelled exactly as they
        // are registered there.
        return m_menu_controller.GetPayloadById<CareerCarNumberId>("Number");
	}

	DORNEMEXColorPickerColor get_car_number_color()
	{
		return m_menu_controller.GetPayloadById<DORNEMEXColorPickerColor>("Number Fill");
	}

	int get_pinstripe()
	{
		// The Paint Scheme range starts at -1; update_car skips the sprite lookup for negative
		// values, and show_decal_mode hides all stripe color controls when the value is -1.
		return m_menu_controller.GetPayloadById<int>("Paint Scheme");
	}

	DORNEMEXColorPickerColor get_pinstripe_1_start()
	{
        return m_menu_controller.GetPayloadById<DORNEMEXColorPickerColor>("Stripe 1 Start");
	}

	DORNEMEXColorPickerColor get_pinstripe_1_end()
	{
		return m_menu_controller.GetPayloadById<DORNEMEXColorPickerColor>("Stripe 1 End");
	}
	DORNEMEXColorPickerColor get_pinstripe_2_start()
	{
		return m_menu_controller.GetPayloadById<DORNEMEXColorPickerColor>("Stripe 2 Start");
	}
	DORNEMEXColorPickerColor get_pinstripe_2_end()
	{
		return m_menu_controller.GetPayloadById<DORNEMEXColorPickerColor>("Stripe 2 End");
	}
	DORNEMEXColorPickerColor get_pinstripe_3_start()
	{
		return m_menu_controller.GetPayloadById<DORNEMEXColorPickerColor>("Stripe 3 Start");
	}
	DORNEMEXColorPickerColor get_pinstripe_3_end()
	{
		return m_menu_controller.GetPayloadById<DORNEMEXColorPickerColor>("Stripe 3 End");
	}

	RIM_MAT_NAMES get_car_rim_material()
	{
		return m_menu_controller.GetPayloadById<RIM_MAT_NAMES>("Rim Style");
	}

	DORNEMEXColorPickerColor get_base_color()
	{
		return m_menu_controller.GetPayloadById<DORNEMEXColorPickerColor>("Base Paint");
	}

	/// <summary>
	/// Rebuilds the car from the current menu payloads. It refills m_our_paint_kit_def, has the
	/// builder render it, copies the render texture into the live texture and hands that texture to
	/// UICar. It does nothing after dont_copy_car_texture_anymore has run.
	/// </summary>
	void update_car()
	{
		if(!m_update_car_with_camera)
		{
			return;
		}

		// The pinstripe is cleared before the optional lookup, so a negative Paint Scheme value
		// renders with no pinstripe instead of the previous one.
		m_our_paint_kit_def.pinstripe.ClearData();

		int sprite_idx = get_pinstripe();
		if(sprite_idx >= 0)
		{
			m_our_paint_kit_def.pinstripe = BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.GetPinstripeSpriteFinder(sprite_idx);
		}
		
		// 1. Get base color
		m_our_paint_kit_def.base_color = get_base_color();

		// 2. Update pinstripe colors
		m_our_paint_kit_def.pinstripe1_start = get_pinstripe_1_start();
		m_our_paint_kit_def.pinstripe1_end = get_pinstripe_1_end();
		m_our_paint_kit_def.pinstripe2_start = get_pinstripe_2_start();
		m_our_paint_kit_def.pinstripe2_end = get_pinstripe_2_end();
		m_our_paint_kit_def.pinstripe3_start = get_pinstripe_3_start();
        m_our_paint_kit_def.pinstripe3_end = get_pinstripe_3_end();

        // Set to 1 on every rebuild, whatever the menu holds.
        m_our_paint_kit_def.wrap_or_decal = 1;

		// 3. Update Rims
		m_our_paint_kit_def.rim_style = (int)get_car_rim_material();

		// 4. Update Numbers
		m_our_paint_kit_def.car_number = get_car_number();
		m_our_paint_kit_def.car_number_color = get_car_number_color();
        
        // 5. Update live texture
        BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.BuildCarTexture(m_our_paint_kit_def);

        // 6. Copy to live car texture
        BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.CopyRenderTextureToLiveTexture();
		
		// 7. Show on camera
		var texture_to_show = BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.GetLiveCarTexture();
        
        // The rim paintjob is looked up again from the Rim Style control rather than from the int
        // just stored in the definition.
        UICar.SetPaintKitCarUp(m_our_paint_kit_def.league, (int)m_our_paint_kit_def.model, texture_to_show, CarManager.CarManager.GetRimPaintjob(get_car_rim_material()));
	}

	//====
	// Color and pinstripe interface
	//====

	void update_gradient_options()
	{
		// Only when a pinstripe is selected does it ask the builder how many color layers each of
		// the three stripe groups has and reshape that group's controls. With -1 nothing changes
		// here; hide_pinstripe_colors_mode handles that case.
		int current_pin_style = get_pinstripe();

		if(current_pin_style >= 0)
		{
			for (int stripe = 0; stripe < 3; stripe++)
            {
				int num_stripe_colors = BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.GetColorLayersOfPinstripe(get_pinstripe(),stripe);
				setup_pinstripe_options(stripe,num_stripe_colors);
			}
		}

    }

    /// <summary>
    /// Maps stripe group 0, 1 or 2 to its Start and End control IDs; any other value falls back to
    /// group 0's names. A layer count of 0 hides both controls. A count of 1 shows only Start,
    /// titled without "Start", hides End and resets End's color indices. A count of 2 shows both
    /// and titles Start with "Start". Any other count changes nothing. Example: group 1 with one
    /// layer shows "Stripe 2 Start" titled "Stripe 2".
    /// </summary>
    void setup_pinstripe_options(int pinstripe, int total_layers)
    {
		string start_name = "Stripe 1 Start";
		string end_name = "Stripe 1 End";
		DORNEMEXColorPickerColor end_color = m_pinstripe_1_end[0];

		if (pinstripe == 1)
		{
			start_name = "Stripe 2 Start";
			end_name = "Stripe 2 End";
			end_color = m_pinstripe_2_end[0];
		}
		else if (pinstripe == 2)
		{
			start_name = "Stripe 3 Start";
			end_name = "Stripe 3 End";
			end_color = m_pinstripe_3_end[0];
		}

		if (total_layers == 0)
		{
			set_as_hidden(start_name);
			set_as_hidden(end_name);
        }
		else if (total_layers == 1)
		{
            m_menu_controller.SetTitle(start_name, "Stripe " + (pinstripe + 1).ToString());
            set_as_visible(start_name);
            set_as_hidden(end_name);

			// end_color is element 0 of the group's End list, the same element stored in
			// m_color_picker_controls under the End ID, so this reset is what the dictionary holds
			// for that control.
			end_color.color_idx = 14;
			end_color.shading_idx = 0;
        }
		else if (total_layers == 2)
		{
            m_menu_controller.SetTitle(start_name, "Stripe " + (pinstripe + 1).ToString() + " Start");
            set_as_visible(start_name);
            set_as_visible(end_name);
            
		}
	}

	/// <summary>
	/// Serves the GetPayloadById request and show_decal_mode; it only suits controls whose payload
	/// is an int, such as Paint Scheme.
	/// </summary>
	int get_payload_by_id(string id)
	{
        return m_menu_controller.GetPayloadById<int>(id);
	}

	//====
	// Sprite picker interface
    //====
	
	IEnumerator popup_decal_picker()
	{
		// Throws if the current selection is not one of the five decal controls. The picker is
		// placed at the selection's vertical position.
		PaintKitSpriteChooserData our_sprite_picker = m_sprite_picker_controls[m_menu_controller.GetCurrentSelectedID()];
		yield return m_decal_picker.Show(our_sprite_picker,m_menu_controller.GetSelectVisualPosition().y);
	}

	void switch_decal_sets()
	{
		PaintKitSpriteChooserData our_sprite_picker = m_sprite_picker_controls[m_menu_controller.GetCurrentSelectedID()];
		// Redraws the open picker with the builder's current decal set, at the selection's
		// vertical position.
		m_decal_picker.ChangeDecalSets(our_sprite_picker,m_menu_controller.GetSelectVisualPosition().y, m_anim_system);
	}

	/// <summary>
	/// Saves the slot's current decal before the picker opens, then points the builder at a
	/// starting decal set and shows the picker.
	/// </summary>
	IEnumerator modify_decal()
	{
		PaintKitSpriteChooserData our_sprite_picker = m_sprite_picker_controls[m_menu_controller.GetCurrentSelectedID()];
		// save original
		m_original_decal_selected.sfd = our_sprite_picker.sfd;
        m_original_decal_selected.sprite = our_sprite_picker.sprite;

		// set decal picker to current setting we are modifying
		int starting_set = our_sprite_picker.sfd != null && our_sprite_picker.sfd.set >= 0 ? our_sprite_picker.sfd.set : BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.GetCurrentDecalSet();

		BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.SetCurrentDecalSet(starting_set);
		yield return popup_decal_picker();
    }

    /// <summary>
    /// Undoes picker changes. It restores the saved decal in the chooser data, the definition slot,
    /// the builder and the displayed name, then hides the picker with false and resets the B
    /// prompt.
    /// </summary>
    IEnumerator cancel_decal_select()
    {
		// set back to original decal
		PaintKitSpriteChooserData our_sprite_picker = m_sprite_picker_controls[m_menu_controller.GetCurrentSelectedID()];
		if (our_sprite_picker != null)
		{
			our_sprite_picker.sfd = m_original_decal_selected.sfd;
			
			// The dictionary lookup above already limits the ID to the five decal controls, so
			// this index is 0 to 4.
			int decal_slot_idx = get_decal_idx(m_menu_controller.GetCurrentSelectedID());

			m_our_paint_kit_def.decals[decal_slot_idx] = m_original_decal_selected.sfd;
			BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.SetOneCarDecal(get_decal_group(m_menu_controller.GetCurrentSelectedID()), m_original_decal_selected.sfd);
			set_decal_sprite_data (m_menu_controller.GetCurrentSelectedID(), m_original_decal_selected.sfd);
		}

		yield return m_decal_picker.HideDecals(false);

        m_b_mui_button_prompt.SetButtonPromptText("Exit");
	}

	/// <summary>
	/// The definition slot was already written by save_decal_slot while browsing, so after hiding
	/// the picker this only syncs the chooser name and the builder with that slot.
	/// </summary>
	IEnumerator accept_decal_select()
	{
		int decal_slot_idx = get_decal_idx(m_menu_controller.GetCurrentSelectedID());

		yield return m_decal_picker.HideDecals(true);

        m_b_mui_button_prompt.SetButtonPromptText("Exit");

        set_decal_sprite_data (m_menu_controller.GetCurrentSelectedID(), m_our_paint_kit_def.decals[decal_slot_idx]);
		BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.SetOneCarDecal(get_decal_group(m_menu_controller.GetCurrentSelectedID()), m_our_paint_kit_def.decals[decal_slot_idx]);
    }


	/// <summary>
	/// Applies the picker's highlighted decal to the current decal control. The chooser data, the
	/// definition slot and the builder's decal are all updated, and then the car is rebuilt.
	/// update_car runs even when the chooser entry is null.
	/// </summary>
	void save_decal_slot()
	{
		string control_id = m_menu_controller.GetCurrentSelectedID();
		PaintKitSpriteChooserData our_sprite_picker = m_sprite_picker_controls[m_menu_controller.GetCurrentSelectedID()];
		if (our_sprite_picker != null)
		{
			MachDecalListDataElement sprite_data = m_decal_picker.GetSelectedPayload();
			our_sprite_picker.name = sprite_data.GetLabel();

			int decal_slot_idx = get_decal_idx(control_id);
			m_our_paint_kit_def.decals[decal_slot_idx] = sprite_data.decal.sfd;
			
            // set_decal_sprite_data replaces the name just set from the label with the picker's
            // decal name, or null when the decal has no asset bundle index.
            set_decal_sprite_data(m_menu_controller.GetCurrentSelectedID(), sprite_data.decal.sfd);

            // Set it and freeze car building system

            BaseMonoSingleton <PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.SetOneCarDecal (get_decal_group(m_menu_controller.GetCurrentSelectedID()), sprite_data.decal.sfd);

            // Call this for multiple decal select
            BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.SetOneCarDecal(get_decal_group(m_menu_controller.GetCurrentSelectedID()), sprite_data.decal.sfd);
		}

		// Allow it to continue
		update_car();
	}

	/// <summary>
	/// Changes the builder's decal set, redraws the picker for it and saves the highlighted decal,
	/// so the car previews the new set at once. prev_decal_set does the same in the other
	/// direction.
	/// </summary>
	void next_decal_set()
	{
		BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.NextDecalSet();
		switch_decal_sets();
		save_decal_slot();
	}

	void prev_decal_set()
	{
		BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.PrevDecalSet();
		switch_decal_sets();
		save_decal_slot();
	}

	/// <summary>
	/// Opens the series and make picker at the selection's height, starting from the current model
	/// value.
	/// </summary>
	IEnumerator popup_make_series_picker()
	{
		yield return m_series_make_picker.Show(m_menu_controller.GetSelectVisualPosition().y, (int)m_our_paint_kit_def.model);
    }

    /// <summary>
    /// A back press may only step back inside the picker; the picker is hidden and the prompt reset
    /// only once DonePicking reports that it has finished.
    /// </summary>
    IEnumerator cancel_series_select()
    {
		yield return m_series_make_picker.BackButtonPressed();

		if(m_series_make_picker.DonePicking())
		{
			yield return m_series_make_picker.HideSeries();

            m_b_mui_button_prompt.SetButtonPromptText("Exit");
		}
    }

    /// <summary>
    /// Unlike cancel, this does not hide the picker, and it resets the prompt only when picking has
    /// finished.
    /// </summary>
    IEnumerator accept_series_select()
    {
		yield return m_series_make_picker.AcceptButtonPressed();

		if(m_series_make_picker.DonePicking())
		{
            m_b_mui_button_prompt.SetButtonPromptText("Exit");
		}
    }

	//====
    // Paint color interface
    //====

    private IEnumerator modify_paint_color()
    {
       // Vector3 is a struct, so the position is copied, its y changed to the selection's height,
       // and the copy assigned back; x and z stay as they were.
       Vector3 color_picker_pos = m_color_picker.transform.position;
       color_picker_pos.y = m_menu_controller.GetSelectVisualPosition().y;

       m_color_picker.transform.position = color_picker_pos;
       // The picker edits the color object stored for the selected control; update_color later
       // copies the result into that same object.
       yield return m_color_picker.ModifyPaintColor(m_color_picker_controls[m_menu_controller.GetCurrentSelectedID()]);
    }

    /// <summary>
    /// Copies the picker's color into the selected control's stored color and rebuilds the car; it
    /// throws if the selection has no color swatch.
    /// </summary>
    private void update_color()
    {
	    DORNEMEXColorPickerColor our_last_color = m_color_picker.GetColor();
        m_color_picker_controls[m_menu_controller.GetCurrentSelectedID()].CopyColor(our_last_color);

	    update_car();
    }

	bool get_payload_has_sprite_picker()
	{
		return m_sprite_picker_controls.ContainsKey(m_menu_controller.GetCurrentSelectedID());
	}

	bool get_payload_has_color_swatch()
	{
		return m_color_picker_controls.ContainsKey(m_menu_controller.GetCurrentSelectedID());
	}

	bool get_payload_is_series_make_select()
	{
		return m_menu_controller.GetCurrentSelectedID() == "Series / Manufacturer";
    }

	/// <summary>
	/// Comparison for List.Sort that orders by carNumber ascending and then by menuNumberString.
	/// Example: numbers 12 and 3 give 9, so 3 sorts first; two entries with the same number are
	/// ordered by their menu strings. A null on either side compares as equal.
	/// </summary>
	int sort_by_car_number_then_menu_name(ICareerCarNumberInfo a, ICareerCarNumberInfo b)
	{
		if ( a == null || b == null ) return 0;
		
		if ( a.carNumber == b.carNumber )
		{
			return a.menuNumberString.CompareTo(b.menuNumberString);
		}
		else
		{
			return a.carNumber - b.carNumber;
		}
	}

	/// <summary>
	/// Builds the menu. The order of sub_data_elements is the on-screen order, and its first
	/// element is where the selection starts. It also registers the color and decal objects in the
	/// lookup dictionaries. The Number default reads car_number_list[0], so the career car number
	/// list must not be empty.
	/// </summary>
	void init_settings_controller()
	{
     	// Get car numbers
		var career_car_numbers = new List<ICareerCarNumberInfo>();

        List<MachVListBasicControlNode> car_number_list = new List<MachVListBasicControlNode> (){};

        m_original_decal_selected = new PaintKitSpriteChooserData();

        // Copies the game data list into a local list so sorting does not reorder the shared data.
        for(int car_number_idx = 0; car_number_idx < GSProxy.gameState.GetGameDataProvider().careerCarNumberList.Count; car_number_idx++)
		{
			career_car_numbers.Add(GSProxy.gameState.GetGameDataProvider().careerCarNumberList[car_number_idx]);
		}

		career_car_numbers.Sort (sort_by_car_number_then_menu_name);

		for(int car_number_idx = 0; car_number_idx < career_car_numbers.Count; car_number_idx++)
		{
			car_number_list.Add(MachDataElementUtil.CreateControlNode<CareerCarNumberId>(
                career_car_numbers[car_number_idx].id, career_car_numbers[car_number_idx].menuNumberString));
		}
		
        var paletteType = PaletteType.Car;
        m_series_make.Clear();
		m_series_make.Add(new SeriesMakeChooserData());
        m_car_number_color.Clear();
        // Every color control starts from the same constructor values; load_car_paint_kit then
        // overwrites them with modify_paint_shade.
        m_car_number_color.Add(new DORNEMEXColorPickerColor(7, 7, paletteType, false));
        m_pinstripe_1_start.Clear();
        m_pinstripe_1_start.Add(new DORNEMEXColorPickerColor(7, 7, paletteType, false));
        m_pinstripe_1_end.Clear();
        m_pinstripe_1_end.Add(new DORNEMEXColorPickerColor(7, 7, paletteType, false));
        m_pinstripe_2_start.Clear();
        m_pinstripe_2_start.Add(new DORNEMEXColorPickerColor(7, 7, paletteType, false));
        m_pinstripe_2_end.Clear();
        m_pinstripe_2_end.Add(new DORNEMEXColorPickerColor(7, 7, paletteType, false));
        m_pinstripe_3_start.Clear();
        m_pinstripe_3_start.Add(new DORNEMEXColorPickerColor(7, 7, paletteType, false));
        m_pinstripe_3_end.Clear();
        m_pinstripe_3_end.Add(new DORNEMEXColorPickerColor(7, 7, paletteType, false));
        m_base_color.Clear();
        m_base_color.Add(new DORNEMEXColorPickerColor(7, 7, paletteType, false));

		m_decal_icon_1.Clear();
		m_decal_icon_1.Add(new PaintKitSpriteChooserData());
		m_decal_icon_2.Clear();	
		m_decal_icon_2.Add(new PaintKitSpriteChooserData());
		m_decal_icon_3.Clear();
		m_decal_icon_3.Add(new PaintKitSpriteChooserData());
		m_decal_icon_4.Clear();
		m_decal_icon_4.Add(new PaintKitSpriteChooserData());
		m_decal_icon_5.Clear();
		m_decal_icon_5.Add(new PaintKitSpriteChooserData());

		var sub_data_elements = new List<MachVListSubDataElement>();
        
        sub_data_elements.Add(MachDataElementUtil.MakeVListSubDataElement("Series / Manufacturer", MachDataElementUtil.CreateControlNodes<SeriesMakeChooserData>(m_series_make.ToArray()), m_series_make[0].ToString()));

        // Int choices for the pinstripe index starting at -1, with "0" as the default; the choice
        // count is set again in build_car_tables.
        sub_data_elements.Add(MachDataElementUtil.MakeVListSubDataElement("Paint Scheme", MachDataElementUtil.CreateControlNodes(-1, MAX_PINSTRIPES, 1), "0"));
        sub_data_elements.Add(MachDataElementUtil.MakeVListSubDataElement("Base Paint", MachDataElementUtil.CreateControlNodes<DORNEMEXColorPickerColor>(m_base_color.ToArray()), m_base_color[0].ToString()));
        
        sub_data_elements.Add(MachDataElementUtil.MakeVListSubDataElement("Stripe 1 Start", MachDataElementUtil.CreateControlNodes<DORNEMEXColorPickerColor>(m_pinstripe_1_start.ToArray()), m_pinstripe_1_start[0].ToString()));
        sub_data_elements.Add(MachDataElementUtil.MakeVListSubDataElement("Stripe 1 End", MachDataElementUtil.CreateControlNodes<DORNEMEXColorPickerColor>(m_pinstripe_1_end.ToArray()), m_pinstripe_1_end[0].ToString()));
        sub_data_elements.Add(MachDataElementUtil.MakeVListSubDataElement("Stripe 2 Start", MachDataElementUtil.CreateControlNodes<DORNEMEXColorPickerColor>(m_pinstripe_2_start.ToArray()), m_pinstripe_2_start[0].ToString()));
        sub_data_elements.Add(MachDataElementUtil.MakeVListSubDataElement("Stripe 2 End", MachDataElementUtil.CreateControlNodes<DORNEMEXColorPickerColor>(m_pinstripe_2_end.ToArray()), m_pinstripe_2_end[0].ToString()));
        sub_data_elements.Add(MachDataElementUtil.MakeVListSubDataElement("Stripe 3 Start", MachDataElementUtil.CreateControlNodes<DORNEMEXColorPickerColor>(m_pinstripe_3_start.ToArray()), m_pinstripe_3_start[0].ToString()));
        sub_data_elements.Add(MachDataElementUtil.MakeVListSubDataElement("Stripe 3 End", MachDataElementUtil.CreateControlNodes<DORNEMEXColorPickerColor>(m_pinstripe_3_end.ToArray()), m_pinstripe_3_end[0].ToString()));

        // Decal controls appear as Hood, Side, Rear Quarter, Decklid, Rear TV in the menu, while
        // their definition slots from get_decal_idx run Hood, Decklid, Rear TV, Side, Rear
        // Quarter.
        sub_data_elements.Add(MachDataElementUtil.MakeVListSubDataElement("Hood",MachDataElementUtil.CreateControlNodes<PaintKitSpriteChooserData>(m_decal_icon_1.ToArray()), m_decal_icon_1[0].ToString()));
        sub_data_elements.Add(MachDataElementUtil.MakeVListSubDataElement("Side", MachDataElementUtil.CreateControlNodes<PaintKitSpriteChooserData>(m_decal_icon_4.ToArray()), m_decal_icon_4[0].ToString()));
        sub_data_elements.Add(MachDataElementUtil.MakeVListSubDataElement("Rear Quarter", MachDataElementUtil.CreateControlNodes<PaintKitSpriteChooserData>(m_decal_icon_5.ToArray()), m_decal_icon_5[0].ToString()));
        sub_data_elements.Add(MachDataElementUtil.MakeVListSubDataElement("Decklid", MachDataElementUtil.CreateControlNodes<PaintKitSpriteChooserData>(m_decal_icon_2.ToArray()), m_decal_icon_2[0].ToString()));
        sub_data_elements.Add(MachDataElementUtil.MakeVListSubDataElement("Rear TV", MachDataElementUtil.CreateControlNodes<PaintKitSpriteChooserData>(m_decal_icon_3.ToArray()), m_decal_icon_3[0].ToString()));
       
		sub_data_elements.Add(MachDataElementUtil.MakeVListSubDataElement("Number", car_number_list, car_number_list[0].id));
        sub_data_elements.Add(MachDataElementUtil.MakeVListSubDataElement("Number Fill", MachDataElementUtil.CreateControlNodes<DORNEMEXColorPickerColor>(m_car_number_color.ToArray()), m_car_number_color[0].ToString()));
        
        // Choices come from the RIM_MAT_NAMES enum, and the default is set by enum name.
        sub_data_elements.Add(MachDataElementUtil.MakeVListSubDataElement("Rim Style", MachDataElementUtil.CreateControlNodes(typeof(RIM_MAT_NAMES)), RIM_MAT_NAMES.Rim_BlackYellow_Mat.ToString()));
        
        //needed to add a bunch of categories at the end to keep the menu no jumping thing from interfering with the car selection
        sub_data_elements.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Buffer Bar 1"));
		sub_data_elements.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Buffer Bar 2"));
		sub_data_elements.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Buffer Bar 3"));
		sub_data_elements.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Buffer Bar 4"));
		sub_data_elements.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Buffer Bar 5"));
		sub_data_elements.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Buffer Bar 6"));
		sub_data_elements.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Buffer Bar 7"));
		sub_data_elements.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Buffer Bar 8"));
		sub_data_elements.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Buffer Bar 9"));
		sub_data_elements.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("Buffer Bar 10"));

		// The first element is Series / Manufacturer. The "as" cast yields null, and GetId would
		// throw, if that element did not implement IMachMenuButtonDisplayable.
		IMachMenuButtonDisplayable startObj = sub_data_elements[0] as IMachMenuButtonDisplayable;
		string id_to_start = startObj.GetId();

		m_menu_controller.Initialize(sub_data_elements, id_to_start, m_anim_system);
        // Limits Rim Style to 15 choices; this has to follow Initialize, which creates the
        // control.
        m_menu_controller.SetSubControlNumberOfChoices("Rim Style", 15);

        // Dictionary.Add throws on a duplicate key, so clearing first lets this method run again
        // without failing.
        m_color_picker_controls.Clear();
        m_color_picker_controls.Add("Number Fill", m_car_number_color[0]);

        m_color_picker_controls.Add("Stripe 1 Start", m_pinstripe_1_start[0]);
        m_color_picker_controls.Add("Stripe 1 End", m_pinstripe_1_end[0]);
        m_color_picker_controls.Add("Stripe 2 Start", m_pinstripe_2_start[0]);
        m_color_picker_controls.Add("Stripe 2 End", m_pinstripe_2_end[0]);
        m_color_picker_controls.Add("Stripe 3 Start", m_pinstripe_3_start[0]);
        m_color_picker_controls.Add("Stripe 3 End", m_pinstripe_3_end[0]);
        m_color_picker_controls.Add("Base Paint", m_base_color[0]);

		m_sprite_picker_controls.Clear();
		m_sprite_picker_controls.Add("Hood",m_decal_icon_1[0]);
		m_sprite_picker_controls.Add("Decklid",m_decal_icon_2[0]);
		m_sprite_picker_controls.Add("Rear TV",m_decal_icon_3[0]);
		m_sprite_picker_controls.Add("Side",m_decal_icon_4[0]);
		m_sprite_picker_controls.Add("Rear Quarter",m_decal_icon_5[0]);

    }

	// For the specific screen to override, maintains the coroutine chain if overriding
	protected override IEnumerator mach_transition_on()
	{
		// Starts the UI car's rotation before the transition plays, so it is already turning as
		// the screen animates in.
		UICar.StartRotatingImmediateAnim();

		yield return m_anim_system.PlayTransition(m_paint_kit_transition_on);
	}
	
	// For the specific screen to override, maintains the coroutine chain if overriding
	protected override IEnumerator mach_transition_off()
	{
		// Put our car back to normal
		CarAppearanceId carId;
		{
			// Picks the appearance to restore: the career appearance when career progress exists,
			// otherwise the local custom appearance for the current league.
			var careerProgress = GSProxy.gameState.GetCareerProgress();
			if (careerProgress != null)
			{
				carId = CarAppearanceId.CAREER_ID;
			}
			else
			{
				var leagueType = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
				carId = CarAppearanceId.GetLocalCustomAppearanceId(leagueType);
			}
		}

		yield return UICar.SetCarAppearance(carId);

		// The appearance is applied and the transition finishes before the live texture is
		// released.
		yield return m_anim_system.PlayTransition(m_paint_kit_transition_off);

        //can only release it after it baked
        BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.CleanupLiveCarTexture();
    }

    //====
    // Helpers
    //====

    void set_as_visible(string id)
    {
		// Only acts when m_title_bar reports that it has this option, and then sets enabled,
		// selectable and visible together; set_as_hidden mirrors it.
		if (m_title_bar.PageHasThisOption(id))
		{
			m_menu_controller.SetIsEnabledById(id, true);
			m_menu_controller.SetIsSelectableById(id, true);
			m_menu_controller.SetIsVisibleById(id, true);
		}
    }

    void set_as_hidden(string id)
    {
		if (m_title_bar.PageHasThisOption(id))
		{
			m_menu_controller.SetIsEnabledById(id, false);
			m_menu_controller.SetIsSelectableById(id, false);
			m_menu_controller.SetIsVisibleById(id, false);
		}
    }

	void hide_decals()
	{
		set_as_hidden("Hood");
		set_as_hidden("Decklid");
		set_as_hidden("Rear TV");
		set_as_hidden("Side");
		set_as_hidden("Rear Quarter");
	}

	void show_decals()
	{
		set_as_visible("Hood");
		set_as_visible("Decklid");
		set_as_visible("Rear TV");
		set_as_visible("Side");
		set_as_visible("Rear Quarter");
	}

	/// <summary>
	/// In career mode the decal controls and Paint Scheme are hidden, otherwise they are shown.
	/// Stripe color controls are then hidden or reshaped depending on whether Paint Scheme is -1.
	/// </summary>
	void show_decal_mode()
	{
		if(m_career_mode)
		{
			hide_decals();
			set_as_hidden ("Paint Scheme");
		}
		else
		{
			show_decals();
			set_as_visible ("Paint Scheme");
		}

		if(get_payload_by_id("Paint Scheme") == -1)
		{
			hide_pinstripe_colors_mode();
		}
		else
		{
			show_pinstripe_colors_mode();
		}

		m_menu_controller.ResetScrollWindow();
	}
	
	void show_pinstripe_colors_mode()
	{
		update_gradient_options();
		m_menu_controller.ResetScrollWindow();
	}
	
	void hide_pinstripe_colors_mode()
	{
		set_as_hidden("Stripe 1 Start");
		set_as_hidden("Stripe 1 End");
		set_as_hidden("Stripe 2 Start");
		set_as_hidden("Stripe 2 End");
		set_as_hidden("Stripe 3 Start");
		set_as_hidden("Stripe 3 End");
		m_menu_controller.ResetScrollWindow();
	}
    
	void hide_rim_color_selector()
	{
		set_as_hidden("Rim Style");
		m_menu_controller.ResetScrollWindow();
	}

	/// <summary>
	/// Adds one to the builder's pinstripe count for the Paint Scheme choices, the extra entry
	/// matching the -1 value its range starts at. It also creates the live texture that
	/// mach_transition_off releases.
	/// </summary>
	void build_car_tables()
	{
		int num_pinstripe_options = BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.GetTotalPinstripes() + 1;
        m_menu_controller.SetSubControlNumberOfChoices("Paint Scheme", num_pinstripe_options);

		BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.CreateLiveCarTexture();
    }

    /// <summary>
    /// Saves a copy of the working definition rather than the working object, so later edits on
    /// this screen do not change the stored player state until the next save.
    /// </summary>
    IEnumerator save_car_paint_kit()
    {
        // Save def
        PaintKitCarTextureBuilder.PaintKitDefinition saving_paint_kit_def =
            new PaintKitCarTextureBuilder.PaintKitDefinition(m_our_paint_kit_def.model,m_our_paint_kit_def.league);

		saving_paint_kit_def.CopyPaintKitDefinition(m_our_paint_kit_def);
        GSProxy.playerState.SetPaintKitDefinition(saving_paint_kit_def);

		// No more changes, we have saved
		m_menu_controller.SaveSnapshot();
            
        //Start the car paint kit
        yield return BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.SaveCurrentCamTargetTexture(m_our_paint_kit_def);
	}

	// Interface to Register
	void modify_paint_shade(string control_id, DORNEMEXColorPickerColor color)
	{
		// Copies color index, shading index and the rainbow flag into the existing stored object
		// rather than replacing it, so every holder of that object sees the change. The indexer
		// throws for an unknown ID, and the null check only covers a stored null.
		DORNEMEXColorPickerColor our_color = m_color_picker_controls[control_id];

		if (our_color != null)
		{
			our_color.color_idx = color.color_idx;
			our_color.shading_idx = color.shading_idx;
            our_color.rainbow_color = color.rainbow_color;
        }
	}

	PaintKitSpriteChooserData get_decal_sprite_data(string control_id)
	{
		PaintKitSpriteChooserData our_sprite_picker = m_sprite_picker_controls[control_id];
		return our_sprite_picker;
    }
    
    /// <summary>
    /// Slot indices follow the decals array order used by load_car_paint_kit: Hood 0, Decklid 1,
    /// Rear TV 2, Side 3, Rear Quarter 4, and -1 for any other ID.
    /// </summary>
    int get_decal_idx(string control_name)
	{
		if (control_name == "Hood")
		{
			return 0;
		}
		else if (control_name == "Decklid")
		{			
			return 1;
		}
		else if (control_name == "Rear TV")
		{
			return 2;
		}
		else if (control_name == "Side")
		{
			return 3;
		}
		else if (control_name == "Rear Quarter")
		{
			return 4;
		}
		else
		{
			return -1;
		}
	}

    /// <summary>
    /// Side maps to the FRONT_WHEEL group and Rear Quarter to REAR_WHEEL; any non-decal ID gets
    /// MAX.
    /// </summary>
    PaintKitCarTextureBuilder.DecalCarGraphicGroups get_decal_group(string control_name)
    {
        if (control_name == "Hood")
        {
            return PaintKitCarTextureBuilder.DecalCarGraphicGroups.HOOD;
        }
        else if (control_name == "Decklid")
        {
            return PaintKitCarTextureBuilder.DecalCarGraphicGroups.DECKLID;
        }
        else if (control_name == "Rear TV")
        {
            return PaintKitCarTextureBuilder.DecalCarGraphicGroups.REAR_TV;
        }
        else if (control_name == "Side")
        {
            return PaintKitCarTextureBuilder.DecalCarGraphicGroups.FRONT_WHEEL;
        }
        else if (control_name == "Rear Quarter")
        {
            return PaintKitCarTextureBuilder.DecalCarGraphicGroups.REAR_WHEEL;
        }
        else
        {
            return PaintKitCarTextureBuilder.DecalCarGraphicGroups.MAX;
        }
    }
    

    /// <summary>
    /// Stores the sprite finder in the chooser and sets its display name from the decal picker. A
    /// null finder or a negative asset bundle index clears the name.
    /// </summary>
    void set_decal_sprite_data(string control_id, PaintKitCarTextureBuilder.SpriteFinderData sprite_finder)
	{
		PaintKitSpriteChooserData our_sprite_picker = m_sprite_picker_controls[control_id];
		if (our_sprite_picker != null)
		{
			our_sprite_picker.sfd = sprite_finder;
			if (sprite_finder != null && sprite_finder.asset_bundle_idx >= 0)
			{
				our_sprite_picker.name = m_decal_picker.GetDecalName(sprite_finder);
			}
			else
			{
				our_sprite_picker.name = null;
			}
		}
	}

	void find_pinstripe_selector(string control_id, PaintKitCarTextureBuilder.SpriteFinderData sprite_finder)
	{
		// Asks the builder which pinstripe index matches the sprite finder within the definition
		// and selects that choice by its string form.
		m_menu_controller.SetSubControlSelectedById(control_id, BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.FindPinstripeSpriteIdx(m_our_paint_kit_def,sprite_finder).ToString());
    }

    // Called by number when the screen is initialized first
	void set_make_and_series(int model_idx, int series_idx)
	{
		// Series values 0 to 3 get their league logo. Series 3 clears the make sprite; for other
		// series a model index inside make_logos sets it. Example: series 3 with model 0 shows the
		// league logo and no make logo.
		if (series_idx >=0 && series_idx < 4)
		{
			m_series_make[0].series_sprite = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo((LeagueType)series_idx).logo;
		}	
	
		if (series_idx == 3)
		{
			m_series_make[0].make_sprite = null;
        }
		else if (model_idx >= 0 && model_idx < make_logos.Length)
		{
			m_series_make[0].make_sprite = make_logos[model_idx];
		}
    }
	
	// Load in paint jobs and adjust GUI accordingly (only called once at the beginning)
	IEnumerator load_car_paint_kit(CommonPaintKitParams paint_kit_params)
	{
		// I want to create a new snapshot from the saved state rather than modifying the user's save state 
		PaintKitCarTextureBuilder.PaintKitDefinition loaded_paint_kit_def =
				new PaintKitCarTextureBuilder.PaintKitDefinition(paint_kit_params.car_model, paint_kit_params.league_type);
				
		// Works on a copy of the stored definition, so selections made during loading leave player
		// state untouched.
		loaded_paint_kit_def.CopyPaintKitDefinition(GSProxy.playerState.GetPaintKitDefinition(paint_kit_params.league_type));

		m_our_paint_kit_def.league = paint_kit_params.league_type;
		m_our_paint_kit_def.model = paint_kit_params.car_model;
		// A sponsor index of 0 or more means career mode.
		m_career_mode = paint_kit_params.sponsor_idx >= 0;
		
		set_make_and_series((int)m_our_paint_kit_def.model,(int)m_our_paint_kit_def.league);

		if(m_career_mode)
		{
            //sponsorsets and all pinstripes will share the same paint asset bundle, it contains all the paint assets
           
            //decal set
            int decal_idx = 0;
			// The asset bundle index is 10 plus the league value, so league 2 gives 12. Decal slot
			// 0 and the pinstripe are set to that bundle and the sponsor's set, at index 0, in
			// both the loaded copy and the working definition.
			int paintkit_asset_bundle_idx = 10 + (int)paint_kit_params.league_type;
			loaded_paint_kit_def.decals[decal_idx].asset_bundle_idx = paintkit_asset_bundle_idx;
			loaded_paint_kit_def.decals[decal_idx].set = paint_kit_params.sponsor_idx;
			loaded_paint_kit_def.decals[decal_idx].idx_in_set = 0;
            
			m_our_paint_kit_def.decals[decal_idx].asset_bundle_idx = paintkit_asset_bundle_idx;
			m_our_paint_kit_def.decals[decal_idx].set = paint_kit_params.sponsor_idx;
            m_our_paint_kit_def.decals[decal_idx].idx_in_set = 0;

            //stripe set

            loaded_paint_kit_def.pinstripe.asset_bundle_idx = paintkit_asset_bundle_idx;
			loaded_paint_kit_def.pinstripe.set = paint_kit_params.sponsor_idx;
			loaded_paint_kit_def.pinstripe.idx_in_set = 0;
            
			m_our_paint_kit_def.pinstripe.asset_bundle_idx = paintkit_asset_bundle_idx;
			m_our_paint_kit_def.pinstripe.set = paint_kit_params.sponsor_idx;
            m_our_paint_kit_def.pinstripe.idx_in_set = 0;
        }

		// Initialize Dynamic Tables
		build_car_tables();

		// 1. SET SCALARS - refer to the defintion in main menu setup, they must line up
		m_menu_controller.SetSubControlSelectedById("Number",loaded_paint_kit_def.car_number.ToString());
        // Turns the stored int back into an enum name to select the Rim Style choice.
        m_menu_controller.SetSubControlSelectedById("Rim Style", Enum.GetName(typeof(RIM_MAT_NAMES), loaded_paint_kit_def.rim_style));
       
        // Runs before find_pinstripe_selector below, so its stripe visibility follows the Paint
        // Scheme value selected before this load; update_gradient_options near the end applies the
        // loaded scheme's layer counts.
        show_decal_mode();

		// 2. SET COLORS  - refer to the defintion in main menu setup, they must line up
		modify_paint_shade("Base Paint",loaded_paint_kit_def.base_color);

        var paletteType = PaletteType.Car;
        // Stripe End colors get this color whenever their group does not have two color layers, in
        // place of the saved end color.
        var invisible_color = new DORNEMEXColorPickerColor(0, 0, paletteType, true);

        if (!m_career_mode)
        {
            set_decal_sprite_data("Hood", loaded_paint_kit_def.decals[0]);
            set_decal_sprite_data("Decklid", loaded_paint_kit_def.decals[1]);
            set_decal_sprite_data("Rear TV", loaded_paint_kit_def.decals[2]);
            set_decal_sprite_data("Side", loaded_paint_kit_def.decals[3]);
            set_decal_sprite_data("Rear Quarter", loaded_paint_kit_def.decals[4]);
        }
        { //set stripes and decal with default inivisible color

            //set stripes
            find_pinstripe_selector("Paint Scheme", loaded_paint_kit_def.pinstripe);

            //group 1
            modify_paint_shade("Stripe 1 Start", loaded_paint_kit_def.pinstripe1_start);
            // get_pinstripe reads the Paint Scheme choice that find_pinstripe_selector just made,
            // so each layer count matches the loaded scheme.
            if (BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.GetColorLayersOfPinstripe(get_pinstripe(), 0) == 2)
            {
                modify_paint_shade("Stripe 1 End", loaded_paint_kit_def.pinstripe1_end);
            }
            else
            {
                modify_paint_shade("Stripe 1 End", invisible_color);
            }

            //group2
            modify_paint_shade("Stripe 2 Start", loaded_paint_kit_def.pinstripe2_start);
            if (BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.GetColorLayersOfPinstripe(get_pinstripe(), 1) == 2)
            {
                modify_paint_shade("Stripe 2 End", loaded_paint_kit_def.pinstripe2_end);
            }
            else
            {
                modify_paint_shade("Stripe 2 End", invisible_color);
            }

            //group3
            modify_paint_shade("Stripe 3 Start", loaded_paint_kit_def.pinstripe3_start);
            if (BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.GetColorLayersOfPinstripe(get_pinstripe(), 2) == 2)
            {
                modify_paint_shade("Stripe 3 End", loaded_paint_kit_def.pinstripe3_end);
            }
            else
            {
                modify_paint_shade("Stripe 3 End", invisible_color);
            }

        }

		modify_paint_shade("Number Fill",loaded_paint_kit_def.car_number_color);


		// 3. SET PAINTKIT ICONS - refer to the defintion in main menu setup, they must line up

		yield return m_anim_system.PlayTransition(m_paint_kit_start_offscreen);

		// This render still uses the decals already in m_our_paint_kit_def; the decal slots are
		// refreshed from the choosers just after and pushed with UpdateAllDecals.
		update_car();

		if (!m_career_mode)
		{
			PaintKitSpriteChooserData our_sprite_picker = get_decal_sprite_data("Hood");
            // Outside career mode the working slots take the sfd just stored by
            // set_decal_sprite_data; in career mode slot 0 keeps the sponsor decal set above.
            m_our_paint_kit_def.decals[0] = our_sprite_picker.sfd;

			our_sprite_picker = get_decal_sprite_data("Decklid");
            m_our_paint_kit_def.decals[1] = our_sprite_picker.sfd;

			our_sprite_picker = get_decal_sprite_data("Rear TV");
            m_our_paint_kit_def.decals[2] = our_sprite_picker.sfd;

			our_sprite_picker = get_decal_sprite_data("Side");
            m_our_paint_kit_def.decals[3] = our_sprite_picker.sfd;

			our_sprite_picker = get_decal_sprite_data("Rear Quarter");
            m_our_paint_kit_def.decals[4] = our_sprite_picker.sfd;
        }

        //after getting the decal data, then update all the decals
        BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.UpdateAllDecals(m_our_paint_kit_def);

        //update everything and wait for the textures to create
        update_gradient_options();
        m_menu_controller.SaveSnapshot();  // Snapshot saves last database setting (i.e. snap back to this menu when (B) pressed

        //wait a frame
        yield return null;

        //copy texture
        BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.CopyRenderTextureToLiveTexture();

        // 5. Show on camera
        var texture_to_show = BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance.GetLiveCarTexture();

        // Repeats the end of update_car by hand, after a one-frame wait, so the car shows the
        // texture built from the refreshed decals and gradient options.
        UICar.SetPaintKitCarUp(m_our_paint_kit_def.league, (int)m_our_paint_kit_def.model, texture_to_show, CarManager.CarManager.GetRimPaintjob(get_car_rim_material()));
    }
    
    void show_series_select_text(bool enable)
    {
        // Turns the "change series" text object on or off; get_screen_ready starts it off.
        m_change_series_selected_text.SetActive(enable);
    }

    void dont_copy_car_texture_anymore()
    {
        // After this, update_car returns at once, so navigation and picker changes no longer
        // rebuild the car texture until mach_init runs again.
        m_update_car_with_camera = false;
    }

    /// <summary>
    /// Sets up the three title bar pages for the given mode and starts on Style, the second page
    /// added. Series and Decals are flagged true only outside career mode. The B prompt is shown
    /// outside career mode and the Alt1 prompt only in career mode.
    /// </summary>
    void get_screen_ready(bool is_career_mode)
	{
        show_series_select_text(false);

        // Initialize Page Tag controller
        m_title_bar.Init(m_anim_system, m_menu_controller);

        // Run through possible pages
        m_title_bar.AddPage(new VL_TitleBarPages.PageDisplayInfo(!is_career_mode, "Series", new string[] { "Series / Manufacturer" }, new string[0]));
		// Style lists the controls for paint scheme, colors, number and rims; these IDs must match
		// those built in init_settings_controller.
		m_title_bar.AddPage(new VL_TitleBarPages.PageDisplayInfo(true, "Style", new string[] { "Paint Scheme", "Base Paint", 
            "Stripe 1 Start", "Stripe 1 End", "Stripe 2 Start", 
			"Stripe 2 End", "Stripe 3 Start", "Stripe 3 End", "Number", "Number Fill","Rim Style" }, new string[0]));
		m_title_bar.AddPage(new VL_TitleBarPages.PageDisplayInfo(!is_career_mode, "Decals", new string[] { "Hood", "Decklid", "Rear TV", "Side", "Rear Quarter" }, new string[0]));

		m_title_bar.SetStartingPage(1);

        //standard hooks
        show_cancel_button(!is_career_mode);
		show_alt1_button(is_career_mode);
    }
    
    // Bool to keep track of changes
    bool have_made_changes()
    {
        // Compares the menu with the snapshot taken at load or the last save.
        return m_menu_controller.ChangedFromSnapshot();
    }
        
    //====
    // Cancel button
    //====

    void show_cancel_button(bool show)
    {
        m_b_button_prompt.SetActive(show);
    }

    void show_alt1_button(bool show)
    {
        m_alt_1_button_prompt.SetActive(show);
    }

    //====
    // Initilize the screen
    //====

    protected override void mach_init()
    {
        // Reset here because dont_copy_car_texture_anymore may have cleared it earlier; update_car
        // relies on it.
        m_update_car_with_camera = true;
        
        // Placeholder league and model that load_car_paint_kit overwrites before the first render.
        m_our_paint_kit_def = new PaintKitCarTextureBuilder.PaintKitDefinition(CarModel.FORD, LeagueType.CUP);

        //get the reference to buttonprompt components
		m_b_mui_button_prompt = m_b_button_prompt.GetComponent<MUI_ButtonPrompt>();

		// Initialize MachScreen
		init_settings_controller();

		// Set up message handlers
		// Cancel button
		m_msg_handler_registry.RegisterImmediateAction<bool>("ShowCancelButton", show_cancel_button);
        m_msg_handler_registry.RegisterImmediateAction<bool>("ShowAlt1Button", show_alt1_button);

		// Main Menu
		m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
		m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);
		// IEnumerator handlers are registered with RegisterAction and void ones with
		// RegisterImmediateAction; RegisterRequest handlers return a value to the sender.
		m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
		m_msg_handler_registry.RegisterAction("SelectRight", select_right);

		// Special Car Material messages
		m_msg_handler_registry.RegisterRequest<Common_PaintKitHandler.CameraViews>("GetSpecialCarCamWanted", get_special_car_cam_wanted);
        m_msg_handler_registry.RegisterRequest<string,int>("GetPayloadById", get_payload_by_id);

		// Various control coloring messages
		m_msg_handler_registry.RegisterImmediateAction("ShowDecalMode", show_decal_mode);
		m_msg_handler_registry.RegisterImmediateAction("ShowPinstripeColors", show_pinstripe_colors_mode);
		m_msg_handler_registry.RegisterImmediateAction("HidePinstripeColors", hide_pinstripe_colors_mode);
        m_msg_handler_registry.RegisterImmediateAction("HideRimColors", hide_rim_color_selector);
        
		m_msg_handler_registry.RegisterRequest<bool>("DoesCurrentSelectionHaveSpriteSelector", get_payload_has_sprite_picker);
		m_msg_handler_registry.RegisterRequest<bool>("DoesCurrentSelectionHaveColorSwatch", get_payload_has_color_swatch);
        m_msg_handler_registry.RegisterRequest<bool>("DoesCurrentSelectionHaveSeriesMakeSelect", get_payload_is_series_make_select);

		// Save and Restore
		m_msg_handler_registry.RegisterAction("SavePaintKit", save_car_paint_kit);
		m_msg_handler_registry.RegisterAction<CommonPaintKitParams>("LoadPaintKit", load_car_paint_kit);
        m_msg_handler_registry.RegisterRequest<bool>("HaveMadeChanges",have_made_changes);
		m_msg_handler_registry.RegisterImmediateAction<bool>("GetScreenReady", get_screen_ready);
        m_msg_handler_registry.RegisterImmediateAction<bool>("ShowSeriesSelectText", show_series_select_text);
        m_msg_handler_registry.RegisterImmediateAction("DontCopyCarTextureAnymore", dont_copy_car_texture_anymore);

		// Title bar
		m_msg_handler_registry.RegisterImmediateAction<Action> ("RightBumper", m_title_bar.NextPage);
		m_msg_handler_registry.RegisterImmediateAction<Action> ("LeftBumper", m_title_bar.PrevPage);
		m_msg_handler_registry.RegisterRequest<int> ("GetPage", m_title_bar.GetPage);
		m_msg_handler_registry.RegisterImmediateAction ("StartMenu", m_title_bar.StartMenu);
		m_msg_handler_registry.RegisterImmediateAction ("SelectTopSelectable", m_title_bar.SelectTopSelectable);

		// Decal picker
        m_msg_handler_registry.RegisterAction("ModifyDecal", modify_decal);
        m_msg_handler_registry.RegisterImmediateAction("PickDecalUp", m_decal_picker.SelectUp);
        m_msg_handler_registry.RegisterImmediateAction("PickDecalDown", m_decal_picker.SelectDown);
        m_msg_handler_registry.RegisterImmediateAction("NextDecalSet", next_decal_set);
        m_msg_handler_registry.RegisterImmediateAction("PrevDecalSet", prev_decal_set);
        m_msg_handler_registry.RegisterAction("CancelDecalSelect", cancel_decal_select);
        m_msg_handler_registry.RegisterAction("AcceptDecalSelect", accept_decal_select);
        m_msg_handler_registry.RegisterImmediateAction("SaveDecalSlot", save_decal_slot);

		// Series Picker
		m_msg_handler_registry.RegisterAction("ChangeSeriesAndMake", popup_make_series_picker);
		m_msg_handler_registry.RegisterImmediateAction("ChangeSeriesUp", m_series_make_picker.SelectUp);
		m_msg_handler_registry.RegisterImmediateAction("ChangeSeriesDown", m_series_make_picker.SelectDown);
        m_msg_handler_registry.RegisterAction("CancelSeriesSelect", cancel_series_select);
        m_msg_handler_registry.RegisterAction("AcceptSeriesSelect", accept_series_select);
		m_msg_handler_registry.RegisterRequest<bool>("SeriesSelectDone", m_series_make_picker.DonePicking);
		m_msg_handler_registry.RegisterRequest<LeagueType>("GetSelectedLeague", m_series_make_picker.GetSelectedLeague);
		m_msg_handler_registry.RegisterRequest<CarModel>("GetSelectedMake", m_series_make_picker.GetSelectedMake);
		m_msg_handler_registry.RegisterImmediateAction("SeriesSelectResume", m_series_make_picker.Resume);

		// Color picker
		m_msg_handler_registry.RegisterAction ("ModifyPaintColor", modify_paint_color); 
		m_msg_handler_registry.RegisterAction ("PickColorAcceptButton", m_color_picker.AcceptButtonPressed);
		m_msg_handler_registry.RegisterAction ("PickColorBackButton", m_color_picker.BackButtonPressed);
		m_msg_handler_registry.RegisterImmediateAction ("PickColorUp", m_color_picker.UpPressed);
		m_msg_handler_registry.RegisterImmediateAction ("PickColorDown", m_color_picker.DownPressed);
		m_msg_handler_registry.RegisterRequest<bool> ("PickColorDone", m_color_picker.DonePicking);
		m_msg_handler_registry.RegisterImmediateAction ("PickColorUpdateColor", update_color);

		// Load animfiles
		m_paint_kit_start_offscreen = new DORNEMEXAnimator(m_screen_animator,"PaintKit_OffScreen",false);
		m_paint_kit_transition_on = new DORNEMEXAnimator(m_screen_animator,"PaintKit_TransitionOn",false);
		m_paint_kit_transition_off = new DORNEMEXAnimator(m_screen_animator,"PaintKit_TransitionOff",false);

        // The pickers are initialized with the screen's animation system last, after every handler
        // that refers to them has been registered.
        m_color_picker.Init(m_anim_system);
		m_decal_picker.Init(m_anim_system);
		m_series_make_picker.Init(m_anim_system);
    }
}
}
