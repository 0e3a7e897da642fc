/*
 * Wraps any loading coroutine in a screen. The caller's IEnumerator is stored at construction and
 * run to completion inside mach_update, after which an HA_UNPRESENT return is set. The screen
 * shows a fixed loading label, cannot be interrupted and is kept out of screen history.
 */
using System.Collections;
using UnityEngine;
using DORNEMEX.UI.MachUI;


namespace DORNEMEX.UI.Screens.Common_LoadingAssets
{
    public class Common_LoadingAssetsReturn : HandlerReturn
    {
        public Common_LoadingAssetsReturn( HandlerAction action_to_exit )
            : base( action_to_exit )
        {
        }
    }

    public class Common_LoadingAssetsHandler : AMachScreenHandler<Common_LoadingAssetsReturn>
    {
        private IEnumerator m_coroutine;
        private string m_loading_text;

        /// <summary>
        /// The coroutine is not started here; it runs only when mach_update yields it.
        /// </summary>
        public Common_LoadingAssetsHandler( IEnumerator loading_function )
            : base( typeof( Common_LoadingAssets ).ToString(), HandlerAction.HA_PRESENT )
        {
            m_coroutine = loading_function;

            m_loading_text = "LOADING . . .";

            m_interruptible = false;
        }

        override protected bool m_uses_screen_history_system { get { return false; } }

        override protected void mach_init()
        {
            // Pushes the stored label to the screen's SetLoadingText action.
            m_screen.DoImmediateAction( "SetLoadingText", m_loading_text );
        }

        override protected IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();
        }

        override protected IEnumerator mach_update()
        {
            yield return m_coroutine;
            SetReturnValue( new Common_LoadingAssetsReturn( HandlerAction.HA_UNPRESENT ) );
        }

        public override Common_LoadingAssetsReturn GetExitValue()
        {
            return new Common_LoadingAssetsReturn( HandlerAction.HA_EXIT );
        }
    }
}
