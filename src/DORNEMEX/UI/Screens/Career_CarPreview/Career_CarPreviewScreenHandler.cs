/*
 * Defines the car preview result type and the handler that runs the preview screen. mach_init
 * checks whether the player drives a custom car. Owners get an Edit Car Style option that exits
 * with EDIT. Other drivers get a Next Paintjob option, shown only when the persona behind their
 * current appearance has more than one appearance. mach_update polls input each frame: ALT1 cycles
 * the preview through those appearances, Accept stores the chosen one in the career player state,
 * and Cancel restores the starting appearance before leaving.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using MUI=DORNEMEX.UI;
using Game=DORNEMEX.Game;
using GD=DORNEMEX;
using GS=DORNEMEX.GameState;
using UTILS=DORNEMEX.Utility;


namespace DORNEMEX.UI.Screens.Career_CarPreview
{
    /// <summary>
    /// Carries the chosen ReturnValue alongside the handler action: FORWARD on accept, BACK on
    /// cancel and EDIT on the owner's edit option.
    /// </summary>
    public class Career_CarPreviewReturn : MUI.MachUI.HandlerReturn
    {
		public enum ReturnValue
		{
		    BACK,
		    FORWARD,
            EDIT
        }

        public Career_CarPreviewReturn.ReturnValue returnValue;
        public Career_CarPreviewReturn(DORNEMEX.UI.MachUI.HandlerAction action_to_exit)
			: base(action_to_exit) {}
    }

    public class Career_CarPreviewHandler : MUI.MachUI.AMachScreenHandler<Career_CarPreviewReturn>
    {
        /// <summary>
        /// m_current_series, m_start_appearance and m_car_appearances are filled only for
        /// non-owners. They are read only when m_has_multiple_paints is true, and owners never set
        /// it true.
        /// </summary>
        private LeagueType m_current_series;
        private PersonaId m_replaced_persona;
        private CarAppearanceId m_start_appearance;
        private List<CarAppearanceId> m_car_appearances;
        private bool m_is_owner;
        private bool m_has_multiple_paints;

        private const string OWNER_TEXT = "Edit Car Style";
        private const string DRIVER_TEXT = "Next Paintjob";

        public Career_CarPreviewHandler(DORNEMEX.UI.MachUI.HandlerAction action_to_enter)
            : base(typeof(Career_CarPreview).ToString(), action_to_enter)
        {
        }

        protected override void mach_init()
        {
            base.mach_init();

            m_is_owner = is_owner();
            if(m_is_owner) {
                m_has_multiple_paints = false;
                m_screen.DoImmediateAction<bool>("ShowAlt1Button", true);
                m_screen.DoImmediateAction<string>("SetAlt1Text", OWNER_TEXT);
            } else {
                m_screen.DoImmediateAction<string>("SetAlt1Text", DRIVER_TEXT);

                m_current_series = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
                m_start_appearance = get_career_progress().GetPlayerCarAppearance(m_current_series);
                PersonaId persona = CarAppearanceManager.GetPersonaForCarAppearance(m_start_appearance);
                m_car_appearances = CarAppearanceManager.GetCarAppearancesForPersona(persona);
                m_has_multiple_paints = m_car_appearances.Count > 1;

                m_screen.DoImmediateAction<bool>("ShowAlt1Button", m_has_multiple_paints);
            }

            // The cancel prompt reads Exit during the POST_SEASON career state and Cancel
            // otherwise.
            m_screen.DoImmediateAction<string>("SetCancelButton", get_career_progress().GetCurrentState() == GS.CareerProgressState.POST_SEASON ? "Exit" : "Cancel");
        }

        protected override IEnumerator mach_update()
        {
            bool exit = false;
            // Starts at the position of the starting appearance in the list. With a single paint,
            // or for owners, it stays 0 and is never used.
            int selected_appearance_index = !m_has_multiple_paints ? 0 :
                m_car_appearances.FindIndex(c => c == m_start_appearance);

            while(false == exit)
            {
                if(m_input_state.ACCEPT_BTN) {
                    if(m_has_multiple_paints) {
                        // Commits the previewed paint only on accept; browsing with ALT1 changes
                        // only the preview.
                        get_career_player_state().SetPlayerTeamAppearance(m_current_series, m_car_appearances[selected_appearance_index]);
                    }

                    Career_CarPreviewReturn retval_accept = new Career_CarPreviewReturn(MUI.MachUI.HandlerAction.HA_ACCEPT_NO_ANIM);
                    retval_accept.returnValue = Career_CarPreviewReturn.ReturnValue.FORWARD;
                    SetReturnValue(retval_accept);
                    exit = true;
                }
				else if(m_input_state.CANCEL_BTN) {
                    if(m_has_multiple_paints) {
                        // Waits for the preview to return to the starting appearance before
                        // reporting BACK, so no paint chosen while browsing stays on the car.
                        yield return set_car_appearance(m_start_appearance);
                    }

					Career_CarPreviewReturn retval = new Career_CarPreviewReturn(MUI.MachUI.HandlerAction.HA_BACK);
					retval.returnValue = Career_CarPreviewReturn.ReturnValue.BACK;
					SetReturnValue(retval);
					exit = true;
				}
				else if(m_input_state.ALT1_BTN) {
                    if(m_is_owner) {
						Career_CarPreviewReturn retval = new Career_CarPreviewReturn(MUI.MachUI.HandlerAction.HA_OPTION_WITH_ANIM);
						retval.returnValue = Career_CarPreviewReturn.ReturnValue.EDIT;
						SetReturnValue(retval);
						exit = true;
                    } else if(m_has_multiple_paints) {
                        yield return m_screen.DoAction("OnInteract");
                        // Wraps around: with three paints, index 2 moves to (2 + 1) % 3 = 0.
                        selected_appearance_index = (selected_appearance_index + 1) % m_car_appearances.Count;
                        // Starts the appearance change as a separate coroutine without waiting, so
                        // the input loop keeps running while the car updates.
                        update_car_appearance(selected_appearance_index);
                    }
				}

                yield return null;
            }
        }

        public override Career_CarPreviewReturn GetExitValue()
		{
			return new Career_CarPreviewReturn(MUI.MachUI.HandlerAction.HA_EXIT);
		}

        private void update_car_appearance(int paint_scheme_index) {
            UTILS.Coroutines.DORNEMEXCoroutine.StartCoroutine(set_car_appearance(m_car_appearances[paint_scheme_index]));
        }

        /// <summary>
        /// Falls back to the first entry of m_car_appearances when the requested appearance is not
        /// in the list, then waits for UICar.SetCarAppearanceQuick.
        /// </summary>
        private IEnumerator set_car_appearance(CarAppearanceId appearance_id) {
            bool can_build_appearance = m_car_appearances.Find(x => x == appearance_id) != null;
            if(!can_build_appearance) {
                appearance_id = m_car_appearances[0];
            }

            yield return UICar.SetCarAppearanceQuick(appearance_id);
        }

        /// <summary>
        /// Counts as owner when career progress reports a custom car for the current league.
        /// </summary>
        private bool is_owner() {
            GD.LeagueType current_league = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            return get_career_progress().IsPlayerDrivingCustomCar(current_league);
        }

        private GS.ICareerProgress get_career_progress() {
            GS.ICareerProgress retVal = DORNEMEX.GameState.GSProxy.gameState.GetCareerProgress();
            return retVal;
        }

        private GS.ICareerPlayerState get_career_player_state() {
            GS.ICareerProgress career_progress = get_career_progress();
            GS.ICareerPlayerState retVal = career_progress.GetCareerPlayerState();
            return retVal;
        }
    }
}
