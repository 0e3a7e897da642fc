/*
 * Handles the custom career start choice. On init it builds one "Full Career" button and then one
 * button per league, in descending enum order, and sends them to the screen. Its loop waits for
 * input: accept returns the chosen button's return value, cancel returns HA_BACK_ALT, and left and
 * right move the selection. Career_CustomStartSelectReturn turns the chosen value back into a
 * LeagueType.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_CustomStartSelect
{
    public class Career_CustomStartSelectReturn : HandlerReturn
    {
        public Career_CustomStartSelectReturnValue selection;

        public Career_CustomStartSelectReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {

        }

        /// <summary>
        /// Maps the selection to a league. Any value without its own case, such as TRADITIONAL or
        /// NONE, falls back to CUP.
        /// </summary>
        public LeagueType GetLeague()
        {
            switch(selection)
            {
                case Career_CustomStartSelectReturnValue.CUP: return LeagueType.CUP;
                case Career_CustomStartSelectReturnValue.XFINITY: return LeagueType.XFINITY;
                case Career_CustomStartSelectReturnValue.TRUCK: return LeagueType.TRUCK;
                case Career_CustomStartSelectReturnValue.DIRT: return LeagueType.DIRT;

                default: return LeagueType.CUP;
            }
        }
    }

    public class Career_CustomStartSelectHandler : AMachScreenHandler<Career_CustomStartSelectReturn>
    {
        public Career_CustomStartSelectHandler(HandlerAction handlerAction) : base(typeof(Career_CustomStartSelect).ToString(), handlerAction)
        {

        }

        protected override void mach_init()
        {
            List<CustomStartButtonInfo> premade_buttons = new List<CustomStartButtonInfo>();

            // The Full Career button starts from the DIRT button's data, keeping its logo,
            // contract flag and header index. It then overrides the label and the payload.
            CustomStartButtonInfo csbi = make_custom_button_info(LeagueType.DIRT);

            csbi.label = "Full Career";
            csbi.payload = Career_CustomStartSelectReturnValue.TRADITIONAL;
            premade_buttons.Add(csbi);

            // Adds one button per league below MAX, starting from the highest enum value, so they
            // follow Full Career in descending order.
            for(int i = (int)LeagueType.MAX - 1; i >= 0; i--)
            {
                premade_buttons.Add(make_custom_button_info((LeagueType)i));
            }

            m_screen.DoImmediateAction("SetButtons", premade_buttons);
        }

        private CustomStartButtonInfo make_custom_button_info(LeagueType league)
        {
            ILeagueInfo league_info = Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(league);
            Sprite logo = league_info.logo;
            string label = league_info.shortName;
            bool is_contract = league == LeagueType.DIRT;
            int tracks_won = 0;
            int wins = 0;
            bool enabled = true;

            // The header index is the league's enum value plus one. For example, league value 2
            // uses header 3. Both the track and win counts are passed as zero.
            return new CustomStartButtonInfo(logo, label, false, is_contract, wins, tracks_won, (int)league + 1, convert_league_to_return_value(league), enabled);
        }

        protected override IEnumerator mach_transition_on()
        {
            IEnumerator i = base.mach_transition_on();
            yield return i;
        }

        /// <summary>
        /// The input branches loop again without yielding, and ClearInput runs first in each one.
        /// The loop yields a frame only when no handled input is set.
        /// </summary>
        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            while(!should_exit)
            {
                if(m_input_state.ACCEPT_BTN)
                {
                    ClearInput();
                    Career_CustomStartSelectReturn return_val = new Career_CustomStartSelectReturn(HandlerAction.HA_ACCEPT);
                    return_val.selection = m_screen.GetValue<Career_CustomStartSelectReturnValue>("GetReturnValuePayload");
                    SetReturnValue(return_val);
                    should_exit = true;
                }
                else if(m_input_state.CANCEL_BTN)
                {        
                    ClearInput();
                    SetReturnValue(new Career_CustomStartSelectReturn(HandlerAction.HA_BACK_ALT));
                    should_exit = true;
                }
                else if(m_input_state.LEFT)
                {
                    ClearInput();
                    m_screen.DoImmediateAction("SelectLeft");
                }
                else if(m_input_state.RIGHT)
                {
                    ClearInput();
                    m_screen.DoImmediateAction("SelectRight");
                }
                else
                {
                    yield return null;
                }
            }
        }

        public override Career_CustomStartSelectReturn GetExitValue()
        {
            return new Career_CustomStartSelectReturn(HandlerAction.HA_EXIT);
        }

        private Career_CustomStartSelectReturnValue convert_league_to_return_value(LeagueType type)
        {
            switch(type)
            {
                case LeagueType.CUP: return Career_CustomStartSelectReturnValue.CUP;
                case LeagueType.XFINITY: return Career_CustomStartSelectReturnValue.XFINITY;
                case LeagueType.TRUCK: return Career_CustomStartSelectReturnValue.TRUCK;
                case LeagueType.DIRT: return Career_CustomStartSelectReturnValue.DIRT;
            }

            // Any league without a case maps to NONE.
            return Career_CustomStartSelectReturnValue.NONE;
        }
    }
}
