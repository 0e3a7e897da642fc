/*
 * Drives the paint kit screen as a per-frame state machine. It first prepares the car view and the
 * texture builder behind a loading screen. Then mach_update reads input and, depending on the
 * current PaintKitState, sends named actions to m_screen and reads values back from it. Colour,
 * decal and series edits mark the car for a texture copy on the next frame. Moving between rows
 * can swing the camera to fixed per-league views of the selected part. Leaving goes through
 * confirmation popups that can save to the memory card, and exit_screen packs the outcome into a
 * Common_PaintKitReturn.
 */
using System.Collections;
using DORNEMEX.GameState;
using DORNEMEX.UI.Screens.Common_LoadingAssets;
using DORNEMEX.UI.PaintKitTextureBuilder;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.Utility;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.Types;
using DORNEMEX.Input;
using DORNEMEX.CarManager;
using UnityEngine;
using DORNEMEX.Globals;


//This handler for the paint kit handles both paint kit mode and the series-and-make-processing 
namespace DORNEMEX.UI.Screens.Common_PaintKit
{
	/// <summary>
	/// One handler serves both standalone paint kit and career mode. m_is_in_career_mode, set from
	/// the sponsor index, picks the back button, the button prompts and the texture builder mode.
	/// </summary>
	public class Common_PaintKitHandler : MachUI.AMachScreenHandler<Common_PaintKitReturn>
	{
		/// <summary>
		/// Each state has its own set of inputs in mach_update, and every sub-state leads back to
		/// MAIN_MODE. determine_button_prompts is called on each change so the shown buttons match
		/// the state.
		/// </summary>
		public enum PaintKitState
		{
			MAIN_MODE,
			PICK_COLOR,
			PICK_DECAL,
			CHANGE_SERIES_AND_MAKE
		}

		/// <summary>
		/// The screen reports one of these through GetSpecialCarCamWanted. set_camera_wanted turns
		/// each into a fixed car rotation and camera pose, and NONE restores the default rotating
		/// view.
		/// </summary>
		public enum CameraViews
		{
			HOOD,
			DECKLID,
			REAR_TV,
			FRONT_WHEEL,
			REAR_WHEEL,
			RIM,
			NUMBER,
			NONE
		}

		/// <summary>
		/// A negative sponsor_idx, such as -1, means standalone paint kit. In that case
		/// m_is_in_career_mode is false, the texture builder later gets PAINT_KIT_ONLY, and leaving
		/// uses Cancel instead of Alt1.
		/// </summary>
		public Common_PaintKitHandler(LeagueType league, CarManager.CarModel car_model, int sponsor_idx, bool make_matches_saved_make, bool put_garage_view_back_on_exit) : base(typeof(Common_PaintKit).ToString(), MachUI.HandlerAction.HA_PRESENT)
		{
			m_league_type = league;
			m_car_model = car_model;
			m_sponsor_idx = sponsor_idx;
			m_make_matches_saved_make = make_matches_saved_make;
			m_put_garage_view_back_on_exit = put_garage_view_back_on_exit;
			m_is_in_career_mode = sponsor_idx >= 0;

			// Starting at NONE means a first wanted view of NONE moves nothing, while any part
			// view moves the camera.
			m_future_cam_rotate_group = CameraViews.NONE;

			m_should_hide_rim_color = league == LeagueType.DIRT;
		}

		/// <summary>
		/// Runs behind the loading screen. The car view and texture builder are made ready before
		/// LoadPaintKit, and the menu is started only after the screen has its parameters and
		/// career flag. show_appropriate_options runs both before and after StartMenu, and the top
		/// row is selected last.
		/// </summary>
		IEnumerator get_screen_ready()
		{ 
			yield return UICar.Instance.GotoPaintKitView();
			yield return PaintKitCarTextureBuilder.Instance.EnablePaintKit(m_league_type, new CarModel[]{m_car_model}, m_sponsor_idx < 0 ? PaintKitCarTextureBuilder.PaintkitMode.PAINT_KIT_ONLY : PaintKitCarTextureBuilder.PaintkitMode.CAREER);
			yield return m_screen.DoAction<CommonPaintKitParams>("LoadPaintKit", new CommonPaintKitParams(m_league_type, m_car_model, m_sponsor_idx));

			m_screen.DoImmediateAction<bool>("GetScreenReady", m_is_in_career_mode);

			show_appropriate_options();
			
			// Sets the starting car rotation for the menu; set_camera_wanted replaces it when a
			// part view is chosen.
			UICar.SetCarRotation(143f, true);

			m_screen.DoImmediateAction("StartMenu");

			show_appropriate_options();

			m_screen.DoImmediateAction("SelectTopSelectable");
		}

