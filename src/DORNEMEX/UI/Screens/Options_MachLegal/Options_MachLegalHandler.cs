/*
 * Runs the legal-text tab. Each frame it reads player 0's scroll buttons and sends the matching
 * scroll action to the screen. When cancel is pressed, it clears input, sets a back return value
 * and leaves its update loop.
 */
using DORNEMEX.UI.MachUI;
using DORNEMEX.Input;
using System.Collections;

namespace DORNEMEX.UI.Screens.Options_MachLegal
{
    public class Options_MachLegalHandler : AMachScreenHandler<Options_MachLegalReturn>
    {
        public Options_MachLegalHandler() : base(typeof(Options_MachLegal).ToString(), HandlerAction.HA_PRESENT) { }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            IPlayerControls pc = InputSys.Global().GetPlayerControls(0);

            while (!should_exit)
            {
                // Because of the else-if, only one scroll direction runs per frame, and down wins
                // if both buttons are pressed.
                if (pc.ButtonDown(GameDigitalControlType.UI_SCROLL_DOWN))
                {
                    yield return m_screen.DoAction("ScrollLegalDown");
                }
                else if(pc.ButtonDown(GameDigitalControlType.UI_SCROLL_UP))
                {
                    yield return m_screen.DoAction("ScrollLegalUp");
                }

                // Cancel is checked after any scroll in the same frame, so a scroll and an exit
                // can both happen on one pass.
                if (m_input_state.CANCEL_BTN)
                {
                    ClearInput();
                    SetReturnValue(new Options_MachLegalReturn(HandlerAction.HA_BACK));
                    should_exit = true;
                }

                yield return null;
            }
        }
        protected override string get_tab_name()
        {
            return "Legal";
        }

        public override Options_MachLegalReturn GetExitValue()
        {
            return new Options_MachLegalReturn(HandlerAction.HA_EXIT);
        }
    }
}
