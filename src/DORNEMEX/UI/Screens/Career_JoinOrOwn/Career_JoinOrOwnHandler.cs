/*
 * Runs the screen where the player chooses to join an existing team or to own one in the current
 * league. mach_init tells the screen which league to show and whether the player already owns a
 * team there. mach_update then polls input once per frame: left and right move the screen's
 * selection, cancel returns EXIT, and accept returns JOIN or OWN. When the player picks OWN, has
 * no team in the league and cannot pay the new-team cost, an error popup is shown and the screen
 * stays open.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Types;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Career_JoinOrOwn
{
    public class Career_JoinOrOwnHandler : AMachScreenHandler<Career_JoinOrOwnReturn>
    {
        public Career_JoinOrOwnHandler() : base(typeof(Career_JoinOrOwn).ToString(), HandlerAction.HA_PRESENT)
        {
        }

        /// <summary>
        /// Both immediate actions go to m_screen by name, so the names must match what the paired
        /// screen registers. InitializeButtons gets true when the player already owns a team in
        /// this league.
        /// </summary>
        protected override void mach_init()
        {
            LeagueType league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            m_screen.DoImmediateAction("SetSeries", league);
            m_screen.DoImmediateAction("InitializeButtons", get_career_progress().HasPlayerOwnedTeamInLeague(league));
        }
        /// <summary>
        /// Each pass ends with yield return null, so the checks run once per frame. The loop ends
        /// only on cancel or on an accept that passes the money check.
        /// </summary>
        protected override IEnumerator mach_update()
        {
            bool m_should_exit = false;
            while (!m_should_exit)
            {
                // LEFT and RIGHT are separate ifs, not an else-if chain, so both actions fire if
                // both flags are set in the same frame.
                if (m_input_state.LEFT)
                {
                    m_screen.DoImmediateAction("SelectLeft");
                }
                if (m_input_state.RIGHT)
                {
                    m_screen.DoImmediateAction("SelectRight");
                }
                // Cancel and accept are also separate ifs, so both branches can run in one frame
                // and each calls SetReturnValue.
                if (m_input_state.CANCEL_BTN)
                {
                    Career_JoinOrOwnReturn ret_val = new Career_JoinOrOwnReturn(HandlerAction.HA_BACK);
                    ret_val.selection = Career_JoinOrOwnReturn.ReturnValue.EXIT;
                    SetReturnValue(ret_val);
                    m_should_exit = true;
                }
                if (m_input_state.ACCEPT_BTN)
                {
                    Career_JoinOrOwnReturn ret_val = new Career_JoinOrOwnReturn(HandlerAction.HA_ACCEPT);
                    // Selection index 0 maps to JOIN. Every other index maps to OWN.
                    if (m_screen.GetValue<int>("GetSelection") == 0)
                    {
                        ret_val.selection = Career_JoinOrOwnReturn.ReturnValue.JOIN;
                    }
                    else
                    {
                        ret_val.selection = Career_JoinOrOwnReturn.ReturnValue.OWN;
                    }

                    // The league is read again here rather than reusing the value from mach_init,
                    // so the check uses whatever league is current when accept is pressed.
                    LeagueType series = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
                    // The cost and affordability are computed on every accept, but they only
                    // matter on the OWN path below.
                    int newTeamCost = CareerProgressUtil.CalculateNewTeamCost(series);
                    ICareerProgress cp = get_career_progress();
                    ICareerPlayerState cps = cp.GetCareerPlayerState();
                    // The player can afford the team when the cost is at most their money. For
                    // example, a cost of 500 against 400 available gives false, and a cost of 400
                    // against 400 gives true.
                    bool isAffordable = newTeamCost <= cps.GetMoney();

                    // If the user is trying to own a new team, check if they have the funds
                    if (ret_val.selection == Career_JoinOrOwnReturn.ReturnValue.OWN &&
                        !cp.HasPlayerOwnedTeamInLeague(series) &&
                        !isAffordable)
                    {
                        // A player who already owns a team in this league skips the money check
                        // entirely and goes to the else branch.
                        string message = "The cost to start a new team (" + newTeamCost.MakeCashString() +
                                         ") exceeds the amount of money available to you (" + cps.GetMoney().MakeCashString() + ").";
                        MachPopupHandler popup = new MachPopupHandler(HandlerAction.HA_ERROR, "Not Enough Money", message, true);
                        // Yielding the popup coroutine pauses this loop until the popup closes.
                        // m_should_exit stays false, so the player is back on the selection
                        // afterwards.
                        yield return MachUIWindowManager.DoScreen(popup);
                    }
                    else
                    {
                        // accept is set to true only on this success path. The cancel result
                        // leaves it at its default.
                        ret_val.accept = true;
                        SetReturnValue(ret_val);
                        m_should_exit = true;
                    }
                }

                yield return null;
            }
        }

        /// <summary>
        /// Returns HA_EXIT with no selection or accept flag set.
        /// </summary>
        public override Career_JoinOrOwnReturn GetExitValue()
        {
            return new Career_JoinOrOwnReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Fetches career progress from the global game state on each call. Nothing is cached.
        /// </summary>
        private ICareerProgress get_career_progress()
        {
            ICareerProgress career = GSProxy.gameState.GetCareerProgress();

            return career;
        }
    }
}