		protected override IEnumerator mach_transition_on()
		{
			// The setup coroutine is handed to the loading screen handler rather than run here.
			// DoScreen is awaited, so the lines below run only after that handler has finished.
			Common_LoadingAssetsHandler loading_assets_handler = new Common_LoadingAssetsHandler(get_screen_ready());
			yield return MachUI.MachUIWindowManager.DoScreen(loading_assets_handler);

			// With a career in progress, the freshly loaded kit is saved and written to the memory
			// card before this screen's own transition on.
			if(GSProxy.gameState.GetCareerProgress() != null)
			{
				yield return m_screen.DoAction("SavePaintKit");
				yield return MemCardSystem.Save();
			}

			// Pops every pushed loading indicator, including one pushed as SwitchingMakeOrModel
			// before a vehicle switch.
			LoadingIndicator.PopAllLoad();


			yield return base.mach_transition_on();
		}

		protected override IEnumerator mach_transition_off()
		{
			// The base transition off runs first. Then the texture builder is disabled, and the
			// garage view is restored only if the caller asked for it. Any user zoom is always
			// removed.
			yield return base.mach_transition_off();

			yield return PaintKitCarTextureBuilder.Instance.DisablePaintKit();

			if(m_put_garage_view_back_on_exit)
			{
				UICar.Instance.LeavePaintKitOrCharacterCreatorView();
			}

			UICar.RemoveUsersCustomZoom();
		}

		bool changes_have_been_made()
		{
			// True even with no edits when the make being edited differs from the saved make, so
			// such a vehicle still gets the save prompt.
			return m_screen.GetValue<bool>("HaveMadeChanges") || !m_make_matches_saved_make;
		}

