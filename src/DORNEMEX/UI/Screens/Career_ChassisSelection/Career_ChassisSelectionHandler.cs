/*
 * Runs the career screen where the player picks a chassis for the next race. On init it resolves
 * the current series, the player's bay and the upcoming event, then sends the screen the track
 * labels and the chassis list padded with nulls to the career's chassis maximum. After the entry
 * transition it marks the choose-car tutorial as shown once and saves. Its per-frame loop moves
 * the selection or exits. On accept it first writes the screen's selected chassis into career
 * progress for that series and bay.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;
using UnityEngine;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using DORNEMEX.GameState;
using DORNEMEX.Utility.MemCard;

namespace DORNEMEX.UI.Screens.Career_ChassisSelection
{
    /// <summary>
    /// Handler for the chassis screen; it fills the return value with HA_ACCEPT or HA_BACK from
    /// mach_update.
    /// </summary>
    public class Career_ChassisSelectionHandler : AMachScreenHandler<Career_ChassisSelection_Return>
    { 
        /// <summary>
        /// Series and bay are captured in mach_init and reused on accept, so the chassis is stored
        /// against the same series and bay that was displayed.
        /// </summary>
        private LeagueType m_desired_series;
        private int m_desired_bay;
        private List<ChassisDisplay> m_all_chassis;

        public Career_ChassisSelectionHandler(HandlerAction action_to_enter) : base(typeof(Career_ChassisSelection).ToString(), action_to_enter)
        {

        }

        protected override void mach_init()
        {
            ICareerProgress career_progress = get_career_progress();
            ISeasonProgress season_progress = career_progress.GetCurrentSeasonProgress();

            //Track name
            int event_idx = season_progress.GetCurrentEventIdx();
            // The event is looked up by the season's current event index, so the track shown and
            // the chassis adjustments match the race that comes next.
            IEventInfo event_info = season_progress.GetSeasonInfo().seasonEventList[event_idx].eventInfo;
            
            m_desired_series = Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            m_desired_bay = career_progress.GetPlayerBayIndex(m_desired_series);

            // The chassis are adjusted for this event's id, so the values shown are specific to
            // this track.
            m_all_chassis = new List<ChassisDisplay>(career_progress.GetAllTrackAdjustedChassis(m_desired_series, m_desired_bay, event_info.id));

            // Pads the list with null entries up to the career maximum so the display always gets
            // a fixed number of slots. For example, 3 owned chassis and a maximum of 5 add 2
            // nulls. If the count already reaches the maximum, nothing is added.
            for (int i = m_all_chassis.Count; i < career_progress.GetChassisCountMax(); i++)
            {
                m_all_chassis.Add(null);
            }

            m_screen.DoImmediateAction("SetTrackName", event_info.track.trackName);
            m_screen.DoImmediateAction("SetTrackType", CareerProgressUtil.GetTrackTypeName(m_desired_series, event_info));

            // The display package gets a new list, so later changes to m_all_chassis do not alter
            // the list the screen holds.
            ChassisDisplayData data_package = new ChassisDisplayData(new List<ChassisDisplay>(m_all_chassis), m_desired_series, event_info);
            m_screen.DoImmediateAction("InitializeDisplay", data_package);
            base.mach_init();
        }

        protected override IEnumerator mach_transition_on()
        {
            IEnumerator i = base.mach_transition_on();
            // Waits for the base entry transition to finish before the tutorial check runs.
            yield return i;
            

            //Show first time tutorial
            ICareerProgress career_progress = get_career_progress();

            // Marking the tutorial shown and saving means later visits skip this branch.
            if (career_progress.ShouldShowTutorial(TutorialType.CHOOSE_CAR))
            {
                career_progress.NotifyTutorialShown(TutorialType.CHOOSE_CAR);
                yield return MemCardSystem.Save();
            }

            yield break;
        }

        /// <summary>
        /// Each frame checks one input, in this priority: accept, left, right, cancel. It then
        /// yields until the next frame.
        /// </summary>
        protected override IEnumerator mach_update()
        {
            bool exit = false;

            while(!exit)
            {
                if(m_input_state.ACCEPT_BTN)
                {
                    Career_ChassisSelection_Return return_values = new Career_ChassisSelection_Return(HandlerAction.HA_ACCEPT);
                    ICareerProgress career_progress = get_career_progress();

                    // The chassis is committed to career progress here, before the return value is
                    // set, so the next screen already sees the choice.
                    career_progress.SetRaceChassis(m_desired_series, m_desired_bay, m_screen.GetValue<TeamChassisType>("GetSelectedPayload"));

                    return_values.accept = true;
                    SetReturnValue(return_values);
                    exit = true;
                    // Only the accept path clears this wait flag; cancel leaves it at its existing
                    // value.
                    m_trans_off_waits_for_next_screen = false;
                }
                else if(m_input_state.LEFT)
                {
                    m_screen.DoImmediateAction("SelectLeft");
                }
                else if (m_input_state.RIGHT)
                {
                    m_screen.DoImmediateAction("SelectRight");
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    Career_ChassisSelection_Return return_values = new Career_ChassisSelection_Return(HandlerAction.HA_BACK);
                    return_values.accept = false;
                    SetReturnValue(return_values);
                    exit = true;
                }

                yield return null;
            }
            yield break;
        }

        public override Career_ChassisSelection_Return GetExitValue()
        {
            // Used when the screen is left by an exit rather than by accept or back; it carries
            // HA_EXIT with accept left unset.
            return new Career_ChassisSelection_Return(HandlerAction.HA_EXIT);
        }

        private ICareerProgress get_career_progress()
        {
            ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
            return career_progress;
        }
    }
}
