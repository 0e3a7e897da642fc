/*
 * Shows or hides a help panel with a title and body text. It uses Appear and Disappear animations
 * played on an animation system supplied by the caller on each call.
 */
using TMPro;
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class HelpText : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_container;
        [SerializeField]
        private TextMeshProUGUI m_about_title;
        [SerializeField]
        private TextMeshProUGUI m_help_text;
        [SerializeField]
        private Animator m_anim;

        bool is_visible = false;

        // animation settings
        bool IS_NOT_LOOPING = false;

        /// <summary>
        /// An empty title keeps the previous title. Empty body text keeps the previous text but
        /// forces the panel hidden. For example, a visible panel given show true with empty body
        /// text plays Disappear.
        /// </summary>
        public void SetDisplay(bool show, string _title, string _main_text, DORNEMEXAnimationSystem anim_system)
        {
            if (_title != System.String.Empty)
            {
                m_about_title.text = _title;
            }
            if (_main_text != System.String.Empty)
            {
                m_help_text.text = _main_text;
            }
            else
            {
                show = false;
            }

            // Animates only on an actual change, so repeated calls with the same state do not
            // replay the animation.
            if (show != is_visible)
            {
                show_display(show, anim_system);
            }
        }

        private void show_display(bool show, DORNEMEXAnimationSystem anim_system)
        {
            DORNEMEXAnimator anim_cont = new DORNEMEXAnimator(m_anim, show ? "Appear" : "Disappear", IS_NOT_LOOPING);
            anim_system.PlayDecoration(anim_cont);
            // Records the state the animation leads to, so later calls compare against it.
            is_visible = show;
        }
    }
}