		protected override IEnumerator mach_update()
		{
			// Set only from exit_screen's result, which is always true, so the loop ends after the
			// pass that calls it.
			bool should_exit = false;

			while(!should_exit)
			{
				// Analog rotate and zoom come from the controller state each frame. Buttons come
				// from m_input_state, which is cleared at the end of every pass.
				var pc = InputSys.Global().GetPlayerControls(HumanPlayerIndexUnity.PLAYER_CHAR);
				var state = pc.GetGameControllerState();

				// The copy happens at the top of the pass after the one that set the flag. For
				// example, SelectRight runs in one frame and the texture is copied in the next.
				if(m_update_car_on_next_update)
				{
					PaintKitCarTextureBuilder.Instance.CopyRenderTextureToLiveTexture();
					m_update_car_on_next_update = false;
				}
				
				if(m_state == PaintKitState.MAIN_MODE)
				{
					// Refreshed every frame so the series hint follows the highlighted row.
					m_screen.DoImmediateAction<bool>("ShowSeriesSelectText", m_screen.GetValue<bool>("DoesCurrentSelectionHaveSeriesMakeSelect"));

					// Accept is routed by what the highlighted row holds, checked in this order:
					// series/make selector, colour swatch, then decal sprite selector. A row with
					// none of these ignores the press.
					if(m_input_state.ACCEPT_BTN)
					{
						if(m_screen.GetValue<bool>("DoesCurrentSelectionHaveSeriesMakeSelect"))
						{
							ClearInput();

							yield return m_screen.DoAction("ChangeSeriesAndMake");

							m_state = PaintKitState.CHANGE_SERIES_AND_MAKE;
							determine_button_prompts(m_state);
						}
						else if(m_screen.GetValue<bool>("DoesCurrentSelectionHaveColorSwatch"))
						{
							ClearInput();

							yield return m_screen.DoAction("ModifyPaintColor");
							
							m_state = PaintKitState.PICK_COLOR;
							determine_button_prompts(m_state);
						}
						else if(m_screen.GetValue<bool>("DoesCurrentSelectionHaveSpriteSelector"))
						{
							yield return m_screen.DoAction("ModifyDecal");

							m_state = PaintKitState.PICK_DECAL;
							determine_button_prompts(m_state);
						}
					}
					else if((!m_is_in_career_mode && m_input_state.CANCEL_BTN) ||
							(m_is_in_career_mode && m_input_state.ALT1_BTN))
					{
						// Back is Cancel outside career and Alt1 in career, matching
						// determine_button_prompts. With changes, the popup has three outcomes.
						// Accept saves the kit, writes the memory card, grants the award and exits
						// as EXIT_AND_SAVED. Cancel keeps the screen open. Any other answer exits
						// as EXIT without saving.
						if(changes_have_been_made())
						{
							MachPopupHandler popupHandler = new MachPopupHandler(MachUI.HandlerAction.HA_ACCEPT);
							yield return MachUI.MachUIWindowManager.DoScreen(popupHandler);
							if(popupHandler.GetReturnValue().Accepted())
							{
								yield return m_screen.DoAction("SavePaintKit");
								yield return MemCardSystem.Save();

								AwardManager.NotifyAwardCompleted(AwardType.CUSTOM_CAR_CREATED);

								should_exit = exit_screen(MachUI.HandlerAction.HA_CONFIRM, Common_PaintKitReturn.ReturnValue.EXIT_AND_SAVED);
							}
							else if(popupHandler.GetReturnValue().Canceled())
							{ }
							else
							{
								should_exit = exit_screen(MachUI.HandlerAction.HA_CONFIRM, Common_PaintKitReturn.ReturnValue.EXIT);
							}
						}
						else
						{
							// With nothing changed, the screen leaves at once with HA_BACK and
							// shows no popup.
							should_exit = exit_screen(MachUI.HandlerAction.HA_BACK, Common_PaintKitReturn.ReturnValue.EXIT_AND_SAVED);
						}
					}
					else if(m_input_state.UP)
					{
						// A vertical move can land on a different part, so the options are
						// refreshed and the camera may swing to that part's view.
						m_screen.DoImmediateAction("SelectUp");
						show_appropriate_options();
						set_camera_wanted();
					}
					else if(m_input_state.DOWN)
					{
						m_screen.DoImmediateAction("SelectDown");
						show_appropriate_options();
						set_camera_wanted();
					}
					else if(m_input_state.RIGHT)
					{
						// Left and right change the value of the current row, so the car texture
						// is marked for copying next frame. The camera is left alone.
						yield return m_screen.DoAction("SelectRight");
						show_appropriate_options();
						m_update_car_on_next_update = true;
					}
					else if(m_input_state.LEFT)
					{
						yield return m_screen.DoAction("SelectLeft");
						show_appropriate_options();
						m_update_car_on_next_update = true;
					}
					else if(m_input_state.RIGHT_BUMPER)
					{
						m_screen.DoImmediateAction<bool>("ShowSeriesSelectText", false);
						// show_appropriate_options is handed to the screen as a callback. One
						// frame is yielded before set_camera_wanted reads the new wanted view.
						m_screen.DoImmediateAction<System.Action>("RightBumper", show_appropriate_options);
						yield return null;

						//it will have caused a camera switch but it didn't update CameraSystem unless this code ran

						set_camera_wanted();
					}
					else if(m_input_state.LEFT_BUMPER)
					{
						m_screen.DoImmediateAction<bool>("ShowSeriesSelectText", false);
						m_screen.DoImmediateAction<System.Action>("LeftBumper", show_appropriate_options);
						yield return null;

						//it will have caused a camera switch but it didn't update CameraSystem unless this code ran
						set_camera_wanted();
					}
				}
				else if(m_state == PaintKitState.PICK_COLOR)
				{
					// Both accept and back let the screen act first, then reapply the colour and
					// mark the car. Only when the screen reports PickColorDone does the mode
					// return to main; otherwise the picker stays open.
					if(m_input_state.ACCEPT_BTN)
					{
						ClearInput();

						//screen can adjust its color here
						yield return m_screen.DoAction("PickColorAcceptButton");

						m_screen.DoImmediateAction("PickColorUpdateColor");
						m_update_car_on_next_update = true;

						if(m_screen.GetValue<bool>("PickColorDone"))
						{
							m_state = PaintKitState.MAIN_MODE;
							determine_button_prompts(m_state);
						}
					}
					else if(m_input_state.CANCEL_BTN)
					{
						ClearInput();

						//screen can adjust its color here
						yield return m_screen.DoAction("PickColorBackButton");

						m_screen.DoImmediateAction("PickColorUpdateColor");
						show_appropriate_options();
						m_update_car_on_next_update = true;

						if(m_screen.GetValue<bool>("PickColorDone"))
						{
							m_state = PaintKitState.MAIN_MODE;
							determine_button_prompts(m_state);
						}
					}
					else if(m_input_state.UP)
					{
						// Each step applies the colour right away, so the car shows it on the next
						// frame.
						m_screen.DoImmediateAction("PickColorUp");
						m_screen.DoImmediateAction("PickColorUpdateColor");
						m_update_car_on_next_update = true;
					}
					else if(m_input_state.DOWN)
					{
						m_screen.DoImmediateAction("PickColorDown");
						m_screen.DoImmediateAction("PickColorUpdateColor");
						m_update_car_on_next_update = true;
					}
				}
				else if(m_state == PaintKitState.PICK_DECAL)
				{
					// Accept and cancel both return to main mode without condition, but only
					// cancel marks the car for a texture copy.
					if(m_input_state.ACCEPT_BTN)
					{
						ClearInput();
						yield return m_screen.DoAction("AcceptDecalSelect");
						show_appropriate_options();
						
						m_state = PaintKitState.MAIN_MODE;
						determine_button_prompts(m_state);
						
					}
					else if(m_input_state.CANCEL_BTN)
					{
						ClearInput();
						yield return m_screen.DoAction("CancelDecalSelect");
						show_appropriate_options();

						m_state = PaintKitState.MAIN_MODE;
						determine_button_prompts(m_state);

						m_update_car_on_next_update = true;
					}
					else if(m_input_state.UP)
					{
						// Each step stores the decal slot right away so the car shows it on the
						// next frame.
						m_screen.DoImmediateAction("PickDecalUp");
						m_screen.DoImmediateAction("SaveDecalSlot");
						m_update_car_on_next_update = true;
					}
					else if(m_input_state.DOWN)
					{
						m_screen.DoImmediateAction("PickDecalDown");
						m_screen.DoImmediateAction("SaveDecalSlot");
						m_update_car_on_next_update = true;
					}
					else if(m_input_state.RIGHT_BUMPER)
					{
						// Switching decal sets is ignored when there is only one set.
						if(PaintKitCarTextureBuilder.Instance.GetTotalDecalSets() > 1)
						{
							m_screen.DoImmediateAction("NextDecalSet");
						}
					}
					else if(m_input_state.LEFT_BUMPER)
					{
						if(PaintKitCarTextureBuilder.Instance.GetTotalDecalSets() > 1)
						{
							m_screen.DoImmediateAction("PrevDecalSet");
						}
					}
				}
				else if(m_state == PaintKitState.CHANGE_SERIES_AND_MAKE)
				{
					if(m_input_state.ACCEPT_BTN)
					{
						ClearInput();

						yield return m_screen.DoAction("AcceptSeriesSelect");
						
						//if the screen allows an exit, then
						if(m_screen.GetValue<bool>("SeriesSelectDone"))
						{
							// The prompt names the selected make and league. For dirt, the make
							// and its trailing space are left out, so "switch to your <make>
							// <league> vehicle?" becomes "switch to your <league> vehicle?".
							bool is_dirt = m_screen.GetValue<LeagueType>("GetSelectedLeague") == LeagueType.DIRT;
								
							string league_name =  InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(m_screen.GetValue<LeagueType>("GetSelectedLeague")).fullName;
							string car_make_name = CareerProgressUtil.GetCarModelDisplayName(m_screen.GetValue<CarModel>("GetSelectedMake"));

							string change_string = "Ready to switch to your " + (is_dirt ? string.Empty : car_make_name + " ") + league_name + " vehicle?";

							if(changes_have_been_made())
							{
								change_string = "Would like to save your changes before switching to your " + (is_dirt ? string.Empty : car_make_name + " ") + league_name + " vehicle?";
							}

							// Unsaved changes get three buttons. Save pushes a loading indicator,
							// skips transition off, saves the kit and memory card, grants the
							// award, then exits as a switch. Cancel resumes series selection.
							// Don't Save pushes the indicator and exits as a switch without
							// saving.
							if(changes_have_been_made())
							{
								MachPopupHandler popupHandler = new MachPopupHandler(MachUI.HandlerAction.HA_BACK, "Switch Vehicle", 
									change_string,
									"Save", "Don't Save", "Cancel");

								yield return MachUI.MachUIWindowManager.DoScreen(popupHandler);

								if(popupHandler.GetReturnValue().Accepted())
								{
									DORNEMEX.Globals.LoadingIndicator.PushLoad("SwitchingMakeOrModel");
									m_trans_off_waits_for_next_screen = false;

									m_screen.SetSkipTransitionOff(true);

									//we save the changes before applying the series and make, but should only exit after applying series and make
									yield return m_screen.DoAction("SavePaintKit");
									yield return MemCardSystem.Save();

									AwardManager.NotifyAwardCompleted(AwardType.CUSTOM_CAR_CREATED);

									should_exit = exit_screen(MachUI.HandlerAction.HA_CONFIRM, Common_PaintKitReturn.ReturnValue.SWITCH_SERIES_AND_MAKE);
								}
								else if(popupHandler.GetReturnValue().Canceled())
								{
									m_screen.DoImmediateAction("SeriesSelectResume");
								}
								else
								{
									DORNEMEX.Globals.LoadingIndicator.PushLoad("SwitchingMakeOrModel");
									
									m_screen.SetSkipTransitionOff(true);

									should_exit = exit_screen(MachUI.HandlerAction.HA_CONFIRM, Common_PaintKitReturn.ReturnValue.SWITCH_SERIES_AND_MAKE);
								}
							}
							else
							{
								// With nothing to save, only Accept and Cancel are offered. Accept
								// exits as a switch; any other answer resumes series selection.
								MachPopupHandler popupHandler = new MachPopupHandler(MachUI.HandlerAction.HA_BACK, "Switch Vehicle", 
									change_string,
									"Accept", "Cancel", true);

								yield return MachUI.MachUIWindowManager.DoScreen(popupHandler);

								if(popupHandler.GetReturnValue().Accepted())
								{
									DORNEMEX.Globals.LoadingIndicator.PushLoad("SwitchingMakeOrModel");
									m_screen.SetSkipTransitionOff(true);

									should_exit = exit_screen(MachUI.HandlerAction.HA_CONFIRM, Common_PaintKitReturn.ReturnValue.SWITCH_SERIES_AND_MAKE);
								}
								else
								{
									m_screen.DoImmediateAction("SeriesSelectResume");
								}
							}
						}
					}
					else if(m_input_state.CANCEL_BTN)
					{
						ClearInput();

						yield return m_screen.DoAction("CancelSeriesSelect");

						//if the screen allows an exit, then
						if(m_screen.GetValue<bool>("SeriesSelectDone"))
						{
							show_appropriate_options();

							m_state = PaintKitState.MAIN_MODE;
							determine_button_prompts(m_state);

							m_update_car_on_next_update = true;
						}
					}
					else if(m_input_state.UP)
					{
						// Each step changes the previewed series, so the car texture is copied
						// again next frame.
						m_screen.DoImmediateAction("ChangeSeriesUp");
						m_update_car_on_next_update = true;
					}
					else if(m_input_state.DOWN)
					{
						m_screen.DoImmediateAction("ChangeSeriesDown");
						m_update_car_on_next_update = true;
					}
				}

				//camera control
				float rot_amt = state.GetAnalog(GameAnalogControlType.UI_ROTATE_LEFT_RIGHT);

				// Stick values within 0.3 of centre are ignored. Beyond that, the value is passed
				// to Map with the 0.3..1.0 and 0..1 ranges, mirrored for negative values. The
				// result is scaled by frame time and -100, so val 1 over a frame of about 0.0167 s
				// rotates by about -1.67.
				if(Mathf.Abs(rot_amt) > 0.3f)
				{
					float val = rot_amt >= 0.0f ? DORNEMEXMath.Map(0.3f, 1.0f, 0.0f, 1.0f, rot_amt) : DORNEMEXMath.Map(-0.3f, -1.0f, 0.0f, -1.0f, rot_amt);

					UICar.UserRotate(val * Time.deltaTime * -100.0f);
				}

				float zoom_amt = state.GetAnalog(GameAnalogControlType.UI_ZOOM_IN_OUT);

				// Uses the same 0.3 cut-off as rotation. With val 1 over a frame of about 0.0167
				// s, the zoom changes by about 0.05.
				if(Mathf.Abs(zoom_amt) > 0.3f)
				{
					float val = zoom_amt >= 0.0f ? DORNEMEXMath.Map(0.3f, 1.0f, 0.0f, 1.0f, zoom_amt) : DORNEMEXMath.Map(-0.3f, -1.0f, 0.0f, -1.0f, zoom_amt);

					UICar.UserZoom(val * Time.deltaTime * 3.0f);
				}

				// Input is cleared at the end of every pass, whichever branch ran.
				ClearInput();

				yield return null;
			}

			// Runs only after the loop ends, so the car texture stops being copied once the screen
			// is leaving.
			m_screen.DoImmediateAction("DontCopyCarTextureAnymore");

			//need this because the user can rotate the camera and the next time they go into
			//another handler that uses the camera at the same cam position it will already be rotated!
			UICar.SetCameraRotation(Vector3.zero);
			UICar.SetCameraPosition(Vector3.zero);

			yield break;
		}

