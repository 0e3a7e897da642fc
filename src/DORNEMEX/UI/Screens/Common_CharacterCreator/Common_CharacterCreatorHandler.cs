/*
 * Runs the character creator screen. It sets up the garage scene, lighting and a 3D edit
 * character, then a per-frame coroutine turns controller input into menu actions on the MachUI
 * screen, camera zoom and character rotation. Data moves both ways through m_character_state:
 * initialize_list_options copies the state into the screen's sliders, switches and color pickers,
 * and show_appropriate_options_and_update_character reads them back and pushes the state to the
 * edit character. Presets are text files in a streaming-assets folder, and browsing to one
 * replaces the state. Saving stores the career character state, the name, a cropped snapshot and
 * memory card data, then exits.
 */
using DORNEMEX.Types;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.CharacterManager;
using DORNEMEX.GameState;
using DORNEMEX.UI.Attach;
using UnityEngine;
using Path = System.IO.Path;
using UnityEngine.Rendering;
using DORNEMEX.UI.MachUI;
using DORNEMEX.AudioSystem;
using DORNEMEX.Input;
using DORNEMEX.UI.PaintKitTextureBuilder;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.Globals;
#region Slider
namespace DORNEMEX.UI.Screens.Common_CharacterCreator
{
	/// <summary>
	/// Screen handler whose result carries a SAVE_AND_EXIT or EXIT selection built by exit_screen;
	/// GetExitValue builds a plain HA_EXIT result.
	/// </summary>
	public class Common_CharacterCreatorHandler : AMachScreenHandler<Common_CharacterCreatorReturn>
	{
		/// <summary>
		/// Working character being edited. load_selected_preset and load_career_character replace
		/// it wholesale, so a reference cached before a preset load goes stale; read it through
		/// get_character_state.
		/// </summary>
		private CharacterState m_character_state;
		/// <summary>
		/// 3D character shown in the garage. init_character_edit_instances creates it and
		/// mach_transition_off destroys it.
		/// </summary>
		private ICharacterEditInstance m_character_edit_instance;
		/// <summary>
		/// Parent transform of the edit character. Its local Y Euler angle is the character's
		/// facing, which the rotation code in mach_update drives.
		/// </summary>
		GameObject m_character_rotater_object;
		CCHState m_state;
		Animator m_camera_animator;
		/// <summary>
		/// When false, mach_transition_off skips LeavePaintKitOrCharacterCreatorView and leaves the
		/// garage camera in the character creator view.
		/// </summary>
		bool m_put_garage_view_back_on_exit = true;
		/// <summary>
		/// Name hashes of every Trigger parameter on the camera animator. get_screen_ready collects
		/// them so clear_cam_animator_triggers can reset them all.
		/// </summary>
		List<int> m_render_cam_animator_triggers = new List<int>();
		/// <summary>
		/// Zoom targets for set_zoom_level. They are passed as normalizedTime to Animator.Play on
		/// the NormalView state, so each is a position from 0 to 1 along that clip, not a distance
		/// in units.
		/// </summary>
		const float BODY_VIEW_DISTANCE = .9f;
		const float CHEST_VIEW_DISTANCE = .35f;
		const float SHOULDER_VIEW_DISTANCE = .285f;
		const float NORMAL_VIEW_DISTANCE = .125f;
		const float FACE_VIEW_DISTANCE = .05f;
		/// <summary>
		/// Local Y angles in degrees for the rotater object, used by force_character_rotation and
		/// by the smoothed turns started in change_camera_state.
		/// </summary>
		const float DRIVER_ROTATION_BACK = 353;
		const float DRIVER_ROTATION_RIGHT_SHOULDER = 93;
		const float DRIVER_ROTATION_LEFT_SHOULDER = 273;
		const float DRIVER_ROTATION_STRAIGHT_AHEAD = 173;
		const float DRIVER_ROTATION_SHOW_HAIR = 140;
		CharacterManager.CharacterManager m_character_manager;
		/// <summary>
		/// Camera framings chosen by animate_camera. change_camera_state maps each one to a
		/// rotation target and a zoom target.
		/// </summary>
		enum CCCameraAnimState
		{
			FULL_BODY_VIEW,
			CHEST_VIEW,
			BACK_VIEW,
			RIGHT_SHOULDER_VIEW,
			LEFT_SHOULDER_VIEW,
			REGULAR_ROTATE_FORWARD_VIEW,
			REGULAR_VIEW,
			PRESET_SELECT_VIEW,
			FACE_VIEW,
			HAIR_AND_NOSE_VIEW
		}
		/// <summary>
		/// Input mode of mach_update. MAIN_MODE navigates the menu; the picker modes send input to
		/// the open color or decal picker until it closes.
		/// </summary>
		enum CCHState
		{
			MAIN_MODE,
			COLOR_PICKER,
			DECAL_PICKER
		};

		/// <summary>
		/// Sorted full paths of the valid preset files, filled by repopulate_presets. The Preset
		/// slider value is an index into this array.
		/// </summary>
		string[] preset_files;

		CCCameraAnimState m_camera_state = CCCameraAnimState.REGULAR_VIEW;
		/// <summary>
		/// Set by the debug L key. After that, repopulate_presets keeps the current list instead of
		/// rescanning the saved preset folder, and debug N saves into driver_character_paths[0].
		/// </summary>
		bool m_working_on_driver_characters = false;
		/// <summary>
		/// Rotater Y angle captured at the end of setup; take_snapshot turns the character back to
		/// it.
		/// </summary>
		float original_rotation_y = 0f;
		/// <summary>
		/// Highest preset number found by repopulate_presets, or -1 when there is none; debug N
		/// saves to the next number. Example: files 000 and 003 give 3, so the next save is
		/// CharacterPreset004.txt.
		/// </summary>
		int last_saved_number = -1;
		int last_loaded_number = -1;
		string [] driver_character_paths = new string [] { "Assets/DORNEMEX/Data/DriverCharacters" };

		/// <summary>
		/// Hash of the NormalView state. Play(normal_anim, 0, t) scrubs the camera to position t
		/// instead of playing the clip, and every zoom change is shown this way.
		/// </summary>
		int normal_anim = Animator.StringToHash("NormalView");
		/// <summary>
		/// active_zoom_amt is what the camera shows. desired_zoom_amt and zoom_from_amt are the end
		/// and start of an automatic zoom, and zoom_t counts down from TIME_OF_FORCE_ROTATE while
		/// auto_zoom is true.
		/// </summary>
		float active_zoom_amt = NORMAL_VIEW_DISTANCE;
		float desired_zoom_amt = NORMAL_VIEW_DISTANCE;
		float zoom_from_amt = NORMAL_VIEW_DISTANCE;
		bool auto_zoom = false;
		float zoom_t = 0;
		/// <summary>
		/// Length in seconds of both the automatic zoom and the smoothed character turn.
		/// </summary>
		const float TIME_OF_FORCE_ROTATE = .375f;
		/// <summary>
		/// Saved preset names are this base, three zero-padded digits and ".txt", for example
		/// CharacterPreset012.txt.
		/// </summary>
		const string filename_base = "CharacterPreset";
		const string non_stardriver_filename_base = "NonStarDriver_Preset_";
		/// <summary>
		/// Maximum length passed to the platform keyboard for first and last name entry.
		/// </summary>
		const int NAME_SIZE_LIMIT = 16;
		const string DEFAULT_FIRST_NAME = "Race";
		const string DEFAULT_LAST_NAME = "Driver";

		/// <summary>
		/// Preset lock. While it is false, left or right on the Preset row asks for confirmation
		/// through unlock_preset_change before the current settings are replaced. Changing any
		/// other row sets it back to false.
		/// </summary>
		bool m_is_allowing_prefab_changes = false;
		/// <summary>
		/// Requests one extra show_appropriate_options_and_update_character at the start of the
		/// next mach_update iteration, so this frame's changes are applied again one frame later.
		/// </summary>
		bool m_copy_outfit_texture_next_frame = false;
		/// <summary>
		/// Shadow distance to restore on exit; mach_init lowers it to 20 while the screen is open.
		/// </summary>
		float m_prev_shadow_distance = 450f;

		/// <summary>
		/// The screen is looked up by the Common_CharacterCreator type name.
		/// </summary>
		public Common_CharacterCreatorHandler(bool put_garage_view_back_on_exit) : base(typeof(Common_CharacterCreator).ToString(), HandlerAction.HA_PRESENT)
		{
			m_put_garage_view_back_on_exit = put_garage_view_back_on_exit;
		}

		#region Helpers for filenames etc.
		/// <summary>
		/// Pads to three digits, so 7 becomes "CharacterPreset007.txt". Values of 1000 and above
		/// give four digits, a length the filter in repopulate_presets does not match.
		/// </summary>
		string get_preset_filename(int save_idx)
		{
			return filename_base + save_idx.ToString("D3") + ".txt";
		}
		/// <summary>
		/// Same three-digit pattern with the NonStarDriver_Preset_ base; only
		/// get_next_driver_character uses it.
		/// </summary>
		string get_star_driver_preset_filename(int save_idx)
		{
			return non_stardriver_filename_base + save_idx.ToString("D3") + ".txt";
		}
		/// <summary>
		/// Returns the CharacterPresets folder under the common streaming-assets path. It creates
		/// the folder first, so the GetFiles call in repopulate_presets always has a folder to
		/// read.
		/// </summary>
		string get_saved_preset_path()
		{
			string path = Path.Combine(PlatformStreamingAssetsHelper.GetPath(PlatformStreamingAssetsHelper.Location.Common), "CharacterPresets");

			if (!System.IO.Directory.Exists(path))
			{
				System.IO.Directory.CreateDirectory(path);
			}

			return path;
		}

		/// <summary>
		/// Returns the first driver-character path, trying numbers 0 to 999, that is not already in
		/// preset_files. Returns an empty string when all 1000 are taken. It uses last_saved_number
		/// as its counter, so that field is left at the chosen number.
		/// </summary>
		string get_next_driver_character()
		{
			string preset_combined_path = string.Empty;
			last_saved_number = 0;
			do
			{
				string preset_filename = get_star_driver_preset_filename(last_saved_number);

				preset_combined_path = Path.Combine(driver_character_paths[0], preset_filename);
				// Backslashes from Path.Combine become forward slashes so the exact string compare
				// against preset_files below can match.
				preset_combined_path = preset_combined_path.Replace("\\", "/");


				if (System.Array.FindIndex(preset_files, d => d == preset_combined_path) == -1)
				{
					return preset_combined_path;
				}
				last_saved_number++;
			} while (last_saved_number < 1000);

			return string.Empty;
		}

		#endregion

