/*
 * Fills a leaderboard title bar in one of two modes and drives the animations of its two paging
 * arrows. One SetData overload shows an accumulation title with its time frame and hides the
 * lap-time displays. The other shows a logo, track name and a subtitle built from the stability
 * flag and time frame, hiding the accumulation display. InitializeVisual must run before any arrow
 * method: it stores the animation system and builds the arrow animation sets from the Animators on
 * the left and right buttons.
 */
using DORNEMEX.AudioSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    public class TitleBar_Leaderboard : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] m_lap_time_displays;

        [SerializeField]
        private GameObject m_accumulation_display;

        [SerializeField]
        private TextMeshProUGUI m_accumulation_title;
        [SerializeField]
        private TextMeshProUGUI m_accumulation_subtitle;

        [SerializeField]
        private Image m_logo;
        [SerializeField]
        private TextMeshProUGUI m_track_title;
        [SerializeField]
        private TextMeshProUGUI m_sub_category_title;

        protected DORNEMEXAnimationSystem m_anim_sys;
        [SerializeField]
        GameObject m_left_button;


        [SerializeField]
        GameObject m_right_button;
        Animator m_decrement_arrow_anim;
        Animator m_increment_arrow_anim;
        /// <summary>
        /// Bundles four named animations for one arrow's Animator; they are built once and reused
        /// by every arrow call.
        /// </summary>
        private struct ArrowAnims
        {
            public DORNEMEXAnimator normal_anim;
            public DORNEMEXAnimator pressed_anim;
            public DORNEMEXAnimator pressed_and_turn_off_anim;
            public DORNEMEXAnimator turn_off_anim;

            public ArrowAnims(Animator init_animator)
            {
                normal_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachNormal", false);
                pressed_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachPressed", false);
                pressed_and_turn_off_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachPressAndTurnOff", false);
                turn_off_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachTurnOff", false);
            }
        };
        ArrowAnims m_decrement_arrow;
        ArrowAnims m_increment_arrow;

        public void SetData(string accumulationTitle, string timeFrame, int pageNumber, int totalPages)
        {
            // Accumulation mode: every lap-time display is switched off before the accumulation
            // panel is shown.
            foreach (var display in m_lap_time_displays)
                display.SetActive(false);
            m_accumulation_display.SetActive(true);
            m_accumulation_title.text = accumulationTitle;
            m_accumulation_subtitle.text = timeFrame;
        }

        /// <summary>
        /// Lap-time mode, the inverse of the overload above.
        /// </summary>
        public void SetData(Sprite logo, string trackName, string timeFrame, int pageNumber, int totalPages, bool isSimPhysics)
        {
            foreach (var display in m_lap_time_displays)
                display.SetActive(true);
            m_accumulation_display.SetActive(false);
            m_logo.sprite = logo;
            m_track_title.text = trackName;
            // With isSimPhysics true the subtitle reads "Stability Help Off - " followed by the
            // time frame; with false it reads "Stability Help On - " followed by it.
            string subtitle = "Stability Help ";
            subtitle += isSimPhysics ? "Off " : "On ";
            subtitle += "- " + timeFrame;
            m_sub_category_title.text = subtitle;
        }

        /// <summary>
        /// Both arrows always change together: true plays the normal state on each, false plays the
        /// turn-off state on each.
        /// </summary>
        public void DisplayArrows(bool show)
        {
            if (show)
            {
                m_anim_sys.PlayDecoration(m_decrement_arrow.normal_anim);
                m_anim_sys.PlayDecoration(m_increment_arrow.normal_anim);
            }
            else
            {
                m_anim_sys.PlayDecoration(m_decrement_arrow.turn_off_anim);
                m_anim_sys.PlayDecoration(m_increment_arrow.turn_off_anim);
            }
        }

        public void InitializeVisual(DORNEMEXAnimationSystem anim_system)
        {
            m_anim_sys = anim_system;
            // Both buttons must carry an Animator, or the arrow animations are built around a null
            // reference.
            m_decrement_arrow_anim = m_left_button.GetComponent<Animator>();
            m_increment_arrow_anim = m_right_button.GetComponent<Animator>();
            m_decrement_arrow = new ArrowAnims(m_decrement_arrow_anim);
            m_increment_arrow = new ArrowAnims(m_increment_arrow_anim);
        }

        /// <summary>
        /// Plays the pressed animation on the left arrow only; PlayRightArrow does the same for the
        /// right arrow.
        /// </summary>
        public void PlayLeftArrow()
        {
            m_anim_sys.PlayDecoration(m_decrement_arrow.pressed_anim);
        }

        public void PlayRightArrow()
        {
            m_anim_sys.PlayDecoration(m_increment_arrow.pressed_anim);
        }
    }
}