		/// <summary>
		/// Main mode shows Cancel outside career and Alt1 in career, the same buttons mach_update
		/// accepts for leaving. Every sub-state shows Cancel and hides Alt1, since each of them
		/// handles the cancel button itself.
		/// </summary>
		void determine_button_prompts(PaintKitState given_state)
		{
			switch(given_state)
			{
				case PaintKitState.MAIN_MODE:
				{
					m_screen.DoImmediateAction<bool>("ShowCancelButton", !m_is_in_career_mode);
					m_screen.DoImmediateAction<bool>("ShowAlt1Button", m_is_in_career_mode);
					break;
				}

				case PaintKitState.PICK_COLOR:
				case PaintKitState.PICK_DECAL:
				case PaintKitState.CHANGE_SERIES_AND_MAKE:
				{
					m_screen.DoImmediateAction<bool>("ShowCancelButton", true);
					m_screen.DoImmediateAction<bool>("ShowAlt1Button", false);
					break;
				}
		   
			}
		}

		void set_camera_wanted()
		{
			// Acts only when the wanted view differs from the last one applied. Repeated calls on
			// the same part therefore keep any rotation the user has added.
			CameraViews wanted_position = m_screen.GetValue<CameraViews>("GetSpecialCarCamWanted");

			//since these are just symbols from analyzing the car, we will have to hard code these numbers for the class of cars
			bool is_dirt = m_league_type == LeagueType.DIRT;
			bool is_truck = m_league_type == LeagueType.TRUCK;
			bool is_xfinity = m_league_type == LeagueType.XFINITY;

			if(wanted_position != m_future_cam_rotate_group)
			{
				m_future_cam_rotate_group = wanted_position;

				// Each part view sets a fixed car rotation plus a camera position and rotation.
				// These are chosen by league, and for some views also by make or career state.
				if(m_future_cam_rotate_group == CameraViews.HOOD)
				{
					UICar.SetCarRotation(167f);

					if(is_dirt)
					{
						UICar.SetCameraPosition(new Vector3(-2.08f, 0.86f, 2.19f));
						UICar.SetCameraRotation(new Vector3(16.07f, 36.95f, -9.68f));
					}
					else
					{
						UICar.SetCameraPosition(new Vector3(1.56f, 1.40f, 2.57f));
						UICar.SetCameraRotation(new Vector3(27.80f, -33.00f, 0.38f));
					}
				}
				else if(m_future_cam_rotate_group == CameraViews.FRONT_WHEEL)
				{
					UICar.SetCarRotation(95f);

					if(is_dirt)
					{
						UICar.SetCameraPosition(new Vector3(1.08f, 0.27f, 4.63f));
						UICar.SetCameraRotation(new Vector3(5.03f, -39.07f, 2.58f));
					}
					else
					{
						UICar.SetCameraPosition(new Vector3(2.1f, .07f, 5.3f));
						UICar.SetCameraRotation(new Vector3(.42f, -39.35f, 2.78f));
					}
				}
				else if(m_future_cam_rotate_group == CameraViews.REAR_WHEEL)
				{
					UICar.SetCarRotation(80f);

					if(is_dirt)
					{
						UICar.SetCameraPosition(new Vector3(3.23f, 0.36f, 3.96f));
						UICar.SetCameraRotation(new Vector3(4.36f, -30.16f, 2.11f));
					}
					else if(is_truck)
					{
						UICar.SetCameraPosition(new Vector3(2.56f, 0.52f, 3.93f));
						UICar.SetCameraRotation(new Vector3(6.77f, -11.77f, 3.46f));
					}
					else
					{
						UICar.SetCameraPosition(new Vector3(2.39f, 0.46f, 4.20f));
						UICar.SetCameraRotation(new Vector3(8.94f, -12.15f, 3.26f));
					}
				}
				else if(m_future_cam_rotate_group == CameraViews.DECKLID)
				{
					UICar.SetCarRotation(50f);

					if(is_dirt)
					{
						UICar.SetCameraPosition(new Vector3(1.9f, 1.48f, 2.98f));
						UICar.SetCameraRotation(new Vector3(22.95f, -7.77f, 5.84f));
					}
					else if(is_truck)
					{
						UICar.SetCameraPosition(new Vector3(2.2f, 1.62f, 3.67f));
						UICar.SetCameraRotation(new Vector3(30.15f, -16.01f, 6.42f));
					}
					else
					{
						UICar.SetCameraPosition(new Vector3(2.74f, 1.16f, 4.57f));
						UICar.SetCameraRotation(new Vector3(30.66f, -23.48f, 5.98f));
					}
				}
				else if(m_future_cam_rotate_group == CameraViews.REAR_TV)
				{
					UICar.SetCarRotation(15f);

					if(is_dirt)
					{
						UICar.SetCameraPosition(new Vector3(1.04f, 0.45f, 2.9f));
						UICar.SetCameraRotation(new Vector3(8.39f, 9.73f, -1.03f));
					}
					else if(is_truck)
					{
						if(m_car_model == CarModel.CHEVY)
						{
							UICar.SetCameraPosition(new Vector3(1.66f, -0.17f, 3.29f));
							UICar.SetCameraRotation(new Vector3(-1.07f, 7.56f, -4.12f));
						}
						else
						{
							UICar.SetCameraPosition(new Vector3(0.56f, 0.1f, 2.88f));
							UICar.SetCameraRotation(new Vector3(2.48f, 10.04f, 0.37f));
						}
					}
					else if(is_xfinity && m_car_model == CarModel.TOYOTA)
					{
						UICar.SetCameraPosition(new Vector3(0.96f, 0.09f, 2.89f));
						UICar.SetCameraRotation(new Vector3(2.71f, 7.8f, 2.24f));
					}
					else
					{
						UICar.SetCameraPosition(new Vector3(0.52f, -0.02f, 2.97f));
						UICar.SetCameraRotation(new Vector3(2.42f, 10.04f, 0.37f));
					}
				}
				else if(m_future_cam_rotate_group == CameraViews.NUMBER)
				{
					// NUMBER and RIM choose their camera by is_in_career, the career progress
					// check, rather than by m_is_in_career_mode.
					UICar.SetCarRotation(-280.0f);

					if(is_in_career())
					{
						UICar.SetCameraPosition(new Vector3(1.32f, 1.72f, 3f));
						UICar.SetCameraRotation(new Vector3(22.34f, -12.52f, 2.61f));
					}
					else
					{
						if(is_dirt)
						{
							UICar.SetCameraPosition(new Vector3(1.01f, .13f, 3.7f));
							UICar.SetCameraRotation(new Vector3(-.07f, -7.47f, 1.41f));
						}
						else if(is_truck && m_car_model == CarModel.CHEVY)
						{
							UICar.SetCameraPosition(new Vector3(.79f, 0.03f, 4.17f));
							UICar.SetCameraRotation(new Vector3(0.08f, -13.51f, 2.41f));
						}
						else
						{
							UICar.SetCameraPosition(new Vector3(.78f, 0.15f, 4.21f));
							UICar.SetCameraRotation(new Vector3(0.08f, -13.51f, 2.41f));
						}
					}
				}
				else if(m_future_cam_rotate_group == CameraViews.RIM)
				{
					if(is_in_career())
					{
						UICar.SetCarRotation(105.0f);
						UICar.SetCameraPosition(new Vector3(-0.89f, -0.38f, 2.58f));
						UICar.SetCameraRotation(new Vector3(-6.4f, 6.58f, -1.03f));
					}
					else
					{
						UICar.SetCarRotation(105.0f);
						UICar.SetCameraPosition(new Vector3(-0.73f, -0.24f, 3.77f));
						UICar.SetCameraRotation(new Vector3(-6.4f, 6.58f, -1.03f));
					}
				}
				else
				{
					// NONE restarts the rotating animation and puts the camera offsets back to
					// zero.
					UICar.StartRotatingImmediateAnim();
					UICar.SetCameraPosition(Vector3.zero);
					UICar.SetCameraRotation(Vector3.zero);
				}

				// A custom zoom is dropped for every part view, but kept when moving to NONE.
				if(m_future_cam_rotate_group != CameraViews.NONE)
				{
					UICar.RemoveUsersCustomZoom();
				}
			}
		}