		/// <summary>
		/// Names shown in the career name fields. They start as the defaults and
		/// load_career_character overwrites them from career progress.
		/// </summary>
		string first_name = DEFAULT_FIRST_NAME;
		string last_name = DEFAULT_LAST_NAME;
		bool m_is_career = false;
		/// <summary>
		/// Setup coroutine, run once from mach_transition_on, and its order matters. The character
		/// manager must be ready before the edit character is built. The edit character must exist
		/// before repopulate_presets asks it for glasses and lens counts. load_career_character
		/// runs after the preset load so a saved career character takes priority over the first
		/// preset.
		/// </summary>
		IEnumerator get_screen_ready()
		{

			yield return UICar.Instance.GotoCharacterCreatorView();

			// BIG HACK
			RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Trilight;
			// Sky, equator and ground colors for the trilight mode set above. On exit,
			// mach_transition_off restores garage lighting through UIGarage.SetGarageLighting.
			RenderSettings.ambientLight = new Color(.173f, .2509804f, .3686275f, 1);
			RenderSettings.ambientEquatorColor = new Color(.227451f, .3019608f, .3686275f, 1);
			RenderSettings.ambientGroundColor = new Color(0.1647059f, 0.1529412f, 0.15f, 1);


			// Career mode means career progress exists. It decides which button exits, whether
			// name entry is shown and whether the exit popup offers Save or Cancel.
			m_is_career = GSProxy.gameState.GetCareerProgress() != null;

			m_screen.DoImmediateAction("SetCareerMode", m_is_career);

			// Waits until the character manager has finished edit setup and can provide assets,
			// before anything reads option counts or builds the character.
			yield return CharacterManager.CharacterManager.SetupForEdit();
			yield return wait_for_character_edit_load();
			yield return m_screen.DoAction("GetScreenReady");

			init_character_state();
			init_character_edit_instances();

			repopulate_presets();
			// If a valid career character exists, it replaces the preset state, and preset
			// browsing is unlocked only when that character is the default one.
			load_career_character();

			// Locks preset browsing and turns the character straight ahead without smoothing.
			m_is_allowing_prefab_changes = false;
			force_character_rotation(DRIVER_ROTATION_STRAIGHT_AHEAD);


			// The state is first pushed into the controls, then read straight back, so the
			// character matches what the controls hold.
			initialize_list_options();
			show_appropriate_options_and_update_character();

			// The name fields use the career names that load_career_character set above.
			yield return set_up_name_entry();

			UIGarageScene garage_scene = UIGarage.GetGarageUIScript();
			GameObject garage_cam_placement =garage_scene.GetCharacterCreatorCameraPlacement();
			m_camera_animator = garage_cam_placement.GetComponent<Animator>();
			// Rebind resets the animator. Play at active_zoom_amt followed by Update(0) applies
			// the normal zoom pose this frame instead of waiting for the next animator tick.
			m_camera_animator.Rebind();
			m_camera_animator.Play(normal_anim, 0, active_zoom_amt);
			m_camera_animator.Update(0);
			m_camera_state = CCCameraAnimState.REGULAR_VIEW;

			// Later camera changes reset these triggers, so any trigger left set is cleared.
			m_render_cam_animator_triggers.Clear();
			for (int ii = 0; ii < m_camera_animator.parameterCount; ++ii)
			{
				if (m_camera_animator.parameters[ii].type == AnimatorControllerParameterType.Trigger)
				{
					m_render_cam_animator_triggers.Add(m_camera_animator.parameters[ii].nameHash);
				}
			}

			if (preset_files.Length > 0 && m_is_allowing_prefab_changes)
			{
				load_selected_preset();
				show_appropriate_options_and_update_character();
			}

			if (!m_is_allowing_prefab_changes)
			{
				m_screen.DoImmediateAction("SetSelectedMenuOption", "Head Shape");
			}

			// Captured after the straight-ahead rotation above, so take_snapshot turns the
			// character back to this facing.
			Vector3 character_rotation = m_character_rotater_object.transform.localEulerAngles;
			original_rotation_y = character_rotation.y;

			active_zoom_amt = NORMAL_VIEW_DISTANCE;
			set_zoom_level(NORMAL_VIEW_DISTANCE, true);

			// Dresses the character in the live outfit and hat textures from the paint kit texture
			// builder.
			m_character_manager.OverrideOutfit(PaintKitCarTextureBuilder.Instance.GetLiveOutfitTexture());
			m_character_manager.OverrideHat(PaintKitCarTextureBuilder.Instance.GetLiveHatTexture());

			// Waits one frame, applies the controls to the character again, then marks the list
			// savepoint.
			yield return null;

			show_appropriate_options_and_update_character();

			m_screen.DoImmediateAction("MarkListSavepoint");
		}

		#region MachUI Overrides

		/// <summary>
		/// Set when the player saves. mach_transition_off then runs SaveOutfitTextures, and once it
		/// is set mach_update stops handling zoom and rotation input.
		/// </summary>
		bool m_save_outfit_after_transition_off = false;
		/// <summary>
		/// Outside career mode, transition off waits for the next screen. The loading indicator
		/// pushed here is popped in mach_transition_on once setup is done.
		/// </summary>
		protected override void mach_init()
		{
			m_prev_shadow_distance = QualitySettings.shadowDistance;
			QualitySettings.shadowDistance = 20;
			DORNEMEX.Globals.LoadingIndicator.PushLoad("CharacterCreatorSetup");
			bool load_bg_elements = GSProxy.gameState.GetCareerProgress() == null;
			m_trans_off_waits_for_next_screen = load_bg_elements;
			base.mach_init();
		}

		protected override IEnumerator mach_transition_on()
		{
			// Each visit gets a fresh character manager; mach_transition_off cleans it up and
			// clears the field.
			m_character_manager = new CharacterManager.CharacterManager();

			yield return get_screen_ready();

			// Asks mach_update to re-apply the controls on its first frame, then waits a frame
			// before the intro animation.
			m_copy_outfit_texture_next_frame = true;
			yield return null;
			m_character_edit_instance.IntroAnimation();
			DORNEMEX.Globals.LoadingIndicator.PopAllLoad();
			yield return base.mach_transition_on();
		}

		/// <summary>
		/// Teardown order: leave the creator view if requested, clean up the character manager,
		/// save outfit textures only after a save, clean up the screen, restore shadows and
		/// lighting, destroy the edit character, then put the camera animator back at the current
		/// zoom.
		/// </summary>
		protected override IEnumerator mach_transition_off()
		{
			yield return base.mach_transition_off();
			if (m_put_garage_view_back_on_exit)
			{
				UICar.Instance.LeavePaintKitOrCharacterCreatorView();
			}

			UICar.RemoveUsersCustomZoom();

			yield return m_character_manager.CleanUp();
			m_character_manager = null;

			if (m_save_outfit_after_transition_off)
			{

				yield return m_screen.DoAction("SaveOutfitTextures");
				m_save_outfit_after_transition_off = false;
			}
			yield return m_screen.DoAction("CleanupScreen");

			QualitySettings.shadowDistance = m_prev_shadow_distance;
			UIGarage.SetGarageLighting();
			if (m_character_edit_instance != null)
			{
				// DestroyImmediate with allowDestroyingAssets set to true removes the object now
				// rather than at the end of the frame.
				Object.DestroyImmediate(m_character_edit_instance.GetGameObject(), true);
			}
			m_camera_animator.Play(normal_anim, 0, active_zoom_amt);
			m_camera_animator.Update(0);

		}

