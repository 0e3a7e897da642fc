/*
 * Drives the logo selection screen and carries the chosen logo back to the caller. mach_init reads
 * the custom team logo list from career progress and sends it to the screen as CreateDisplay.
 * mach_update then checks input once per frame through an else-if chain, so at most one of cancel,
 * accept, left or right is handled per frame, in that priority. Accept reads the selected
 * ICustomTeamLogo from the screen and copies its id and team name into the return value.
 */
using System.Collections;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Types;

namespace DORNEMEX.UI.Screens.Career_LogoSelection
{
    /// <summary>
    /// Result of the logo screen. The logo and team name fields are filled only when the player
    /// accepts.
    /// </summary>
    public class Career_LogoSelectionReturn : HandlerReturn
    {
        /// <summary>
        /// Set to true only on accept.
        /// </summary>
        public bool accept;
        /// <summary>
        /// Copied from the selected logo's id.
        /// </summary>
        public CustomTeamLogoId selectedLogo;
        /// <summary>
        /// Copied from the selected logo's team name.
        /// </summary>
        public string teamName;

        public Career_LogoSelectionReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }

    public class Career_LogoSelectionHandler : AMachScreenHandler<Career_LogoSelectionReturn>
    {
        /// <summary>
        /// Kept as a field rather than a local variable, and the update loop runs while it is
        /// false.
        /// </summary>
        bool m_should_exit;

        public Career_LogoSelectionHandler(string name = null) : base(typeof(Career_LogoSelection).ToString(), HandlerAction.HA_PRESENT)
        {
        }

        protected override void mach_init()
        {
            // The current league is read once, when the screen starts.
            LeagueType league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            init_logo_list(league);
        }

        protected override IEnumerator mach_update()
        {
            // Each pass yields null, so input is sampled once per frame until cancel or accept
            // sets the exit flag.
            while (!m_should_exit)
            {
                if (m_input_state.CANCEL_BTN)
                {
                    // Cancel returns HA_BACK with accept false and no logo.
                    SetReturnValue(new Career_LogoSelectionReturn(HandlerAction.HA_BACK));
                    m_should_exit = true;
                }
                else if (m_input_state.ACCEPT_BTN)
                {
                    Career_LogoSelectionReturn ret_val = new Career_LogoSelectionReturn(HandlerAction.HA_ACCEPT);

                    // The payload is the logo object that the screen attached to the selected
                    // tile.
                    var payload = m_screen.GetValue<ICustomTeamLogo>("GetSelectedPayload");
                    ret_val.selectedLogo = payload.id;
                    ret_val.teamName = payload.teamName;

                    ret_val.accept = true;
                    SetReturnValue(ret_val);
                    m_should_exit = true;
                }
                else if (m_input_state.LEFT)
                {
                    m_screen.DoImmediateAction("SelectLeft");
                }
                else if (m_input_state.RIGHT)
                {
                    m_screen.DoImmediateAction("SelectRight");
                }

                yield return null;
            }
        }

        /// <summary>
        /// Returns HA_EXIT with accept false and no logo.
        /// </summary>
        public override Career_LogoSelectionReturn GetExitValue()
        {
            return new Career_LogoSelectionReturn(HandlerAction.HA_EXIT);
        }

        private void init_logo_list(LeagueType series)
        {
            // The list comes from career progress and is sent to the screen as-is, and the screen
            // builds one tile per entry.
            ICustomTeamLogoList logo_list;
            ICareerProgress career = get_career_progress();

            logo_list = career.GetCustomTeamLogoList();

            m_screen.DoImmediateAction("CreateDisplay", logo_list);
        }

        private ICareerProgress get_career_progress()
        {
            ICareerProgress career = GSProxy.gameState.GetCareerProgress();

            return career;
        }
    }
}