		void show_appropriate_options()
		{
			//hide this first so that trying to show decals doesn't fail since you're in rim selection mode
			if(m_should_hide_rim_color)
			{
				m_screen.DoImmediateAction("HideRimColors");
			}

			m_screen.DoImmediateAction("ShowDecalMode");
			
			// Pinstripe colour rows change only when the Paint Scheme payload differs from the
			// last value seen: -1 hides them and any other value shows them. Because
			// last_known_pinstripe_mode starts at -1, a first reading of -1 does nothing, while -1
			// followed by 2 shows them.
			int current_pinstripe_mode = m_screen.GetValue<string, int>("GetPayloadById", PK_Constants.PINSTRIPE_ID);
			if(current_pinstripe_mode != last_known_pinstripe_mode)
			{ 
				if(current_pinstripe_mode == -1)
				{
					m_screen.DoImmediateAction("HidePinstripeColors");
				}
				else
				{
					m_screen.DoImmediateAction("ShowPinstripeColors");
				}
				last_known_pinstripe_mode = current_pinstripe_mode;
			}
		}

		/// <summary>
		/// Returns HA_EXIT with selection at its default, EXIT, the first enum member.
		/// </summary>
		public override Common_PaintKitReturn GetExitValue()
		{
			return new Common_PaintKitReturn(MachUI.HandlerAction.HA_EXIT);
		}

