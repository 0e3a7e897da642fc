/*
 * Scrolls a child object vertically inside this RectTransform and drives two arrow animations that
 * show whether more content lies in each direction. Initialize must be called with an animation
 * system before Update does anything. Start records the child's starting height, and every scroll
 * offset is measured from it. ScrollUp and ScrollDown move the child by speed times frame time,
 * clamped between zero and the content overflow, and press the matching arrow. Each frame, Update
 * turns the arrows off at the limits and back on otherwise.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements
{
    public class MachTextScroller : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned: Start, get_max_scroll, get_scroll and set_scroll use it unchecked.
        /// </summary>
        [SerializeField] private GameObject scrolling_object = null;

        /// <summary>
        /// Units per second. scroll multiplies it by Time.deltaTime, so a speed of 1 at 0.02 s per
        /// frame moves 0.02 units.
        /// </summary>
        [SerializeField] private float scroll_speed = 1;
        [SerializeField] private Animator m_decrement_arrow_anim = null;
        [SerializeField] private Animator m_increment_arrow_anim = null;

        private DORNEMEXAnimationSystem m_anim_sys;

        private float m_orig_pos_y;
        private ArrowAnims m_decrement_arrow;
        private ArrowAnims m_increment_arrow;

        struct ArrowAnims
        {
            public ArrowAnims(Animator init_animator, DORNEMEXAnimationSystem sys)
            {
                normal_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachNormal");
                pressed_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachPressed");
                pressed_and_turn_off_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachPressAndTurnOff");
                turn_off_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachTurnOff");
                anim_sys = sys;

                // Unknown never equals a target state, so the first Update always plays an
                // animation.
                desired_state = State.Unknown;
                actual_state = State.Unknown;
            }

            public void Reset()
            {
                actual_state = State.Unknown;
            }

            public void Press()
            {
                // Marking the arrow Pressed makes the first Update after the press finishes replay
                // its resting animation.
                actual_state = State.Pressed;
                if (!anim_sys.IsDecorationPlaying(pressed_anim))
                {
                    anim_sys.PlayDecoration(pressed_anim);
                }
            }

            /// <summary>
            /// Brings the arrow to its target look without cutting off a press. It returns while a
            /// press animation is still playing, then plays turn-off or normal once and records
            /// that state, so later frames with the same target do nothing.
            /// </summary>
            public void Update(bool is_at_extent)
            {
                desired_state = is_at_extent
                    ? State.TurnedOff
                    : State.Ready;

                if (desired_state == actual_state)
                {
                    return;
                }

                if (anim_sys.IsDecorationPlaying(pressed_anim)
                    || anim_sys.IsDecorationPlaying(pressed_and_turn_off_anim))
                {
                    return;
                }

                if (desired_state == State.TurnedOff)
                {
                    anim_sys.PlayDecoration(turn_off_anim);
                }
                else
                {
                    anim_sys.PlayDecoration(normal_anim);
                }
                actual_state = desired_state;
            }

            enum State
            {
                Unknown,
                TurnedOff,
                Ready,
                Pressed
            }

            DORNEMEXAnimator normal_anim;
            DORNEMEXAnimator pressed_anim;
            DORNEMEXAnimator pressed_and_turn_off_anim;
            DORNEMEXAnimator turn_off_anim;

            DORNEMEXAnimationSystem anim_sys;

            State desired_state;
            State actual_state;
        }

        public void Initialize(DORNEMEXAnimationSystem anim_sys)
        {
            m_anim_sys = anim_sys;
            if (m_decrement_arrow_anim != null)
            {
                m_decrement_arrow = new ArrowAnims(m_decrement_arrow_anim, m_anim_sys);
            }
            if (m_increment_arrow_anim != null)
            {
                m_increment_arrow = new ArrowAnims(m_increment_arrow_anim, m_anim_sys);
            }
        }

        void Start()
        {
            m_orig_pos_y = scrolling_object.transform.localPosition.y;
        }

        void Update()
        {
            if (m_anim_sys == null)
                return;

            var current_state = get_scroll();
            // At offset 0 nothing lies beyond the low side, so the increment arrow turns off; at
            // the overflow limit the decrement arrow does.
            m_increment_arrow.Update(current_state <= get_min_scroll());
            m_decrement_arrow.Update(current_state >= get_max_scroll());
        }

        float get_min_scroll()
        {
            return 0;
        }

        float get_max_scroll()
        {
            var rt = this.GetComponent<RectTransform>();

            var scrolling_rt = scrolling_object.GetComponent<RectTransform>();
            // Overflow of content over viewport, floored at zero. For example, 500-tall content in
            // a 300-tall view gives 200, while 200 in 300 gives 0 and no scrolling.
            var dist = scrolling_rt.rect.height - rt.rect.height;
            return DORNEMEXMath.Max(get_min_scroll(), dist);

        }

        float get_scroll()
        {
            return scrolling_object.transform.localPosition.y - m_orig_pos_y;
        }

        void set_scroll(float f)
        {
            var v = scrolling_object.transform.localPosition;
            v.y = m_orig_pos_y + f;
            scrolling_object.transform.localPosition = v;
        }

        static bool are_equal(float a, float b)
        {
            return Mathf.Approximately(a, b);
        }

        void scroll(float amount)
        {
            var current_state = get_scroll();
            var new_state = current_state + amount * Time.deltaTime;
            new_state = DORNEMEXMath.Bound(new_state, get_min_scroll(), get_max_scroll());

            // At a limit the clamp leaves the offset unchanged, so neither a move nor a press
            // animation happens.
            if (are_equal(new_state, current_state))
            {
                return;
            }
            set_scroll(new_state);

            // A negative amount, from ScrollUp, presses the increment arrow; a positive one
            // presses the decrement arrow.
            var scroll_up = amount < 0;
            if (scroll_up)
            {
                m_increment_arrow.Press();
            }
            else
            {
                m_decrement_arrow.Press();
            }
        }

        public void ScrollDown()
        {
            scroll(scroll_speed);
        }

        public void ScrollUp()
        {
            scroll(-scroll_speed);
        }

        public void ResetPos()
        {
            set_scroll(0);
            // The offset resets even before Initialize, but the arrows reset only once they exist;
            // Unknown forces the next Update to replay their animations.
            if (m_anim_sys == null)
                return;
            m_increment_arrow.Reset();
            m_decrement_arrow.Reset();
        }
    }
}
