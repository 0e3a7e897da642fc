/*
 * Drives the post-season splash with a per-frame coroutine that waits for cancel or accept input,
 * records a return value with the matching handler action, and then ends. GetExitValue supplies
 * HA_EXIT separately.
 */
namespace DORNEMEX.UI.Screens.Career_PostSeasonSplash
{
    using GameState;
    using MachUI;
    using System.Collections;
    using Utility;

    public class Career_PostSeasonSplashReturn : HandlerReturn
    {
        public Career_PostSeasonSplashReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }

    public class Career_PostSeasonSplashHandler : AMachScreenHandler<Career_PostSeasonSplashReturn>
    {
        public Career_PostSeasonSplashHandler(string name = null) : base(typeof(Career_PostSeasonSplash).ToString(), HandlerAction.HA_PRESENT)
        {
            
        }

        protected override IEnumerator mach_update()
        {
            // Polls once per frame until a button is pressed. Cancel is checked first, so if both
            // buttons are down in the same frame the result is HA_BACK.
            while(!m_should_exit)
            {
                if (m_input_state.CANCEL_BTN)
                {
                    this.SetReturnValue(new Career_PostSeasonSplashReturn(HandlerAction.HA_BACK));
                    m_should_exit = true;
                }
                else if (m_input_state.ACCEPT_BTN)
                {
                    this.SetReturnValue(new Career_PostSeasonSplashReturn(HandlerAction.HA_ACCEPT_NO_ANIM));
                    m_should_exit = true;
                }

                yield return null;
            }
        }

        public override Career_PostSeasonSplashReturn GetExitValue()
        {
            // Returns a fresh HA_EXIT value on each call, independent of any return value set in
            // mach_update.
            return new Career_PostSeasonSplashReturn(HandlerAction.HA_EXIT);
        }

        private bool m_should_exit;
    }
}
