/*
 * Generic view with a title, a body and two buttons, shared by several handlers. mach_init
 * registers five named immediate actions that handlers call on m_screen, and each action writes
 * straight into a serialized UI element. Transitions play the TransitionOn or TransitionOff state
 * on the serialized Animator, building a new DORNEMEXAnimator on each call.
 */
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.MachUI;
using System.Collections;
using TMPro;
using UnityEngine;


namespace DORNEMEX.UI.Screens.Common_MachBasicScreen
{
    public class Common_MachBasicScreen : AMachScreen
    {
        [ SerializeField ]
        private TextMeshProUGUI m_title_bar_text;

        [ SerializeField ]
        private TextMeshProUGUI m_body_text;

        [ SerializeField ]
        private GameObject m_loading_icon;

        [ SerializeField ]
        private MUI_ButtonPrompt m_cancel_button;

        [ SerializeField ]
        private MUI_ButtonPrompt m_accept_button;

        [ SerializeField ]
        private Animator m_anim;

        private const string ANIM_TRANSITION_ON = "TransitionOn";
        private const string ANIM_TRANSITION_OFF = "TransitionOff";

        private void set_title( string title_text )
        {
            m_title_bar_text.text = title_text;
        }

        private void set_body( string body_text )
        {
            m_body_text.text = body_text;
        }

        /// <summary>
        /// The button is shown or hidden from ButtonParams.is_visible, so a null label hides it and
        /// its text is set to empty.
        /// </summary>
        private void set_cancel_button( ButtonParams button_params )
        {
            m_cancel_button.SetButtonPromptText( button_params.text );
            m_cancel_button.gameObject.SetActive( button_params.is_visible );
        }

        private void set_accept_button( ButtonParams button_params )
        {
            m_accept_button.SetButtonPromptText( button_params.text );
            m_accept_button.gameObject.SetActive( button_params.is_visible );
        }

        /// <summary>
        /// Toggled by the ShowLoadingIcon action; the connection handler turns it on while it
        /// waits.
        /// </summary>
        private void show_loading_icon( bool show )
        {
            m_loading_icon.SetActive( show );
        }

        /// <summary>
        /// The strings registered here are the ones handlers pass to DoImmediateAction, and each
        /// registration fixes the argument type that action takes.
        /// </summary>
        override protected void mach_init()
        {
            m_msg_handler_registry.RegisterImmediateAction<string>( "SetTitle", set_title );
            m_msg_handler_registry.RegisterImmediateAction<string>( "SetBody", set_body );
            m_msg_handler_registry.RegisterImmediateAction<bool>( "ShowLoadingIcon", show_loading_icon );
            m_msg_handler_registry.RegisterImmediateAction<ButtonParams>( "SetCancel", set_cancel_button );
            m_msg_handler_registry.RegisterImmediateAction<ButtonParams>( "SetAccept", set_accept_button );
        }

        /// <summary>
        /// A fresh animator wrapper is made on every transition, so nothing carries over between
        /// plays.
        /// </summary>
        override protected IEnumerator mach_transition_on()
        {
            DORNEMEXAnimator transition_on = new DORNEMEXAnimator( m_anim, ANIM_TRANSITION_ON, false );
            yield return m_anim_system.PlayTransition( transition_on, false );
        }

        override protected IEnumerator mach_transition_off()
        {
            DORNEMEXAnimator transition_off = new DORNEMEXAnimator( m_anim, ANIM_TRANSITION_OFF, false );
            yield return m_anim_system.PlayTransition( transition_off, false );
        }
    }
}
