/*
 * A single weekday tile in the calendar. SetData sets its text, colour and hot seat badge.
 * SetPast, SetFuture and SetToday jump the matching animation to its last frame. The Anim_ methods
 * return a new non-looping animator for a caller to put into a sequence. The Fire_Off coroutines
 * play the close or open animation on the tile's own animation system.
 */
using TMPro;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DORNEMEX.AudioSystem;

namespace DORNEMEX.UI.Screens.Popups.Career_Calendar_Popup
{
    public class WeekdayTile : MonoBehaviour
    {
        [SerializeField] private CanvasGroup m_main_canvas;
        [SerializeField] private TextMeshProUGUI m_race_title;
        [SerializeField] private TextMeshProUGUI m_race_number;
        [SerializeField] private Image m_background;

        [SerializeField] private GameObject m_hot_seat_logo;
        [SerializeField] private Image m_hot_seat_image;
        [SerializeField] private Sprite m_hot_seat_upcoming_spr;
        [SerializeField] private Sprite m_hot_seat_success_spr;
        [SerializeField] private Sprite m_hot_seat_failure_spr;

        [SerializeField] private Color m_no_event_color;

        [SerializeField] private Animator m_anim;

        private const string OPEN = "Weekday_Open";
        private const string CLOSE = "Weekday_Close";
        private const string FADE = "Weekday_Fade";
        private const string TODAY = "Weekday_Today";
        private const string FUTURE = "Weekday_Future";

        private bool IS_NOT_LOOPING = false;

        /// <summary>
        /// A separate animation system owned by the tile and used only by the Fire_Off coroutines,
        /// so they can play alongside the popup's sequence.
        /// </summary>
        private DORNEMEXAnimationSystem m_anim_system = new DORNEMEXAnimationSystem();

        private bool ALLOWS_SKIPPING = true;

        /// <summary>
        /// With an event, it shows the series name, the "#" number and the league colour, and picks
        /// a badge sprite. Without one, it clears the text, uses m_no_event_color and hides the
        /// badge, leaving the previous sprite in place.
        /// </summary>
        public void SetData(bool has_event, int event_number, string series_name, Color color, bool isFutureEvent, bool isHotSeat, bool gotHotSeatOffer)
        {
            if (has_event)
            {
                m_race_title.text = series_name + " RACE";
                m_race_number.text = "#" + event_number.ToString();
                m_background.color = color;

                m_hot_seat_logo.SetActive(isHotSeat);
                // A future event always gets the upcoming sprite. A past or current one gets
                // success if an offer was received, otherwise failure. Example: isFutureEvent
                // false and gotHotSeatOffer true gives the success sprite.
                m_hot_seat_image.sprite = isFutureEvent? m_hot_seat_upcoming_spr : gotHotSeatOffer? m_hot_seat_success_spr : m_hot_seat_failure_spr;
            }
            else
            {
                m_race_title.text = string.Empty;
                m_race_number.text = string.Empty;
                m_background.color = m_no_event_color;
                
                m_hot_seat_logo.SetActive(false);
            }
        }

        public void SetPast()
        {
            // SkipToEnd sets the final state at once, so setup shows no motion.
            Anim_FadeToPast().SkipToEnd();
        }

        public void SetFuture()
        {
            Anim_Future().SkipToEnd();
        }

        public void SetToday()
        {
            Anim_SwitchToToday().SkipToEnd();
        }

        /// <summary>
        /// Each call makes a new animator on the same Animator component, so callers do not share
        /// playback state.
        /// </summary>
        public IAnimatable Anim_SwitchToToday()
        {
            DORNEMEXAnimator animator = new DORNEMEXAnimator(m_anim, TODAY, IS_NOT_LOOPING);
            return animator;
        }

        public IAnimatable Anim_FadeToPast()
        {
            DORNEMEXAnimator animator = new DORNEMEXAnimator(m_anim, FADE, IS_NOT_LOOPING);
            return animator;
        }

        public IAnimatable Anim_Close()
        {
            DORNEMEXAnimator animator = new DORNEMEXAnimator(m_anim, CLOSE, IS_NOT_LOOPING);
            return animator;
        }

        public IAnimatable Anim_Open()
        {
            DORNEMEXAnimator animator = new DORNEMEXAnimator(m_anim, OPEN, IS_NOT_LOOPING);
            return animator;
        }

        public IAnimatable Anim_Future()
        {
            DORNEMEXAnimator animator = new DORNEMEXAnimator(m_anim, FUTURE, IS_NOT_LOOPING);
            return animator;
        }

        /// <summary>
        /// Meant to be started with StartCoroutine. Passes ALLOWS_SKIPPING as the second
        /// PlayTransition argument.
        /// </summary>
        public IEnumerator Anim_Fire_Off_Close()
        {
            yield return m_anim_system.PlayTransition((DORNEMEXAnimator)Anim_Close(), ALLOWS_SKIPPING);
        }

        public IEnumerator Anim_Fire_Off_Open()
        {
            yield return m_anim_system.PlayTransition((DORNEMEXAnimator)Anim_Open(), ALLOWS_SKIPPING);
        }
    }
}
