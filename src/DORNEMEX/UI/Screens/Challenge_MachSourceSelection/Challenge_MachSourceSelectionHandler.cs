/*
 * Defines the source selection's return value and the handler that turns input into it.
 * mach_update checks each input independently every frame and exits on cancel or accept, reporting
 * EXIT, STORE or SELECT_CHALLENGE along with any chosen pack.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.AudioSystem;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.MachUI;
using UnityEngine;
using DORNEMEX.Game;

namespace DORNEMEX.UI.Screens.Challenge_MachSourceSelection
{
    public class Challenge_MachSourceSelectionReturn : HandlerReturn
    {
        public enum ReturnValue
        {
            EXIT,
            STORE,
            SELECT_CHALLENGE
        }

        /// <summary>
        /// Defaults to EXIT; scenario_selection is set only for SELECT_CHALLENGE.
        /// </summary>
        public ReturnValue selection;
        public IScenarioPack scenario_selection;

        public Challenge_MachSourceSelectionReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }


    public class Challenge_MachSourceSelectionHandler : AMachScreenHandler<Challenge_MachSourceSelectionReturn>
    {
        public Challenge_MachSourceSelectionHandler() : base( typeof(Challenge_MachSourceSelection).ToString(), HandlerAction.HA_PRESENT)
        {
        }

        protected override IEnumerator mach_update()
        {
            bool m_should_exit = false;
            // The inputs are separate ifs, so several can act in one frame; if cancel and accept
            // arrive together, accept's return value replaces cancel's.
            while (!m_should_exit)
            {
                if(m_input_state.LEFT)
                {
                    m_screen.DoImmediateAction("SelectLeft");
                }
                if(m_input_state.RIGHT)
                {
                    m_screen.DoImmediateAction("SelectRight");
                }
                if(m_input_state.CANCEL_BTN)
                {
                    var ret = new Challenge_MachSourceSelectionReturn(HandlerAction.HA_BACK);
                    ret.selection = Challenge_MachSourceSelectionReturn.ReturnValue.EXIT;
                    SetReturnValue(ret);
                    m_should_exit = true;
                }
                if(m_input_state.ACCEPT_BTN)
                {
                    var ret = new Challenge_MachSourceSelectionReturn(HandlerAction.HA_ACCEPT);
                    var payload = m_screen.GetValue<Challenge_MachSourceSelection.EventOrShop>("GetSelectedPayload");
                    // A payload that matches neither case leaves selection at its default, EXIT,
                    // while the action stays HA_ACCEPT.
                    if(payload.scenario_pack != null && !payload.is_store)
                    {
                        ret.selection = Challenge_MachSourceSelectionReturn.ReturnValue.SELECT_CHALLENGE;
                        ret.scenario_selection = payload.scenario_pack;
                    }
                    else if(payload.scenario_pack == null && payload.is_store)
                    {
                        ret.selection = Challenge_MachSourceSelectionReturn.ReturnValue.STORE;
                        ret.scenario_selection = null;
                    }
                    SetReturnValue(ret);
                    m_should_exit = true;
                }
                // Yields once per pass, including the final pass after exit is set.
                yield return null;
            }
        }

        public override Challenge_MachSourceSelectionReturn GetExitValue()
        {
            return new Challenge_MachSourceSelectionReturn(HandlerAction.HA_EXIT);
        }
    }
}
