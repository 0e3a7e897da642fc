/*
 * Car preview screen view that registers immediate actions to set the alt1 label, toggle the alt1
 * display and set the cancel prompt, plus an OnInteract action. Whether the alt1 display is shown,
 * remembered in alt1_display_visible, gates every animation, so the Animator states play only
 * while that display is visible.
 */
using System.Collections;
using UI=DORNEMEX.UI;
using TMPro;
using UnityEngine;
using DORNEMEX;
using UnityEngine.UI;
using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.Screens.Career_CarPreview
{
	public class Career_CarPreview : UI.MachUI.AMachScreen
	{
		[SerializeField] private GameObject m_alt1_display = default;
		[SerializeField] private TextMeshProUGUI m_alt1_text = default;

        [SerializeField] private MUI_ButtonPrompt m_back_button = default;

		protected override void mach_init()
		{
			m_msg_handler_registry.RegisterImmediateAction<string>("SetAlt1Text", set_alt1_text);
			m_msg_handler_registry.RegisterImmediateAction<bool>("ShowAlt1Button", show_alt1);
			m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetCancelButton", set_cancel_button);
		}

		[SerializeField] private Animator m_anim = default;
        /// <summary>
        /// Named false flags, passed as the loop argument of DORNEMEXAnimator and the skip argument
        /// of PlayTransition.
        /// </summary>
        private bool NO_SKIP = false;
        private bool NO_LOOP = false;
        private bool alt1_display_visible = false;

        /// <summary>
        /// The visual animation runs after the base transition on, and in mach_transition_off
        /// before the base transition off, so the two orders mirror each other.
        /// </summary>
        protected override IEnumerator mach_transition_on()
		{
            yield return base.mach_transition_on();

            if(alt1_display_visible) {
                var trans_anim = new DORNEMEXAnimator(m_anim, "VisualTransitionOn", NO_LOOP);
                yield return m_anim_system.PlayTransition(trans_anim, NO_SKIP);
            }
		}

        protected override IEnumerator mach_transition_off() {
            if(alt1_display_visible) {
                var trans_anim = new DORNEMEXAnimator(m_anim, "VisualTransitionOff", NO_LOOP);
                yield return m_anim_system.PlayTransition(trans_anim, NO_SKIP);
            }

            yield return base.mach_transition_off();
        }

        void set_cancel_button(string title) {
            m_back_button.SetButtonPromptText(title);
        }
        void set_alt1_text(string title) {
			m_alt1_text.text = title;
		}

		void show_alt1(bool show) {
			m_alt1_display.SetActive(show);
            alt1_display_visible = show;
		}

        /// <summary>
        /// When the display is hidden it still yields once, so a caller awaiting OnInteract gets a
        /// completed action with no animation.
        /// </summary>
        IEnumerator on_interact() {
            if(alt1_display_visible) {
                var interact_anim = new DORNEMEXAnimator(m_anim, "VisualOnInteract", NO_LOOP);
                yield return m_anim_system.PlayTransition(interact_anim, NO_SKIP);
            }
            else {
                yield return null;
            }
		}
	}
}
