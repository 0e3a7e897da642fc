/*
 * Drives the "My Team" tab for a driver. It pushes the joined team's data and its teammates'
 * relations to the view at init and again each time the tab is activated. Its update loop only
 * waits for cancel, which ends it with HA_BACK. Nothing is pushed for the default intro season, or
 * when ValidateSeries does not return the current league, so the view keeps whatever it last
 * showed.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using BaseType = DORNEMEX.UI.MachUI.AMachScreenHandler<DORNEMEX.UI.Screens.Career_Team_Driver.Career_Team_DriverReturn>;

namespace DORNEMEX.UI.Screens.Career_Team_Driver
{
	public class Career_Team_DriverReturn : HandlerReturn
	{
		public Career_Team_DriverReturn(HandlerAction ha) : base(ha) {}
	}

	
	public class Career_Team_DriverHandler : BaseType
    {
		public Career_Team_DriverHandler() : base(typeof(Career_Team_Driver).ToString(), HandlerAction.HA_PRESENT) {}

        /// <summary>
        /// The view is filled before the base init runs.
        /// </summary>
        protected override void mach_init() {
            refresh_display();
            base.mach_init();
        }

        /// <summary>
        /// Yields once per frame until cancel is pressed; on that frame it clears the input, sets
        /// HA_BACK and finishes without yielding again.
        /// </summary>
        protected override IEnumerator mach_update() {
            var should_exit = false;

            while(!should_exit) {
                if(m_input_state.CANCEL_BTN) {
                    ClearInput();
                    SetReturnValue(new Career_Team_DriverReturn(HandlerAction.HA_BACK));
                    should_exit = true;
                } else {
                    yield return null;
                }
            }
        }

        public override Career_Team_DriverReturn GetExitValue() {
            return new Career_Team_DriverReturn(HandlerAction.HA_EXIT);
        }

        protected override string get_tab_name() {
            return "My Team";
        }

        /// <summary>
        /// Refreshes on every activation so the tab reflects changes made elsewhere in the hub
        /// since it was last shown.
        /// </summary>
        protected override void child_screen_activated() {
            refresh_display();
            base.child_screen_activated();
        }

        private void refresh_display() {
            LeagueType league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;

            if(!CareerProgressUtil.IsInDefaultIntroSeason(league) && CareerProgressUtil.ValidateSeries(league, false) == league) {
                ITeamDisplay data = get_career_player_state().GetJoinedTeamByLeague(LeagueManager.Instance.GetCurrentLeagueInfo().leagueType);

                m_screen.DoImmediateAction<ITeamDisplay>("SetDisplay", data);

                var career_progress = get_career_progress();
                var relations = new List<RelationDisplay>();
                for (int a = 0; a < data.members.Count; ++a) {
                    // Skips the career player's own persona; for example, a team of 3 members that
                    // includes the player yields 2 relations.
                    if (data.members[a].id != PersonaId.CAREER_PERSONA_ID) {
                        relations.Add(career_progress.GetCurrentRelation(data.members[a].id));
                    }
                }

                m_screen.DoImmediateAction<List<RelationDisplay>>("SetTeammates", relations);
            }
        }
        
        private DORNEMEX.GameState.ICareerProgress get_career_progress() {
            var career_progress = GameState.GSProxy.gameState.GetCareerProgress();
            return career_progress;
        }
        private DORNEMEX.GameState.ICareerPlayerState get_career_player_state() {
            var career_progress = get_career_progress();
            var career_player_state = career_progress.GetCareerPlayerState();
            return career_player_state;
        }
    }
}