		#endregion
		#region Screen Update
		/// <summary>
		/// The Preset row is recognized by its menu id string.
		/// </summary>
		bool is_on_preset_selection()
		{
			return m_screen.GetValue<string>("CurrentSelection") == "Preset";
		}
		/// <summary>
		/// Loads the preset at the Preset slider value, replaces m_character_state with it and
		/// pushes it to the screen. Does nothing when the list is empty. The slider value must be a
		/// valid index into preset_files.
		/// </summary>
		void load_selected_preset()
		{
			int preset_idx = m_screen.GetValue<string, int>("GetPayloadById", "Preset");
			if (preset_files.Length > 0)
			{
				m_character_state = CharacterState.LoadCharacterStateFromFile(preset_files[preset_idx]);

				m_screen.DoImmediateAction("SetCharacterState", m_character_state);
			}
		}
		/// <summary>
		/// Rebuilds the preset list and resets the preset-related sliders. The slider value is read
		/// first so the selection survives a rescan; if the list has shrunk below it, the selection
		/// falls back to 0. It ends by loading the selected preset, so the working state is
		/// replaced whenever presets exist.
		/// </summary>
		void repopulate_presets()
		{
			int preset_idx = m_screen.GetValue<string, int>("GetPayloadById", "Preset");
			if (!m_working_on_driver_characters)
			{
				last_saved_number = -1;
				last_loaded_number = -1;

				string preset_path = get_saved_preset_path();
                // GetFiles returns full paths; only the file name part is tested below.
                preset_files = System.IO.Directory.GetFiles(preset_path, "*.txt");

                List<string> final_presets = new List<string>();
                int number_size = 3;
                int extension_size = 4;
                // 15 base characters, 3 digits and 4 for ".txt" make 22, so a name like
                // CharacterPreset7.txt, with any other length, is dropped.
                int total_correct_size = filename_base.Length + number_size + extension_size;
                for (int i = 0; i < preset_files.Length; i++)
                {
                    string filename = Path.GetFileName(preset_files[i]);
                    if (filename.StartsWith(filename_base) && filename.Length == total_correct_size)
                    {
                        int start = filename_base.Length;
                        if (char.IsNumber(filename[start]) && char.IsNumber(filename[start + 1]) && char.IsNumber(filename[start + 2]))
                        {
                            final_presets.Add(preset_files[i]);
                        }
                    }
                }
                preset_files = final_presets.ToArray();

                // Because the digits are zero-padded to three, string order matches number order:
                // 002 sorts before 010.
                System.Array.Sort(preset_files);

                for (int ii = 0; ii < preset_files.Length; ii++)
                {
                    // The number sits 7 characters from the end, just before ".txt". For
                    // ...CharacterPreset012.txt this reads "012", which gives 12.
                    int saved_number = System.Convert.ToInt32(preset_files[ii].Substring(preset_files[ii].Length - 7, 3));
                    if (saved_number > last_saved_number)
                    {
                        last_saved_number = saved_number;
                    }
                    if (saved_number > last_loaded_number)
                    {
                        last_loaded_number = saved_number;
                    }
                }
            }

			if (preset_idx >= preset_files.Length)
			{
				preset_idx = 0;
			}

			

			// Unlocks preset browsing, since the slider is reset and a preset is loaded at the end
			// of this method.
			m_is_allowing_prefab_changes = true;
			update_slider("Preset", preset_files.Length, preset_idx);
			update_slider("Outfit Style", PaintKitCarTextureBuilder.Instance.GetOutfitStyleCount(), 0);
			update_switch("Hat Pinstripe", "  Style", PaintKitCarTextureBuilder.Instance.GetHatStyleCount(), 0, CharacterStateConsts.HAT_PINSTRIPES);

			update_slider("Outfit Glasses", get_character_edit_instance().GetGlassesCount(), 0);
			update_slider("Outfit Lenses", get_character_edit_instance().GetLensesCount(), 0);


			load_selected_preset();
			show_appropriate_options_and_update_character();
		}
		/// <summary>
		/// Matches on the name without folder or extension, so a path built with different slashes
		/// still finds its entry. Returns -1 when there is no match.
		/// </summary>
		int find_idx_in_filelist(string filename)
		{
			string file_base_name = Path.GetFileNameWithoutExtension(filename);
			for (int i = 0; i < preset_files.Length; i++)
			{
				if (Path.GetFileNameWithoutExtension(preset_files[i]) == file_base_name)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Moves the Preset slider to the given file and loads it. An unknown file leaves the
		/// selection unchanged.
		/// </summary>
		void select_this_file(string filename)
		{
			int idx_in_list = find_idx_in_filelist(filename);

			if (idx_in_list != -1)
			{
				update_slider("Preset", preset_files.Length, idx_in_list);
				load_selected_preset();
				show_appropriate_options_and_update_character();
			}
		}

		/// <summary>
		/// Blocks left and right only when preset browsing is locked and the cursor is on the
		/// Preset row.
		/// </summary>
		bool allow_right_left()
		{
			if (!m_is_allowing_prefab_changes)
			{
				if (is_on_preset_selection())
				{
					return false;
				}
			}
			return true;
		}


		/// <summary>
		/// Asks for confirmation and unlocks preset browsing only if the player accepts; the caller
		/// checks m_is_allowing_prefab_changes afterwards.
		/// </summary>
		IEnumerator unlock_preset_change()
		{
			var popupHandler = new MachPopupHandler(HandlerAction.HA_ACCEPT,
				"Are You Sure?",
				"Would you like to select a preset driver?\nThis will change your current settings.",
				"Yes", "No");
			yield return MachUIWindowManager.DoScreen(popupHandler);


			if (popupHandler.GetReturnValue().Accepted())
			{
				m_is_allowing_prefab_changes = true;
			}
		}

		/// <summary>
		/// Moves the character along local Z with the zoom. At zoom 0.125, z = 0.875 * -0.05 =
		/// -0.04375; at full zoom 1, z = 0.
		/// </summary>
		void adjust_our_pivot()
		{
			Vector3 pos = m_character_edit_instance.GetGameObject().transform.localPosition;
			pos.z = (1.0f - active_zoom_amt) * -.05f;//-.05 for the pivot is because our pivot moves .1 when at normal zoom level.
			m_character_edit_instance.GetGameObject().transform.localPosition = pos;
		}

		/// <summary>
		/// Main loop, one iteration per frame, until exit_screen sets should_exit. Each frame
		/// handles the buttons for the current mode, then analog zoom and rotation, then clears
		/// input. Steps that yield, such as popups and screen actions, pause the loop until they
		/// finish.
		/// </summary>
		protected override IEnumerator mach_update()
		{
			bool should_exit = false;

			while (!should_exit)
			{

				if (m_copy_outfit_texture_next_frame)
				{
					show_appropriate_options_and_update_character();
					m_copy_outfit_texture_next_frame = false;
				}

				switch (m_state)
				{
					case CCHState.MAIN_MODE:
						// Career mode exits with ALT1 and other modes with CANCEL, matching the
						// prompts set by determine_button_prompts.
						if ((!m_is_career && m_input_state.CANCEL_BTN) || (m_is_career && m_input_state.ALT1_BTN))
						{
							//adding check to prevent the popup when not making changes while in career mode specifically.
							if (m_screen.GetValue<bool>("HaveMadeChanges") || (m_is_career && DORNEMEX.GameState.CareerCharacterState.IsDefaultCharacter()))
							{
								// Career mode asks Save or Cancel; otherwise the default accept
								// popup is used.
								var popupHandler = m_is_career ? new MachPopupHandler(HandlerAction.HA_ACCEPT,
									"Save Changes",
									"Would you like to save your changes?",
									"Save", "Cancel") : new MachPopupHandler(HandlerAction.HA_ACCEPT);
								yield return MachUIWindowManager.DoScreen(popupHandler);

								if (popupHandler.GetReturnValue().Accepted()) // SAVE
								{
									GameState.CareerCharacterState.SetCharacterState( get_character_state(), false); // Don't save these CharacterAssets, don't want to cause lag when going back into game
									CharacterManager.CharacterManager.SaveCharacterAssets(get_character_state());
									yield return store_name();
									m_save_outfit_after_transition_off = true;

									// Camera and pivot return to normal zoom before take_snapshot,
									// so the saved picture uses the normal framing.
									set_zoom_level(NORMAL_VIEW_DISTANCE, true);
									active_zoom_amt = NORMAL_VIEW_DISTANCE;
									m_camera_animator.Play(normal_anim, 0, active_zoom_amt);
									adjust_our_pivot();
									AwardManager.NotifyAwardCompleted(AwardType.CREATE_CHARACTER);

									yield return take_snapshot();
									yield return DORNEMEX.Utility.MemCard.MemCardSystem.Save();

									should_exit = exit_screen(Common_CharacterCreatorReturn.ReturnValue.SAVE_AND_EXIT, HandlerAction.HA_CONFIRM);
								}
								else if (!popupHandler.GetReturnValue().Canceled()) //NO SAVE
								{
									// Declined but not canceled: character assets are still saved,
									// but not the career state, name or snapshot, and the screen
									// exits with EXIT. A cancel does nothing and the loop goes on.
									CharacterManager.CharacterManager.SaveCharacterAssets(get_character_state());
									should_exit = exit_screen(Common_CharacterCreatorReturn.ReturnValue.EXIT, HandlerAction.HA_CONFIRM);
								}
							}
							else
							{
								// With no changes and no default career character, the screen
								// exits at once, reporting SAVE_AND_EXIT through HA_BACK.
								should_exit = exit_screen(Common_CharacterCreatorReturn.ReturnValue.SAVE_AND_EXIT, HandlerAction.HA_BACK);
							}
						}
						else if (m_input_state.UP)
						{
							m_screen.DoImmediateAction("SelectUp");
							// Moving the cursor can change the page or row, so the camera framing
							// is recomputed.
							animate_camera();
						}
						else if (m_input_state.DOWN)
						{
							m_screen.DoImmediateAction("SelectDown");
							animate_camera();
						}
						else if (m_input_state.RIGHT)
						{
							// On the locked Preset row, left or right first asks to unlock. If the
							// player accepts, the currently selected preset is loaded without
							// moving the slider.
							if (!allow_right_left())
							{
								yield return unlock_preset_change();
								if (m_is_allowing_prefab_changes)
								{
									load_selected_preset();
									show_appropriate_options_and_update_character();
									m_copy_outfit_texture_next_frame = true;
								}
							}
							else
							{
								if (!is_on_preset_selection())
								{
									// Changing any other option locks preset browsing again, so
									// the next preset change asks before these edits are replaced.
									m_is_allowing_prefab_changes = false;
								}
								yield return m_screen.DoAction("SelectRight");
								// SelectRight may have moved the Preset slider, so the new preset
								// is loaded before the controls are applied to the character.
								if (is_on_preset_selection())
								{
									load_selected_preset();
								}
								show_appropriate_options_and_update_character();
								m_copy_outfit_texture_next_frame = true;
							}
						}
						else if (m_input_state.LEFT)
						{
							if (!allow_right_left())
							{
								yield return unlock_preset_change();
								if (m_is_allowing_prefab_changes)
								{
									load_selected_preset();
									show_appropriate_options_and_update_character();
									m_copy_outfit_texture_next_frame = true;
								}
							}
							else
							{

								// Same as the right branch, using SelectLeft.
								if (!is_on_preset_selection())
								{
									m_is_allowing_prefab_changes = false;
								}
								yield return m_screen.DoAction("SelectLeft");
								if (is_on_preset_selection())
								{
									load_selected_preset();
								}
								show_appropriate_options_and_update_character();
								m_copy_outfit_texture_next_frame = true;
							}
						}
						else if (m_input_state.ACCEPT_BTN)
						{
							// Accept opens a color or decal picker and switches the input mode, or
							// edits a name, or plays a bonk sound on rows that have no accept
							// action.
							if (is_color_picker())
							{
								m_state = CCHState.COLOR_PICKER;
								yield return (m_screen.DoAction("ModifyPaintColor"));
								determine_button_prompts(m_state);

							}
							else if (is_decal_picker())
							{

								m_state = CCHState.DECAL_PICKER;
								yield return (m_screen.DoAction("ModifyDecal"));
								determine_button_prompts(m_state);

							}
							else if (is_name_entry())
							{
								play_sound(HandlerAction.HA_ACCEPT);
								string name = null;

								string id = m_screen.GetValue<string>("CurrentSelection");
								string old_name = m_screen.GetValue<string, string>("GetNameById", id);

								{//gross screen darkener trickery to get the machui sounds for the entire keyboard process
									// A darkener stays pushed for the whole keyboard session and
									// is popped after the name has been cleaned.
									MUI_ScreenDarkener sd = UI_Attach.Instance.GetScreenDarkenerAttachPoint().GetComponent<MUI_ScreenDarkener>();
									sd.PushDarkener("SAFETY_DARKENER", false);
									// Repeats until a non-empty name is accepted or the keyboard
									// is canceled. Cancel keeps the old name. An empty accepted
									// name shows an error and reopens the keyboard, and any other
									// exit state reopens it as well.
									while (true)
									{
										IPlatformKeyboard keyboard = PlatformProxy.platformUserFeatures.GetKeyboard();
										yield return keyboard.ShowKeyboard("Name Entry", "Please enter your name for Career", NAME_SIZE_LIMIT);

										if (keyboard.GetLastResult().exit_state == PlatformKeyboardExitState.ACCEPTED)
										{
											name = keyboard.GetLastResult().text;
											if (string.IsNullOrEmpty(name))
											{
												var popupHandler = new MachPopupHandler(HandlerAction.HA_ERROR,
												"Missing Name",
												"The name field cannot be blank. Please enter a new name.", true);
												yield return MachUIWindowManager.DoScreen(popupHandler);
											}
											else
											{
												break;
											}
										}
										else if (keyboard.GetLastResult().exit_state == PlatformKeyboardExitState.CANCELED)
										{
											name = old_name;
											break;
										}
									}

									//this machui control can't get line breaks or angle brackets in certain fonts, shove some precautions in to be safe
									if (!string.IsNullOrEmpty(name))
									{
										// Example: "A<b>/c" becomes "Abc".
										name = name.Replace("<", string.Empty);
										name = name.Replace(">", string.Empty);
										name = name.Replace("/", string.Empty);
										name = name.Replace("\"", string.Empty);
									}

									sd.PopDarkener("SAFETY_DARKENER");
								}

								// The packet pairs the row id with the new name for the screen.
								m_screen.DoImmediateAction("SetName", new NamePacket(id, name));
							}
							else
							{
								AudioSystem.DORNEMEXAudio.PlayUISound(AudioSystem.UISound.Bonk);
							}
						}
						else if (m_input_state.RIGHT_BUMPER)
						{
							// The screen receives show_appropriate_options_and_update_character as
							// a callback, then the camera framing is recomputed.
							m_screen.DoImmediateAction("RightBumper", new System.Action(show_appropriate_options_and_update_character));
							animate_camera();

						}
						else if (m_input_state.LEFT_BUMPER)
						{
							m_screen.DoImmediateAction("LeftBumper", new System.Action(show_appropriate_options_and_update_character));
							animate_camera();
						}

						// Debug keys, active only outside release builds: M and F randomize the
						// character, N saves a new preset, S overwrites the selected preset, and L
						// switches to driver characters.
						if (!Policy.IsReleaseBuild()) // DEBUG SPOT
						{
							if (InputSys.Global().Debug_GetKeyHit(DORNEMEXKeyCode.M))
							{
								get_character_state().RandomizeMale();
								m_screen.DoImmediateAction("SetCharacterState", get_character_state());
								get_character_edit_instance().UpdateCharacter(get_character_state());
							}
							else if (InputSys.Global().Debug_GetKeyHit(DORNEMEXKeyCode.F))
							{
								get_character_state().RandomizeFemale();
								m_screen.DoImmediateAction("SetCharacterState", get_character_state());
								get_character_edit_instance().UpdateCharacter(get_character_state());
							}
							if (InputSys.Global().Debug_GetKeyHit(DORNEMEXKeyCode.N))
							{
								string preset_combined_path = string.Empty;
                                // In driver mode the path comes from get_next_driver_character.
                                // Otherwise the number after the highest saved one is used, for
                                // example 004 after 003.
                                if (m_working_on_driver_characters)
                                {
                                    preset_combined_path = get_next_driver_character();
                                }
                                else
                                {
                                    last_saved_number++;
                                    string preset_filename = get_preset_filename(last_saved_number);
                                    string preset_path = get_saved_preset_path();
                                    preset_combined_path = Path.Combine(preset_path, preset_filename).Replace("\\", "/");
                                }

								CharacterState.WriteCharacterStateToFile(m_character_state, preset_combined_path);
								// Rescans, then selects the new file by name so the slider lands
								// on it.
								repopulate_presets();
								select_this_file(preset_combined_path);
								m_is_allowing_prefab_changes = true;
							}
							if (InputSys.Global().Debug_GetKeyHit(DORNEMEXKeyCode.S))
							{
								string preset_combined_path = string.Empty;
								// Overwrites the selected preset. With no presets, it writes
								// CharacterPreset000.txt if the folder exists.
								if (preset_files.Length > 0)
								{
									int preset_idx = m_screen.GetValue<string, int>("GetPayloadById", "Preset");
									preset_combined_path = preset_files[preset_idx];

								}
								else
								{
									string preset_path = Path.Combine(PlatformStreamingAssetsHelper.GetPath(PlatformStreamingAssetsHelper.Location.Common), "CharacterPresets");
									if (System.IO.Directory.Exists(preset_path))
									{
										preset_combined_path = Path.Combine(preset_path, "CharacterPreset000.txt");
									}
								}

								m_is_allowing_prefab_changes = true;
								CharacterState.WriteCharacterStateToFile(m_character_state, preset_combined_path);
							}

							if (InputSys.Global().Debug_GetKeyHit(DORNEMEXKeyCode.L))
							{
								m_working_on_driver_characters = true;
								repopulate_presets();
							}
						}

						break;
					// Color picker mode. Accept and cancel step the picker, and input returns to
					// MAIN_MODE only once the screen reports PickColorDone. Up and down change the
					// color live on the character.
					case CCHState.COLOR_PICKER:
						{
							if (m_input_state.ACCEPT_BTN)
							{
								ClearInput();
								yield return m_screen.DoAction("PickColorAcceptButton");
								m_screen.DoImmediateAction("PickColorUpdateColor");
								show_appropriate_options_and_update_character();
								m_copy_outfit_texture_next_frame = true;

								if (m_screen.GetValue<bool>("PickColorDone"))
								{
									m_state = CCHState.MAIN_MODE;
									determine_button_prompts(m_state);
								}
							}
							else if (m_input_state.CANCEL_BTN)
							{
								ClearInput();
								yield return m_screen.DoAction("PickColorBackButton");
								m_screen.DoImmediateAction("PickColorUpdateColor");
								show_appropriate_options_and_update_character();
								m_copy_outfit_texture_next_frame = true;

								if (m_screen.GetValue<bool>("PickColorDone"))
								{
									m_state = CCHState.MAIN_MODE;
									determine_button_prompts(m_state);
								}
							}
							else if (m_input_state.UP)
							{
								m_screen.DoImmediateAction("PickColorUp");
								m_screen.DoImmediateAction("PickColorUpdateColor");
								show_appropriate_options_and_update_character();
								m_copy_outfit_texture_next_frame = true;
							}
							else if (m_input_state.DOWN)
							{
								m_screen.DoImmediateAction("PickColorDown");
								m_screen.DoImmediateAction("PickColorUpdateColor");
								show_appropriate_options_and_update_character();
								m_copy_outfit_texture_next_frame = true;
							}
						}
						break;
					// Decal picker mode. Accept or cancel returns to MAIN_MODE at once. Up and
					// down save the decal slot as they move. The bumpers cycle decal sets only
					// when there is more than one.
					case CCHState.DECAL_PICKER:
						{
							if (m_input_state.ACCEPT_BTN)
							{
								ClearInput();
								yield return m_screen.DoAction("AcceptDecalSelect");
								show_appropriate_options_and_update_character();
								m_state = CCHState.MAIN_MODE;
								determine_button_prompts(m_state);
							}
							else if (m_input_state.CANCEL_BTN)
							{
								ClearInput();
								yield return m_screen.DoAction("CancelDecalSelect");
								show_appropriate_options_and_update_character();
								m_copy_outfit_texture_next_frame = true;
								m_state = CCHState.MAIN_MODE;
								determine_button_prompts(m_state);
							}
							else if (m_input_state.UP)
							{
								m_screen.DoImmediateAction("PickDecalUp");
								m_screen.DoImmediateAction("SaveDecalSlot");
								show_appropriate_options_and_update_character();
								m_copy_outfit_texture_next_frame = true;
							}
							else if (m_input_state.DOWN)
							{
								m_screen.DoImmediateAction("PickDecalDown");
								m_screen.DoImmediateAction("SaveDecalSlot");
								show_appropriate_options_and_update_character();
								m_copy_outfit_texture_next_frame = true;
							}
							else if (m_input_state.RIGHT_BUMPER)
							{
								if (PaintKitCarTextureBuilder.Instance.GetTotalDecalSets() > 1)
								{
									m_screen.DoImmediateAction("NextDecalSet");
								}
							}
							else if (m_input_state.LEFT_BUMPER)
							{
								if (PaintKitCarTextureBuilder.Instance.GetTotalDecalSets() > 1)
								{
									m_screen.DoImmediateAction("PrevDecalSet");
								}
							}

						}
						break;
				}
				// Analog zoom and rotation run only while the edit character exists.
				if (get_character_edit_instance() != null && get_character_edit_instance().GetGameObject() != null)
				{
					IPlayerControls controls = InputSys.Global().GetPlayerControls(HumanPlayerIndexUnity.PLAYER_CHAR);
					IGameControllerState state = controls.GetGameControllerState();
					if (!m_save_outfit_after_transition_off)
					{

						// Automatic zoom eases from zoom_from_amt at zoom_t = 0.375 to
						// desired_zoom_amt at zoom_t = 0. Halfway through, zoom_t / 0.375 = 0.5,
						// which gives the midpoint of the two.
						if (auto_zoom)
						{
							if (zoom_t > 0)
							{
								zoom_t -= Time.deltaTime;
								if (zoom_t < 0)
								{
									active_zoom_amt = desired_zoom_amt;
									zoom_t = 0;
									auto_zoom = false;
								}
								else
								{
									active_zoom_amt = Mathf.SmoothStep(desired_zoom_amt, zoom_from_amt, zoom_t / TIME_OF_FORCE_ROTATE);
								}
								m_camera_animator.Play(normal_anim, 0, active_zoom_amt);
							}
						}
						else
						{
							float zoom = state.GetAnalog(GameAnalogControlType.UI_ZOOM_IN_OUT);
							// Stick values within 0.3 of center are ignored. Beyond that, full
							// deflection moves the zoom by 0.01 per frame, clamped to 0..1, the
							// range of the animation's normalized time.
							if (Mathf.Abs(zoom) > 0.3f)
							{
								active_zoom_amt += (zoom * -.01f);
								if (active_zoom_amt > 1)
								{
									active_zoom_amt = 1.0f;
								}
								if (active_zoom_amt < 0)
								{
									active_zoom_amt = 0;
								}
								m_camera_animator.Play(normal_anim, 0, active_zoom_amt);
							}
						}

						// Smoothed turn started by change_camera_state. Progress runs from 0 to 1
						// as m_y_rot_t counts down, is eased by SmoothStep and blends the raw
						// start and end angles, for example 353 to 173 over 0.375 seconds. Stick
						// rotation is ignored while the turn runs.
						if (m_y_rot_t > 0)
						{
							m_y_rot_t -= Time.deltaTime;
							if (m_y_rot_t < 0)
							{
								m_y_rot_t = 0;
							}
							force_character_rotation(Mathf.Lerp(m_y_rotation_start, m_y_rotation_end, Mathf.SmoothStep(0, 1.0f, (TIME_OF_FORCE_ROTATE - m_y_rot_t) / TIME_OF_FORCE_ROTATE)));
						}
						else
						{

							float rotate = state.GetAnalog(GameAnalogControlType.UI_ROTATE_LEFT_RIGHT);
							// Full deflection turns 100 degrees per second, and the result is
							// wrapped into 0..360.
							if (Mathf.Abs(rotate) > 0.3f)
							{
								Vector3 degs = m_character_rotater_object.transform.localEulerAngles;
								degs.y += rotate * Time.deltaTime * -100f; //-100.0f used to make this rotate in the other direction
								if (degs.y > 360.0f)
								{
									degs.y -= 360.0f;
								}
								if (degs.y < 0)
								{
									degs.y += 360.0f;
								}
								m_character_rotater_object.transform.localEulerAngles = degs;
							}
						}
						// The pivot follows the zoom every frame, including during automatic
						// zooms.
						adjust_our_pivot();
					}
				}
				ClearInput();
				yield return null;
			}
		}

		/// <summary>
		/// Main mode shows the exit button for the current mode, Cancel outside career and Alt1 in
		/// career; both pickers show Cancel.
		/// </summary>
		void determine_button_prompts(CCHState given_state)
		{
			switch (given_state)
			{
				case CCHState.MAIN_MODE:
					m_screen.DoImmediateAction("ShowCancelButton", !m_is_career);
					m_screen.DoImmediateAction("ShowAlt1Button", m_is_career);
					break;
				case CCHState.COLOR_PICKER:
				case CCHState.DECAL_PICKER:
					m_screen.DoImmediateAction("ShowCancelButton", true);
					m_screen.DoImmediateAction("ShowAlt1Button", false);
					break;
			}
		}
		#endregion
		#region Camera Animations
		/// <summary>
		/// Resets every trigger collected at setup; does nothing before the animator has been
		/// assigned.
		/// </summary>
		void clear_cam_animator_triggers()
		{
			if (m_camera_animator != null)
			{
				for (int ii = 0; ii < m_render_cam_animator_triggers.Count; ++ii)
				{
					m_camera_animator.ResetTrigger(m_render_cam_animator_triggers[ii]);
				}
			}
		}

		/// <summary>
		/// State of the smoothed turn: start and end angles, and the time left, counting down from
		/// TIME_OF_FORCE_ROTATE.
		/// </summary>
		float m_y_rotation_start = 0;
		float m_y_rotation_end = 0;
		float m_y_rot_t = 0;
		/// <summary>
		/// Only starts the turn; mach_update carries it out over the following frames.
		/// </summary>
		void smooth_force_character_rotation(float y_rot)
		{
			Vector3 degs = m_character_rotater_object.transform.localEulerAngles;
			m_y_rotation_start = degs.y;
			m_y_rotation_end = y_rot;
			m_y_rot_t = TIME_OF_FORCE_ROTATE;
		}
		/// <summary>
		/// Sets the angle at once and re-applies the pivot.
		/// </summary>
		void force_character_rotation(float y_rot)
		{
			Vector3 degs = m_character_rotater_object.transform.localEulerAngles;
			degs.y = y_rot;
			m_character_rotater_object.transform.localEulerAngles = degs;
			adjust_our_pivot();
		}
		/// <summary>
		/// Immediate mode records the target and stops any automatic zoom, but does not move the
		/// camera; callers set active_zoom_amt themselves. Otherwise an automatic zoom starts from
		/// the current zoom.
		/// </summary>
		void set_zoom_level(float zoom_amt, bool immediate)
		{
			desired_zoom_amt = zoom_amt;
			if (immediate)
			{
				auto_zoom = false;
				zoom_from_amt = zoom_amt;
				zoom_t = 0;
			}
			else
			{
				auto_zoom = true;
				zoom_from_amt = active_zoom_amt;
				zoom_t = TIME_OF_FORCE_ROTATE;
			}
		}

		/// <summary>
		/// Does nothing when the framing is unchanged, so cursor moves within one framing do not
		/// restart the turn. Otherwise it clears triggers and starts a turn and a zoom toward the
		/// new framing's angle and distance.
		/// </summary>
		void change_camera_state(CCCameraAnimState new_state)
		{
			if (m_camera_state != new_state)
			{
				m_camera_state = new_state;
				clear_cam_animator_triggers();

				switch (m_camera_state)
				{
					case CCCameraAnimState.FULL_BODY_VIEW:
						smooth_force_character_rotation(DRIVER_ROTATION_STRAIGHT_AHEAD);
						set_zoom_level(BODY_VIEW_DISTANCE, false);
						break;
					case CCCameraAnimState.PRESET_SELECT_VIEW:
						smooth_force_character_rotation(DRIVER_ROTATION_STRAIGHT_AHEAD);
						set_zoom_level(NORMAL_VIEW_DISTANCE, false);
						break;
					case CCCameraAnimState.CHEST_VIEW:
						smooth_force_character_rotation(DRIVER_ROTATION_STRAIGHT_AHEAD);
						set_zoom_level(CHEST_VIEW_DISTANCE, false);

						break;
					case CCCameraAnimState.BACK_VIEW:
						smooth_force_character_rotation(DRIVER_ROTATION_BACK);
						set_zoom_level(CHEST_VIEW_DISTANCE, false);
						break;
					case CCCameraAnimState.RIGHT_SHOULDER_VIEW:
						smooth_force_character_rotation(DRIVER_ROTATION_RIGHT_SHOULDER);
						set_zoom_level(SHOULDER_VIEW_DISTANCE, false);
						break;
					case CCCameraAnimState.LEFT_SHOULDER_VIEW:
						smooth_force_character_rotation(DRIVER_ROTATION_LEFT_SHOULDER);
						set_zoom_level(SHOULDER_VIEW_DISTANCE, false);
						break;
					case CCCameraAnimState.REGULAR_ROTATE_FORWARD_VIEW:
						smooth_force_character_rotation(DRIVER_ROTATION_STRAIGHT_AHEAD);
						set_zoom_level(NORMAL_VIEW_DISTANCE, false);
						break;
					case CCCameraAnimState.REGULAR_VIEW:
						smooth_force_character_rotation(DRIVER_ROTATION_STRAIGHT_AHEAD);
						set_zoom_level(NORMAL_VIEW_DISTANCE, false);
						break;
					case CCCameraAnimState.FACE_VIEW:
						smooth_force_character_rotation(DRIVER_ROTATION_STRAIGHT_AHEAD);
						set_zoom_level(FACE_VIEW_DISTANCE, false);
						break;
					case CCCameraAnimState.HAIR_AND_NOSE_VIEW:
						smooth_force_character_rotation(DRIVER_ROTATION_SHOW_HAIR);
						set_zoom_level(FACE_VIEW_DISTANCE, false);
						break;
				}
				adjust_our_pivot();
			}
		}
		/// <summary>
		/// Picks a framing from the page number, then lets specific decal rows override it. Page 5
		/// with "  Back" selected gives BACK_VIEW; page 5 on any other row gives
		/// REGULAR_ROTATE_FORWARD_VIEW.
		/// </summary>
		void animate_camera()
		{
			CCCameraAnimState c = CCCameraAnimState.REGULAR_VIEW;

			switch (m_screen.GetValue<int>("GetPage"))
			{
				case 1://Head
				case 3://Outfit Color
				case 4://Outfit Hat
					c = CCCameraAnimState.HAIR_AND_NOSE_VIEW;
					break;
				case 2://Face
					c = CCCameraAnimState.FACE_VIEW;
					break;
				case 6://Body Shape
					c = CCCameraAnimState.FULL_BODY_VIEW;
					break;
				case 5://Decal
					c = CCCameraAnimState.REGULAR_ROTATE_FORWARD_VIEW;
					break;
				case 0://Main
				default:
					break;
			}

			// Ids with two leading spaces must be compared exactly as the screen reports them.
			switch (m_screen.GetValue<string>("CurrentSelection"))
			{
				case "Preset":
					change_camera_state(CCCameraAnimState.PRESET_SELECT_VIEW);
					break;
				case "  Chest":
					change_camera_state(CCCameraAnimState.CHEST_VIEW);
					break;
				case "  Right Shoulder":
					change_camera_state(CCCameraAnimState.RIGHT_SHOULDER_VIEW);
					break;
				case "  Left Shoulder":
					change_camera_state(CCCameraAnimState.LEFT_SHOULDER_VIEW);
					break;
				case "  Back":
					change_camera_state(CCCameraAnimState.BACK_VIEW);
					break;
				default:
					change_camera_state(c);
					break;
			}

		}
		#endregion

		#region Move To Helper Class

		/// <summary>
		/// Rows whose accept opens the color picker, matched on the exact id including leading
		/// spaces.
		/// </summary>
		bool is_color_picker()
		{
			string cur_id = m_screen.GetValue<string>("CurrentSelection");
			return (cur_id == "Eye Brow Color"
				|| cur_id == "Eye Color"
				|| cur_id == "Facial Hair Color"
				|| cur_id == "  Color"
				|| cur_id == "Skin Tone"
				|| cur_id == "Outfit Color 1"
				|| cur_id == "Outfit Color 2"
				|| cur_id == "Outfit Color 3"
				|| cur_id == "Hat Color 1"
				|| cur_id == "Hat Color 2"
				|| cur_id == "Hat Color 3");
		}
		/// <summary>
		/// Rows whose accept opens the decal picker.
		/// </summary>
		bool is_decal_picker()
		{
			string cur_id = m_screen.GetValue<string>("CurrentSelection");
			return (cur_id == "  Chest"
				|| cur_id == "  Right Shoulder"
				|| cur_id == "  Left Shoulder"
				|| cur_id == "  Back"
				|| cur_id == "  Hat Decal");
		}

		bool is_name_entry()
		{
			string cur_id = m_screen.GetValue<string>("CurrentSelection");
			return (cur_id == "FirstName" || cur_id == "LastName");
		}


		/// <summary>
		/// Copies the entered names into career progress; does nothing outside career mode.
		/// </summary>
		IEnumerator store_name()
		{
			ICareerProgress cp = GSProxy.gameState.GetCareerProgress();
			if (cp == null) { yield break; }
			string first_name = m_screen.GetValue<string, string>("GetNameById", "FirstName");
			string last_name = m_screen.GetValue<string, string>("GetNameById", "LastName");
			cp.SetCharacterName(first_name, last_name);
			if (CustomDriverNameBuilder.isInstantiated)
			{
				yield return CustomDriverNameBuilder.Instance.MaybeUpdateDriverName();
			}
		}

		int get_value(string slider)
		{
			return m_screen.GetValue<string, int>("GetPayloadById", slider);
		}

		/// <summary>
		/// Pushes m_character_state into every control, the reverse of
		/// show_appropriate_options_and_update_character. Stored indices are turned into control
		/// selections through the CharacterStateConsts maps, and strength sliders get 5 values. It
		/// ends by re-applying the five shape pairs so the blendshape arrays match the controls.
		/// </summary>
		void initialize_list_options()
		{
			int page = m_screen.GetValue<int>("GetPage");


			update_slider("Body Shape", get_body_shape_count(), CharacterStateConsts.convert_array_idx_to_selection(m_character_state.GetSelectedBodyShape(), CharacterStateConsts.BodySizeMap));


			update_slider("Body Shape Strength", 5, (int)m_character_state.GetBodyWeight());

			update_switch("  Style", " Style", CharacterManager.CharacterManager.GetOptionCount(MatMainAndSubCategory.MSC_HAIR_STYLE), CharacterStateConsts.convert_array_idx_to_selection(get_character_state().HairStyleIdx, CharacterStateConsts.HAIR_STYLES), CharacterStateConsts.HAIR_STYLES);

			// OutfitMatIdx is used directly as the selection with no map, matching how it is read
			// back.
			update_slider("Outfit Style", PaintKitCarTextureBuilder.Instance.GetOutfitStyleCount(), get_character_state().OutfitMatIdx);

			update_switch("Outfit Hat", "  Shape", m_character_edit_instance.GetHatCount(), CharacterStateConsts.convert_array_idx_to_selection(get_character_state().HatStyleIdx, CharacterStateConsts.HAT_MODELS), CharacterStateConsts.HAT_MODELS);

			update_switch("Hat Pinstripe", "  Style", PaintKitCarTextureBuilder.Instance.GetHatStyleCount(), CharacterStateConsts.convert_array_idx_to_selection(get_character_state().HatMatIdx, CharacterStateConsts.HAT_PINSTRIPES), CharacterStateConsts.HAT_PINSTRIPES);

			update_switch("Outfit Glasses", "  Frames", get_character_edit_instance().GetGlassesCount(), CharacterStateConsts.convert_array_idx_to_selection(get_character_state().GlassesIdx, CharacterStateConsts.GLASSES_FRAMES), CharacterStateConsts.GLASSES_FRAMES);

			update_switch("Outfit Lenses", "  Lenses", get_character_edit_instance().GetLensesCount(), CharacterStateConsts.convert_array_idx_to_selection(get_character_state().LensesIdx, CharacterStateConsts.GLASSES_LENSES), CharacterStateConsts.GLASSES_LENSES);

			update_colorpicker("  Color", get_character_state().HairColor);

			// With no preset files, the Preset row is hidden.
			if (preset_files.Length > 0)
			{
				update_slider("Preset", preset_files.Length, 0);
			}
			else
			{
				m_screen.DoImmediateAction("HidePresets");
			}

			update_switch("Head Shape", "  Shape", get_head_shape_count(), CharacterStateConsts.convert_array_idx_to_selection(m_character_state.GetSelectedHeadShape(), CharacterStateConsts.HEAD_SHAPES), CharacterStateConsts.HEAD_SHAPES);



			update_slider("Head Shape Strength", 5, (int)m_character_state.GetHeadWeight());

			m_screen.DoImmediateAction("ShowFacialHair");
			update_switch("Facial Hair Style", "  Style", CharacterManager.CharacterManager.GetOptionCount(MatMainAndSubCategory.MSC_FACIAL_HAIR_STYLE), CharacterStateConsts.convert_array_idx_to_selection(get_character_state().FacialHairStyleIdx, CharacterStateConsts.FACIAL_HAIRS), CharacterStateConsts.FACIAL_HAIRS);
			update_colorpicker("Facial Hair Color", get_character_state().FacialHairColor);

			// Facial hair style 0 hides the facial hair color row.
			if (get_character_state().FacialHairStyleIdx == 0)
			{
				m_screen.DoImmediateAction("HideFacialHairColor");
			}
			else
			{
				m_screen.DoImmediateAction("ShowFacialHairColor");
			}
			update_switch("Eye Brow Shape", "  Shape", CharacterManager.CharacterManager.GetOptionCount(MatMainAndSubCategory.MSC_EYEBROW_STYLE), CharacterStateConsts.convert_array_idx_to_selection(get_character_state().EyebrowStyleIdx, CharacterStateConsts.EYE_BROWS), CharacterStateConsts.EYE_BROWS);
			update_colorpicker("Eye Brow Color", get_character_state().EyebrowColor);

			update_colorpicker("Skin Tone", get_character_state().SkinTone);
			update_switch("Skin Complexion", "  Apperance", CharacterManager.CharacterManager.GetOptionCount(MatMainAndSubCategory.MSC_SKIN), CharacterStateConsts.convert_array_idx_to_selection(get_character_state().SkinMatIdx, CharacterStateConsts.SKIN_COMPLEXIONS), CharacterStateConsts.SKIN_COMPLEXIONS);

			update_slider("Nose Shape", get_nose_shape_count(), CharacterStateConsts.convert_array_idx_to_selection(m_character_state.GetSelectedNoseShape(), CharacterStateConsts.NoseShapeMap));
			update_slider("Nose Shape Strength", 5, (int)m_character_state.GetNoseWeight());

			update_slider("Mouth Shape", get_mouth_shape_count(), CharacterStateConsts.convert_array_idx_to_selection(m_character_state.GetSelectedMouthShape(), CharacterStateConsts.MouthSizeMap));

			update_slider("Mouth Shape Strength", 5, (int)m_character_state.GetMouthWeight());

			update_slider("Eye Shape", get_eye_shape_count(), CharacterStateConsts.convert_array_idx_to_selection(m_character_state.GetSelectedEyeShape(), CharacterStateConsts.EyeShapeMap));
			update_slider("Eye Shape Strength", 5, (int)m_character_state.GetEyeWeight());
			update_colorpicker("Eye Color", get_character_state().EyeColor);

			update_value("  Nostril", (int)m_character_state.GetNostrilStrength());
			update_value("  Bridge", (int)m_character_state.GetNoseBridgeStrength());
			update_value("Chin Width", (int)m_character_state.GetChinWidthStength());
			update_value("Chin Length", (int)m_character_state.GetChinLengthStength());

			update_value("Eye In/Out", m_character_state.EyePosSliderX);
			update_value("Eye Up/Down", m_character_state.EyePosSliderY);
			update_value("Nose Up/Down", m_character_state.NosePosSliderY);
			update_value("Nose Front/Back", m_character_state.NosePosSliderZ);
			update_value("Mouth In/Out", m_character_state.MouthPosSliderX);
			update_value("Mouth Up/Down", m_character_state.MouthPosSliderY);

			if (page == 5) // DON'T WANT THESE TO BE DISPLAYED ON CAREER CHARACTER PREVIEWS
			{
				// Glasses index 0 hides the lenses row.
				if (m_character_state.GlassesIdx == 0)
				{
					m_screen.DoImmediateAction("HideGlassesLenses");
				}
				else
				{
					m_screen.DoImmediateAction("ShowGlassesLenses");
				}
			}
			else
			{
				m_screen.DoImmediateAction("HideGlassesLenses");
			}

			update_colorpicker("Outfit Color 1", m_character_state.OutfitColor1);
			update_colorpicker("Outfit Color 2", m_character_state.OutfitColor2);
			update_colorpicker("Outfit Color 3", m_character_state.OutfitColor3);
			update_colorpicker("Hat Color 1", m_character_state.HatColor1);
			update_colorpicker("Hat Color 2", m_character_state.HatColor2);
			update_colorpicker("Hat Color 3", m_character_state.HatColor3);

			// Each decal row gets the state's decal entry for its outfit group.
			m_screen.DoImmediateAction("SetSFDById", new Common_CharacterCreator.SFDValueSetter("  Chest", m_character_state.decals[(int)PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.CHEST]));

			m_screen.DoImmediateAction("SetSFDById", new Common_CharacterCreator.SFDValueSetter("  Right Shoulder", m_character_state.decals[(int)PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.R_SHOULDER]));
			m_screen.DoImmediateAction("SetSFDById", new Common_CharacterCreator.SFDValueSetter("  Left Shoulder", m_character_state.decals[(int)PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.L_SHOULDER]));
			m_screen.DoImmediateAction("SetSFDById", new Common_CharacterCreator.SFDValueSetter("  Back", m_character_state.decals[(int)PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.BACK]));
			m_screen.DoImmediateAction("SetSFDById", new Common_CharacterCreator.SFDValueSetter("  Hat Decal", m_character_state.decals[(int)PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.HAT]));

			do_shape_change("Body Shape", "Body Shape Strength", CharacterStateConsts.BodySizeMap, set_body_shape);
			do_shape_change("Head Shape", "Head Shape Strength", CharacterStateConsts.HEAD_SHAPES, set_head_shape);
			do_shape_change("Nose Shape", "Nose Shape Strength", CharacterStateConsts.NoseShapeMap, set_nose_shape);
			do_shape_change("Mouth Shape", "Mouth Shape Strength", CharacterStateConsts.MouthSizeMap, set_mouth_shape);
			do_shape_change("Eye Shape", "Eye Shape Strength", CharacterStateConsts.EyeShapeMap, set_eye_shape);

		}

		/// <summary>
		/// Thin wrappers that send one control's id and values to the screen as setter objects.
		/// </summary>
		void update_slider(string menu_option, int total_values, int cur_value)
		{
			m_screen.DoImmediateAction("SetSliderMaxAndValue", new Common_CharacterCreator.SliderValueSetter(menu_option, total_values, cur_value));
		}

        void update_switch(string menu_option_id, string menu_option_label, int total_values, int cur_value, CC_LabelMapPair[] labels)
        {
            m_screen.DoImmediateAction("UpdateSwitchOptions", new Common_CharacterCreator.SwitchOptionsSetter(menu_option_id, menu_option_label, total_values, cur_value, labels));
        }

        void update_colorpicker(string menu_option, DORNEMEXColorPickerColor cur_value)
		{
			m_screen.DoImmediateAction("SetColorValue", new Common_CharacterCreator.ColorValueSetter(menu_option, cur_value));
		}
		void update_value(string menu_option, int cur_value)
		{
			m_screen.DoImmediateAction("SetValue", new Common_CharacterCreator.SwitchValueSetter(menu_option, cur_value));
		}

		/// <summary>
		/// Turns the shape slider's selection into an index through the map, reads the strength
		/// slider, and passes both to the setter as floats. The two overloads differ only in map
		/// type.
		/// </summary>
		void do_shape_change(string shape_id, string strength_id, int[] array_to_map, System.Action<float, float> set_shape)
		{
			int map_idx = CharacterStateConsts.convert_selection_to_array_idx(m_screen.GetValue<string, int>("GetPayloadById", shape_id), array_to_map);
			int strength = m_screen.GetValue<string, int>("GetPayloadById", strength_id);
			set_shape((float)map_idx, (float)strength);
		}
		void do_shape_change(string shape_id, string strength_id, CC_LabelMapPair[] array_to_map, System.Action<float, float> set_shape)
		{
			int map_idx = CharacterStateConsts.convert_selection_to_array_idx(m_screen.GetValue<string, int>("GetPayloadById", shape_id), array_to_map);
			int strength = m_screen.GetValue<string, int>("GetPayloadById", strength_id);
			set_shape((float)map_idx, (float)strength);
		}
		/// <summary>
		/// Shows name entry only in career mode, fills the fields from first_name and last_name,
		/// and writes those names back to career progress.
		/// </summary>
		IEnumerator set_up_name_entry()
		{
			ICareerProgress cp = GSProxy.gameState.GetCareerProgress();
			m_screen.DoImmediateAction("ShowNameEntry", cp != null);
			if (cp == null) { yield break; }

			m_screen.DoImmediateAction("SetName", new NamePacket("FirstName", first_name));
			m_screen.DoImmediateAction("SetName", new NamePacket("LastName", last_name));
			cp.SetCharacterName(first_name, last_name);

			if (CustomDriverNameBuilder.isInstantiated)
			{
				yield return CustomDriverNameBuilder.Instance.MaybeUpdateDriverName();
			}
		}

		/// <summary>
		/// Returns null when the screen has no decal for the control; otherwise a new
		/// SpriteFinderData built from the screen's.
		/// </summary>
		PaintKitCarTextureBuilder.SpriteFinderData get_sfd(string control_id)
		{
			PaintKitCarTextureBuilder.SpriteFinderData sfd = m_screen.GetValue<string, PaintKitCarTextureBuilder.SpriteFinderData>("GetSFDById", control_id);
			return sfd == null ? null : new PaintKitCarTextureBuilder.SpriteFinderData(sfd);
		}

		/// <summary>
		/// Reads every control back into m_character_state and updates row visibility: facial hair
		/// color on page 1, lenses on page 5. It then rebuilds the character and applies the outfit
		/// override.
		/// </summary>
		void show_appropriate_options_and_update_character()
		{
			int page = m_screen.GetValue<int>("GetPage");

			do_shape_change("Body Shape", "Body Shape Strength", CharacterStateConsts.BodySizeMap, set_body_shape);

			get_character_state().HairStyleIdx = CharacterStateConsts.convert_selection_to_array_idx(get_value("  Style"), CharacterStateConsts.HAIR_STYLES);
			get_character_state().HairColor = m_screen.GetValue<string, DORNEMEXColorPickerColor>("GetColorById", "  Color");


			do_shape_change("Head Shape", "Head Shape Strength", CharacterStateConsts.HEAD_SHAPES, set_head_shape);

			get_character_state().FacialHairStyleIdx = CharacterStateConsts.convert_selection_to_array_idx(m_screen.GetValue<string, int>("GetPayloadById", "Facial Hair Style"), CharacterStateConsts.FACIAL_HAIRS);

			if (page == 1)
			{
				if (get_character_state().FacialHairStyleIdx == 0)
				{
					m_screen.DoImmediateAction("HideFacialHairColor");
				}
				else
				{
					m_screen.DoImmediateAction("ShowFacialHairColor");
				}
			}
			else
			{
				// Off page 1, this call hides the facial hair color row.
				m_screen.DoImmediateAction("HideFacialHairColor");
			}


			if (page == 5) // DON'T WANT THESE TO BE DISPLAYED ON CAREER CHARACTER PREVIEWS
			{
				if (m_screen.GetValue<string, int>("GetPayloadById", "Outfit Glasses") == 0)
				{
					m_screen.DoImmediateAction("HideGlassesLenses");
				}
				else
				{
					m_screen.DoImmediateAction("ShowGlassesLenses");
				}
			}

		
			get_character_state().FacialHairColor = m_screen.GetValue<string, DORNEMEXColorPickerColor>("GetColorById", "Facial Hair Color");

			get_character_state().EyebrowStyleIdx = CharacterStateConsts.convert_selection_to_array_idx(m_screen.GetValue<string, int>("GetPayloadById", "Eye Brow Shape"), CharacterStateConsts.EYE_BROWS);
			get_character_state().EyebrowColor = m_screen.GetValue<string, DORNEMEXColorPickerColor>("GetColorById", "Eye Brow Color");

			get_character_state().SkinTone = m_screen.GetValue<string, DORNEMEXColorPickerColor>("GetColorById", "Skin Tone");
			get_character_state().SkinMatIdx = CharacterStateConsts.convert_selection_to_array_idx(m_screen.GetValue<string, int>("GetPayloadById", "Skin Complexion"), CharacterStateConsts.SKIN_COMPLEXIONS);

			do_shape_change("Nose Shape", "Nose Shape Strength", CharacterStateConsts.NoseShapeMap, set_nose_shape);

			// Nostril, bridge and chin controls are signed; update_double_blend_shape splits each
			// one into an in and an out blendshape.
			update_double_blend_shape(get_value("  Nostril"), BlendShapeType.BST_NOSE_NOSTRIL_IN, BlendShapeType.BST_NOSE_NOSTRIL_OUT);
			update_double_blend_shape(get_value("  Bridge"), BlendShapeType.BST_NOSE_BRIDGE_IN, BlendShapeType.BST_NOSE_BRIDGE_OUT);

			do_shape_change("Mouth Shape", "Mouth Shape Strength", CharacterStateConsts.MouthSizeMap, set_mouth_shape);

			update_double_blend_shape(get_value("Chin Width"), BlendShapeType.BST_CHIN_WIDTH_IN, BlendShapeType.BST_CHIN_WIDTH_OUT);
			update_double_blend_shape(get_value("Chin Length"), BlendShapeType.BST_CHIN_LENGTH_IN, BlendShapeType.BST_CHIN_LENGTH_OUT);

			do_shape_change("Eye Shape", "Eye Shape Strength", CharacterStateConsts.EyeShapeMap, set_eye_shape);

			get_character_state().EyeColor = m_screen.GetValue<string, DORNEMEXColorPickerColor>("GetColorById", "Eye Color");

			CharacterState cs = get_character_state();
			cs.EyePosSliderX = m_screen.GetValue<string, int>("GetPayloadById", "Eye In/Out");
			cs.EyePosSliderY = m_screen.GetValue<string, int>("GetPayloadById", "Eye Up/Down");
			cs.NosePosSliderY = m_screen.GetValue<string, int>("GetPayloadById", "Nose Up/Down");
			cs.NosePosSliderZ = m_screen.GetValue<string, int>("GetPayloadById", "Nose Front/Back");
			cs.MouthPosSliderX = m_screen.GetValue<string, int>("GetPayloadById", "Mouth In/Out");
			cs.MouthPosSliderY = m_screen.GetValue<string, int>("GetPayloadById", "Mouth Up/Down");



			// Outfit style and glasses below are stored as raw slider values with no map.
			get_character_state().OutfitMatIdx = get_value("Outfit Style");

			get_character_state().HatStyleIdx = CharacterStateConsts.convert_selection_to_array_idx(get_value("Outfit Hat"), CharacterStateConsts.HAT_MODELS);
			get_character_state().HatMatIdx = CharacterStateConsts.convert_selection_to_array_idx(get_value("Hat Pinstripe"), CharacterStateConsts.HAT_PINSTRIPES);

			get_character_state().decals[(int)PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.CHEST] = get_sfd("  Chest");
			get_character_state().decals[(int)PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.R_SHOULDER] = get_sfd("  Right Shoulder");
			get_character_state().decals[(int)PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.L_SHOULDER] = get_sfd("  Left Shoulder");
			get_character_state().decals[(int)PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.BACK] = get_sfd("  Back");
			get_character_state().decals[(int)PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.HAT] = get_sfd("  Hat Decal");

			get_character_state().OutfitColor1 = m_screen.GetValue<string, DORNEMEXColorPickerColor>("GetColorById", "Outfit Color 1");
			get_character_state().OutfitColor2 = m_screen.GetValue<string, DORNEMEXColorPickerColor>("GetColorById", "Outfit Color 2");
			get_character_state().OutfitColor3 = m_screen.GetValue<string, DORNEMEXColorPickerColor>("GetColorById", "Outfit Color 3");
			get_character_state().HatColor1 = m_screen.GetValue<string, DORNEMEXColorPickerColor>("GetColorById", "Hat Color 1");
			get_character_state().HatColor2 = m_screen.GetValue<string, DORNEMEXColorPickerColor>("GetColorById", "Hat Color 2");
			get_character_state().HatColor3 = m_screen.GetValue<string, DORNEMEXColorPickerColor>("GetColorById", "Hat Color 3");


			get_character_state().GlassesIdx = get_value("Outfit Glasses");
			get_character_state().LensesIdx = get_value("Outfit Lenses");

			// Each update_double_blend_shape call above also rebuilds the character; this call
			// applies the complete state.
			get_character_edit_instance().UpdateCharacter(get_character_state());
			m_screen.DoImmediateAction("SetOutfitOverride");
		}

		void update_double_blend_shape(float val, BlendShapeType lower_type, BlendShapeType upper_type)
		{
			update_double_blendshape_helper(get_character_state().BlendshapeVals, val, (int)lower_type, (int)upper_type);
		}
		
		void update_body_double_blend_shape(float val, BlendShapeBodyType lower_type, BlendShapeBodyType upper_type)
		{
			update_double_blendshape_helper(get_character_state().BodyBlendshapeVals, val, (int)lower_type, (int)upper_type);
		}

		/// <summary>
		/// Splits a signed value into two non-negative blendshape weights, truncated to int. -3
		/// gives lower 3 and upper 0; 2 gives lower 0 and upper 2; 0 clears both. The character is
		/// then rebuilt.
		/// </summary>
		void update_double_blendshape_helper(float[] blendshapes, float val, int lower_blend_shape_idx, int upper_blend_shape_idx)
		{
			blendshapes[lower_blend_shape_idx] = val < 0 ? -1 * (int)val : 0;
			blendshapes[upper_blend_shape_idx] = val > 0 ? (int)val : 0;
			get_character_edit_instance().UpdateCharacter(get_character_state());
		}

		//Head Shapes Area ------------------------------------
		int get_head_shape_count()
		{
			return 6;
		}

		/// <summary>
		/// Sets indices start to end inclusive, treating shape as 1-based. Shape 2 over 0..5 puts
		/// strength at index 1 and zero elsewhere; shape 0 clears them all.
		/// </summary>
		void adjust_blendshapes(float[] blendshapevals, int start_offset, int end_offset, float shape, float strength)
		{
			int ctr = 0;
			for (int i = start_offset; i <= end_offset; ++i)
			{
				ctr++;
				blendshapevals[i] = (shape == ctr) ? strength : 0;
			}
		}

		/// <summary>
		/// Writes indices 0..5 of the face blendshapes and the same range of the hair blendshapes,
		/// so the hair follows the head shape.
		/// </summary>
		void set_head_shape(float shape, float strength)
		{
			CharacterState cr = get_character_state();
			adjust_blendshapes(cr.BlendshapeVals, 0, 5, shape, strength);
			adjust_blendshapes(cr.HairBlendshapeVals, get_hair_blendshape_idx(0), get_hair_blendshape_idx(5), shape, strength);
		}

		int get_body_shape_count()
		{
			return 6;
		}
		/// <summary>
		/// Shapes 1 to 6 each select one body blendshape and 0 clears them all; the neck follows
		/// through set_neck_shape.
		/// </summary>
		void set_body_shape(float shape, float strength)
		{
			CharacterState cr = get_character_state();
			cr.BodyBlendshapeVals[(int)BlendShapeBodyType.BSBT_BODY_SHAPE_MASC_MEDIUM] = shape == 1 ? strength : 0;
			cr.BodyBlendshapeVals[(int)BlendShapeBodyType.BSBT_BODY_SHAPE_MASC_LARGE] = shape == 2 ? strength : 0;
			cr.BodyBlendshapeVals[(int)BlendShapeBodyType.BSBT_BODY_SHAPE_MASC_SMALL] = shape == 3 ? strength : 0;
			cr.BodyBlendshapeVals[(int)BlendShapeBodyType.BSBT_BODY_SHAPE_FEMME_MEDIUM] = shape == 4 ? strength : 0;
			cr.BodyBlendshapeVals[(int)BlendShapeBodyType.BSBT_BODY_SHAPE_FEMME_LARGE] = shape == 5 ? strength : 0;
			cr.BodyBlendshapeVals[(int)BlendShapeBodyType.BSBT_BODY_SHAPE_FEMME_SMALL] = shape == 6 ? strength : 0;
			
			// NECK
			set_neck_shape( shape, strength);
		}
		
		/// <summary>
		/// Shapes 1 to 3 use the large neck and 4 to 6 the small one, both at the body strength; 0
		/// clears both.
		/// </summary>
		void set_neck_shape(float shape, float strength)
		{
			CharacterState cr = get_character_state();
			cr.BlendshapeVals[(int)BlendShapeType.BST_NECK_LARGE] = ( shape == 1 || shape == 2 || shape == 3 ) ? strength : 0;
			cr.BlendshapeVals[(int)BlendShapeType.BST_NECK_SMALL] = ( shape == 4 || shape == 5 || shape == 6 ) ? strength : 0;
		}

		//Nose Shapes Area ----------------------------------
		int get_nose_shape_count()
		{
			return 6;
		}

		/// <summary>
		/// Same 1-based selection as adjust_blendshapes, over six named nose blendshapes.
		/// </summary>
		void set_nose_shape(float shape, float strength)
		{
			CharacterState cr = get_character_state();
			cr.BlendshapeVals[(int)BlendShapeType.BST_NOSE_SHAPE_00] = shape == 1 ? strength : 0;
			cr.BlendshapeVals[(int)BlendShapeType.BST_NOSE_SHAPE_01] = shape == 2 ? strength : 0;
			cr.BlendshapeVals[(int)BlendShapeType.BST_NOSE_SHAPE_02] = shape == 3 ? strength : 0;
			cr.BlendshapeVals[(int)BlendShapeType.BST_NOSE_SHAPE_03] = shape == 4 ? strength : 0;
			cr.BlendshapeVals[(int)BlendShapeType.BST_NOSE_SHAPE_04] = shape == 5 ? strength : 0;
			cr.BlendshapeVals[(int)BlendShapeType.BST_NOSE_SHAPE_05] = shape == 6 ? strength : 0;
		}

		//Mouth Shapes Area ----------------------------------
		int get_mouth_shape_count()
		{
			return 6;
		}
		/// <summary>
		/// Same 1-based selection over six named mouth blendshapes.
		/// </summary>
		void set_mouth_shape(float shape, float strength)
		{
			CharacterState cr = get_character_state();
			cr.BlendshapeVals[(int)BlendShapeType.BST_MOUTH_SHAPE_00] = shape == 1 ? strength : 0;
			cr.BlendshapeVals[(int)BlendShapeType.BST_MOUTH_SHAPE_01] = shape == 2 ? strength : 0;
			cr.BlendshapeVals[(int)BlendShapeType.BST_MOUTH_SHAPE_02] = shape == 3 ? strength : 0;
			cr.BlendshapeVals[(int)BlendShapeType.BST_MOUTH_SHAPE_03] = shape == 4 ? strength : 0;
			cr.BlendshapeVals[(int)BlendShapeType.BST_MOUTH_SHAPE_04] = shape == 5 ? strength : 0;
			cr.BlendshapeVals[(int)BlendShapeType.BST_MOUTH_SHAPE_05] = shape == 6 ? strength : 0;
		}

		//Eye Shape Area ----------------------------------
		int get_eye_shape_count()
		{
			return 6;
		}

		/// <summary>
		/// Writes six consecutive blendshape slots starting at BST_EYE_SHAPE_00.
		/// </summary>
		void set_eye_shape(float shape, float strength)
		{
			CharacterState cr = get_character_state();
			for (int ii = 0; ii < 6; ++ii)
			{
				// Same 1-based rule as adjust_blendshapes: shape n drives BST_EYE_SHAPE_00 + (n - 1),
				// and shape 0 zeroes all six.
				float val = shape == (ii + 1) ? strength : 0;
				cr.BlendshapeVals[(int)BlendShapeType.BST_EYE_SHAPE_00 + ii] = val;
			}
		}

		/// <summary>
		/// Returns its argument, so hair blendshape indices equal head blendshape indices.
		/// </summary>
		private int get_hair_blendshape_idx(int head_blend_shape_type)
		{
			return head_blend_shape_type;
		}

		#region Character

		/// <summary>
		/// Waits frame by frame until the character manager can provide assets.
		/// </summary>
		IEnumerator wait_for_character_edit_load()
		{
			while (!CharacterManager.CharacterManager.IsReadyToProvideAssets())
			{
				yield return null;
			}
		}

		CharacterState get_character_state()
		{
			return m_character_state;
		}

		ICharacterEditInstance get_character_edit_instance()
		{
			return m_character_edit_instance;
		}


		/// <summary>
		/// Starting state; a loaded preset or a career character replaces it.
		/// </summary>
		void init_character_state()
		{
			m_character_state = new CharacterState(34, 6);
		}

		/// <summary>
		/// Starts unlocked. A valid career character replaces the state, and preset browsing stays
		/// unlocked only if that character is the default one. Names are taken from career progress
		/// when it exists.
		/// </summary>
		void load_career_character()
		{
			m_is_allowing_prefab_changes = true;
			if (CareerCharacterState.IsValid())
			{
				m_character_state = CareerCharacterState.GetCharacterState();


				m_is_allowing_prefab_changes = CareerCharacterState.IsDefaultCharacter();

				DORNEMEX.GameState.CareerProgress cp = (DORNEMEX.GameState.CareerProgress)DORNEMEX.GameState.GSProxy.gameState.GetCareerProgress();
				if (cp != null)
				{
					first_name = cp.GetCharacterFirstName();
					last_name = cp.GetCharacterLastName();
				}
			}
		}


		/// <summary>
		/// Builds the edit character from the current state and parents it to the rotater while
		/// keeping its local transform, so its position is relative to the rotater.
		/// </summary>
		void init_character_edit_instances()
		{
			var cmm = UIGarage.GetGarageUIScript();
			m_character_edit_instance = CharacterManager.CharacterManager.CreateEditCharacter(m_character_state);
			m_character_rotater_object = cmm.GetCharacterCreatorRotaterPlacement();
			m_character_edit_instance.GetGameObject().transform.SetParent(m_character_rotater_object.transform, false);
			adjust_our_pivot();

		}
		#endregion
		#region snapshotting

		/// <summary>
		/// Temporary ARGB32 texture with mipmaps and no depth. It comes from Unity's temporary pool
		/// and must go back through destroy_snapshot_render_texture.
		/// </summary>
		RenderTexture create_snapshot_render_texture(int wid, int hit)
		{
			RenderTextureDescriptor desc = new RenderTextureDescriptor(wid, hit, RenderTextureFormat.ARGB32, 0);
			desc.autoGenerateMips = true;
			desc.depthBufferBits = 0;
			desc.dimension = UnityEngine.Rendering.TextureDimension.Tex2D;
			desc.enableRandomWrite = false;
			desc.useMipMap = true;
			desc.autoGenerateMips = true;
			RenderTexture rt = RenderTexture.GetTemporary(desc);
			return rt;
		}
		/// <summary>
		/// Returns the texture to the pool and clears the caller's reference.
		/// </summary>
		void destroy_snapshot_render_texture(ref RenderTexture rt)
		{
			RenderTexture.ReleaseTemporary(rt);
			rt = null;
		}

		/// <summary>
		/// Turns the character to its setup angle, resets the zoom, waits a frame and freezes
		/// animations. It then renders through a snapshot camera into a temporary texture and reads
		/// it back at end of frame. Columns 98 to 414 get alpha 1 and the rest 0, then the snapshot
		/// is stored with the career state and the camera and texture are released.
		/// </summary>
		IEnumerator take_snapshot()
		{
			//Set rotation to original spot, but keep height etc
			Vector3 character_rotation = m_character_rotater_object.transform.localEulerAngles;
			character_rotation.y = original_rotation_y;
			m_character_rotater_object.transform.localEulerAngles = character_rotation;

			set_zoom_level(NORMAL_VIEW_DISTANCE, true);


			yield return null;

			yield return stop_character_animations();

			Camera cam = instantiate_snapshot_camera();
	
			Texture2D snapshot = CharacterSnapshotCamera.CreateSnapshotTexture(CharacterSnapshotCamera.TextureUsage.SAVE);
            // The render target matches the snapshot size, so the ReadPixels rectangle below
            // covers it exactly.
            RenderTexture rt = create_snapshot_render_texture( snapshot.width, snapshot.height);
			cam.targetTexture = rt;

			// ReadPixels reads from RenderTexture.active, so waiting for end of frame lets the
			// camera finish rendering into it first.
			yield return new WaitForEndOfFrame();

			RenderTexture.active = cam.targetTexture;
			snapshot.ReadPixels(new Rect(0, 0, snapshot.width, snapshot.height ),  0, 0);
			snapshot.Apply();

			var pixels = snapshot.GetPixels();
			for (int i = 0; i < snapshot.height; i++)
			{
				// 512 - 414 = 98 and 512 - 98 = 414, so columns 98 to 414 inclusive stay opaque in
				// every row.
				const int LEFT = 512 - 414;
				const int RIGHT = 512 - 98;

				if (LEFT < RIGHT)
				{
					for (int j = 0; j < snapshot.width; j++)
					{
						if (j >= LEFT && j <= RIGHT)
						{
							pixels[j + i * snapshot.width].a = 1f;
						}
						else
						{
							pixels[j + i * snapshot.width].a = 0f;
						}
					}
				}
			}

			snapshot.SetPixels(pixels);
			snapshot.Apply();
			RenderTexture.active = null;
			CareerCharacterState.SetCharacterSnapshot(snapshot);
			if (rt.IsCreated()) //US93096, occasionally CC save screen if m_rt destroyed, debug area, like we have missed a frame from the last time we checked the state of m_rt
			{
				cam.targetTexture = null;
				destroy_snapshot_render_texture(ref rt);
			}
			// The camera is destroyed whether or not the render texture was released.
			Object.Destroy(cam.gameObject);
		}

		/// <summary>
		/// Restarts the pose, waits a frame, turns the head, waits one second, then sets the
		/// animator speed to 0 so the snapshot catches a still pose. Characters inactive in the
		/// hierarchy are skipped.
		/// </summary>
		IEnumerator stop_character_animations()
		{
			GameObject g = m_character_edit_instance.GetGameObject();
			if (g.activeInHierarchy)
			{
				Animator anim = g.GetComponent<Animator>();
				anim.playbackTime = 0;
				yield return null;
				m_character_edit_instance.TurnHeadSide();
				yield return new WaitForSeconds(1.0f);
				if (anim != null)
				{
					anim.speed = 0;
				}
			}
		}

		/// <summary>
		/// Spawns the snapshot camera prefab and attaches it to the garage photo booth placement.
		/// </summary>
		Camera instantiate_snapshot_camera()
		{
			Camera snapshot_cam = CharacterSnapshotCamera.InstaniateCamPrefab();
			UIGarageScene garage_scene = UIGarage.GetGarageUIScript();
			garage_scene.PhotoBoothAttachCamera(snapshot_cam.transform);
			return snapshot_cam;
		}
		#endregion



		/// <summary>
		/// Result for a plain exit: HA_EXIT with no selection set.
		/// </summary>
		public override Common_CharacterCreatorReturn GetExitValue()
		{
			return new Common_CharacterCreatorReturn(HandlerAction.HA_EXIT);
		}


		/// <summary>
		/// Stores the result and returns true, which mach_update assigns to should_exit.
		/// </summary>
		bool exit_screen(Common_CharacterCreatorReturn.ReturnValue return_value, HandlerAction action_to_exit)
		{
			Common_CharacterCreatorReturn retval = new Common_CharacterCreatorReturn(action_to_exit);
			retval.selection = return_value;

			SetReturnValue(retval);

			return true;
		}

		#endregion
	}
}
#endregion
