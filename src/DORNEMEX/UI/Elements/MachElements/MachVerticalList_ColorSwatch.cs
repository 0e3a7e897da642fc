/*
 * A list row with a color swatch between left and right arrows used to step through values.
 * InitVisuals must run first: it stores the animation system, finds the ArrowLeft and ArrowRight
 * children and builds their animation sets, and the other methods use these without null checks.
 * SetData, OnSelected and OnDeselected move the row between selected, regular and disabled states,
 * which set swatch alpha and show or hide the arrows. Increment and Decrement play press
 * animations and record whether the value sits at an edge, and Update recopies the data color
 * every frame at full alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachVerticalList_ColorSwatch : AMachVListSwitchable
    {
        [SerializeField] private Image color_swatch;

        /// <summary>
        /// Set by InitVisuals; every arrow animation is played through it.
        /// </summary>
        protected DORNEMEXAnimationSystem m_anim_sys;

        /// <summary>
        /// Edge flags decide whether show_arrows turns an arrow off: an arrow at its edge stays off
        /// because no further step is possible in that direction.
        /// </summary>
        private bool m_is_at_low_edge;
        private bool m_is_at_high_edge;

        private GameObject left_button;
        private GameObject right_button;

        private Animator m_decrement_arrow_anim;
        private Animator m_increment_arrow_anim;

        /// <summary>
        /// True while the row is selected. SetArrowStatus redraws the arrows only while it is set,
        /// and SetData reuses it to restore the selected look after new data arrives.
        /// </summary>
        protected bool m_is_selected;

        private ArrowAnims decrement_arrow;
        private ArrowAnims increment_arrow;

        /// <summary>
        /// Four animations bound to one arrow's Animator: idle, pressed, pressed then switched off,
        /// and switched off.
        /// </summary>
        struct ArrowAnims
        {
            public ArrowAnims(Animator init_animator)
            {
                normal_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachNormal");
                pressed_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachPressed");
                pressed_and_turn_off_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachPressAndTurnOff");
                turn_off_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachTurnOff");
            }

            public DORNEMEXAnimator normal_anim;
            public DORNEMEXAnimator pressed_anim;
            public DORNEMEXAnimator pressed_and_turn_off_anim;
            public DORNEMEXAnimator turn_off_anim;
        }

        /// <summary>
        /// After a step up, the value can no longer be at the low edge, so that flag clears and the
        /// decrement arrow returns to normal. The increment arrow plays press-and-turn-off when
        /// this step reached the high edge, and a plain press otherwise. The coroutine finishes
        /// without waiting a frame.
        /// </summary>
        public override IEnumerator Increment(bool is_at_edge)
        {
            m_is_at_high_edge = is_at_edge;
            m_is_at_low_edge = false;
            m_anim_sys.PlayDecoration(is_at_edge ? increment_arrow.pressed_and_turn_off_anim : increment_arrow.pressed_anim);
            m_anim_sys.PlayDecoration(decrement_arrow.normal_anim);
            yield break;
        }

        /// <summary>
        /// Mirror of Increment: clears the high edge, and turns the decrement arrow off when this
        /// step reaches the low edge.
        /// </summary>
        public override IEnumerator Decrement(bool is_at_edge)
        {
            m_is_at_high_edge = false;
            m_is_at_low_edge = is_at_edge;
            m_anim_sys.PlayDecoration(is_at_edge ? decrement_arrow.pressed_and_turn_off_anim : decrement_arrow.pressed_anim);
            m_anim_sys.PlayDecoration(increment_arrow.normal_anim);
            yield break;
        }

        public override void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system)
        {
            m_anim_sys = anim_system;

            m_is_at_low_edge = is_at_low_edge;
            m_is_at_high_edge = is_at_high_edge;

            // Transform.Find returns null when a child is missing, so both children must exist
            // under these names or the .gameObject access throws.
            left_button = transform.Find("ArrowLeft").gameObject;
            right_button = transform.Find("ArrowRight").gameObject;

            m_decrement_arrow_anim = left_button.GetComponent<Animator>();
            m_increment_arrow_anim = right_button.GetComponent<Animator>();

            decrement_arrow = new ArrowAnims(m_decrement_arrow_anim);
            increment_arrow = new ArrowAnims(m_increment_arrow_anim);

            // Rows start with both arrows off; the arrows appear only once the row is selected.
            hide_arrows();
        }

        public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
        {
            m_is_at_low_edge = is_at_low_edge;
            m_is_at_high_edge = is_at_high_edge;
            if (m_is_selected)
            {
                show_arrows();
            }
        }

        public override void SetEnabled(bool enable)
        {
            if (enable)
            {
                set_state_to_selected();
            }
            else
            {
                set_state_to_regular();
            }
        }

        private void show_arrows()
        {
            // Arrow animations are skipped while the row's own GameObject is inactive, for example
            // after SetData hid it for invisible data.
            if (gameObject.activeSelf)
            {
                m_anim_sys.PlayDecoration(m_is_at_low_edge ? decrement_arrow.turn_off_anim : decrement_arrow.normal_anim);
                m_anim_sys.PlayDecoration(m_is_at_high_edge ? increment_arrow.turn_off_anim : increment_arrow.normal_anim);
            }
        }

        private void hide_arrows()
        {
            if (gameObject.activeSelf)
            {
                m_anim_sys.PlayDecoration(decrement_arrow.turn_off_anim);
                m_anim_sys.PlayDecoration(increment_arrow.turn_off_anim);
            }
        }

        private void set_state_to_selected()
        {
            Color color = color_swatch.color;
            color.a = 1f;
            color_swatch.color = color;
            
            m_is_selected = true;
            show_arrows();
        }

        /// <summary>
        /// Half alpha marks the swatch as disabled; m_is_selected is left as it was.
        /// </summary>
        private void set_state_to_disabled()
        {
            Color color = color_swatch.color;
            color.a = 0.5f;
            color_swatch.color = color;

            hide_arrows();
        }

        private void set_state_to_regular()
        {
            Color color = color_swatch.color;
            color.a = 1f;
            color_swatch.color = color;

            m_is_selected = false;
            hide_arrows();
        }

        public override void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            // Visibility is applied before the state change, so a hidden row skips the arrow
            // animations.
            gameObject.SetActive(m_data.IsVisible());
            
            Color color = m_data.GetColor();
            color.a = 1f;
            color_swatch.color = color;

            // Disabled data takes priority over selection; enabled data reapplies whichever of the
            // selected or regular states the row was already in.
            if (m_data.IsEnabled())
            {
                if (m_is_selected)
                {
                    set_state_to_selected();
                }
                else
                {
                    set_state_to_regular();
                }
            }
            else
            {
                set_state_to_disabled();
            }
        }

        public override void OnSelected()
        {
            set_state_to_selected();
        }

        public override void OnDeselected()
        {
            if (m_data.IsEnabled())
            {
                set_state_to_regular();
            }
            else
            {
                set_state_to_disabled();
            }
        }

        void Update()
        {
            if (m_data != null)
            {
                Color color = m_data.GetColor();
                color.a = 1f;
                color_swatch.color = color;
            }
            else
            {
                color_swatch.color = Color.white;
            }
        }
    }
}
