/*
 * Screen view for the loading handler. mach_init registers the SetLoadingText action, which writes
 * into a TextMeshPro label, and builds the TransitionOn and TransitionOff animators from the
 * serialized Animator. The transition coroutines play those animators, so they depend on mach_init
 * having run first.
 */
using System.Collections;
using UnityEngine;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Types;
using TMPro;

namespace DORNEMEX.UI.Screens.Common_LoadingAssets
{
    public class Common_LoadingAssets : AMachScreen
    {
        [SerializeField]
        private Animator m_screen_animator;
        /// <summary>
        /// Created in mach_init and null until then.
        /// </summary>
        private DORNEMEXAnimator transition_on;
        private DORNEMEXAnimator transition_off;

        [SerializeField]
        private TextMeshProUGUI m_loading_text;

        void set_loading_text( string loading_text )
        {
            m_loading_text.text = loading_text;
        }


        static bool is_fast_track_to_mp()
        {
            return PlatformProxy.platformFeatures.GetCommandLineParams().ShouldJumpDirectlyToMultiplayer();
        }

        override protected IEnumerator mach_transition_on()
        {
            yield return m_anim_system.PlayTransition( transition_on, false );
        }

        override protected IEnumerator mach_transition_off()
        {
            yield return m_anim_system.PlayTransition( transition_off, false );
        }

        override protected void mach_init()
        {
            // The string argument type here matches what the handler passes in its own mach_init.
            m_msg_handler_registry.RegisterImmediateAction<string>( "SetLoadingText", set_loading_text );

            transition_on = new DORNEMEXAnimator( m_screen_animator, "TransitionOn", false );
            transition_off = new DORNEMEXAnimator( m_screen_animator, "TransitionOff", false );
        }
    }
}
