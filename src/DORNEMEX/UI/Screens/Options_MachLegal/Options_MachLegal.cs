/*
 * Shows two legal texts in a scrolling view. mach_init copies each text asset into its text field,
 * registers named scroll actions the handler can trigger, and gives the scroller the animation
 * system. Each transition plays its animator clip after the base transition has finished.
 */
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.MachUI;
using System.Collections;
using TMPro;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Options_MachLegal
{
    public class Options_MachLegal : AMachScreen
    {
        /// <summary>
        /// Each asset's text is copied into the matching body field once, in mach_init.
        /// </summary>
        [SerializeField] TextAsset m_legal1_document;
        [SerializeField] TextAsset m_legal2_document;
        [SerializeField] TextMeshProUGUI m_cur_legal1_body;
        [SerializeField] TextMeshProUGUI m_cur_legal2_body;
        [SerializeField] MachTextScroller m_legal_scroller;
        [SerializeField] Animator m_anim;

        //////////////////////////////////////////////////// Animator constants
        const string ANIM_TRANSITION_ON = "TransitionOn";
        const string ANIM_TRANSITION_OFF = "TransitionOff";

        IEnumerator scroll_legal_down()
        {
            m_legal_scroller.ScrollDown();
            yield break;
        }

        IEnumerator scroll_legal_up()
        {
            m_legal_scroller.ScrollUp();
            yield break;
        }

        protected override void mach_init()
        {
            m_cur_legal1_body.text = m_legal1_document.text;
            m_cur_legal2_body.text = m_legal2_document.text;

            // The handler triggers these by name; each one scrolls once and finishes right away.
            m_msg_handler_registry.RegisterAction("ScrollLegalDown", scroll_legal_down);
            m_msg_handler_registry.RegisterAction("ScrollLegalUp", scroll_legal_up);

            // The scroller has to be initialized here, before any registered scroll action runs.
            m_legal_scroller.Initialize(m_anim_system);
        }
        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();

            // The animator clip runs after the base transition has finished, not alongside it.
            DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON);
            yield return m_anim_system.PlayTransition(transition_on);
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return base.mach_transition_off();

            DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF);
            yield return m_anim_system.PlayTransition(transition_off);
        }
    }

    /// <summary>
    /// Carries only the exit action; it adds no fields of its own.
    /// </summary>
    public class Options_MachLegalReturn : HandlerReturn
    {

        public Options_MachLegalReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }

    }
}