		/// <summary>
		/// Builds and stores the return value, then sets up the transition. In career, or on a
		/// vehicle switch, the screen skips its transition off and does not block. Outside a
		/// switch, league and make are set to LeagueType.MAX and CarModel.FORD. It always returns
		/// true, so callers assign the result straight to should_exit.
		/// </summary>
		bool exit_screen(MachUI.HandlerAction action_to_exit, Common_PaintKitReturn.ReturnValue return_value)
		{
			Common_PaintKitReturn return_value_return = new Common_PaintKitReturn(action_to_exit);
			return_value_return.selection = return_value;

			if(return_value == Common_PaintKitReturn.ReturnValue.SWITCH_SERIES_AND_MAKE)
			{
				return_value_return.league_type_selected = m_screen.GetValue<LeagueType>("GetSelectedLeague");
				return_value_return.make_selected = m_screen.GetValue<CarModel>("GetSelectedMake");
			}
			else
			{
				return_value_return.league_type_selected = LeagueType.MAX;
				return_value_return.make_selected = CarModel.FORD;
			}

			SetReturnValue(return_value_return);

			if(is_in_career() || return_value == Common_PaintKitReturn.ReturnValue.SWITCH_SERIES_AND_MAKE)
			{
				m_screen.SetSkipTransitionOff(true);
				m_should_block_on_transtion_off = false;
			}

			m_trans_off_waits_for_next_screen = false;

			return true;
		}

		/// <summary>
		/// Career here means a career progress object exists. This is a separate check from
		/// m_is_in_career_mode, which comes from the sponsor index.
		/// </summary>
		bool is_in_career()
		{
			ICareerProgress prog = GSProxy.gameState.GetCareerProgress();
			return (prog != null);
		}

		/// <summary>
		/// Replaced by the constructor; a negative value means standalone paint kit.
		/// </summary>
		private int m_sponsor_idx = -1;
		private int last_known_pinstripe_mode = -1;

		/// <summary>
		/// Starts at MAIN_MODE, the enum's default value.
		/// </summary>
		private PaintKitState m_state;

		private LeagueType m_league_type;
		private CarManager.CarModel m_car_model;

		private bool m_is_in_career_mode;

		//this is used bc user can over-ride camera moves and we need to know this
		//so we don't control the camera twhen we don't have to
		private CameraViews m_future_cam_rotate_group;

		private bool m_make_matches_saved_make = true;
		private bool m_put_garage_view_back_on_exit = true;

		//the dirt can have some features turned off
		private bool m_should_hide_rim_color;

		//need this bc the car takes a second to update and if you update the car first thing in the button presses,
		//it will be stale and not updated
		private bool m_update_car_on_next_update;
	}
}
