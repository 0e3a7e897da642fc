/*
 * Drives a vertical switch inside a horizontal department list. Two child arrows, ArrowDown and
 * ArrowUp, are animated through a shared animation system to show whether the value can still go
 * down or up. Update writes the value text with a font tag picked from the department. InitVisuals
 * has to run first, because it stores the animation system and builds the arrow animations every
 * other method plays. Arrows are visible only while the switch is selected. SetArrowStatus,
 * Increment and Decrement keep the edge flags current, and SetData applies visibility, dimming and
 * selection from the bound data.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class HorizontalList_Dept_VerticalSwitch : AMachVListSwitchable
    {
        [SerializeField] private TextMeshProUGUI switch_text;
        [SerializeField] private bool m_dark_mode;       //Is current switch element on a dark background (Chassis or Pit Crew tab)

        protected DORNEMEXAnimationSystem m_anim_sys;

        /// <summary>
        /// At the low edge the decrement arrow is shown turned off; at the high edge the increment
        /// arrow is.
        /// </summary>
        bool m_is_at_low_edge;
        bool m_is_at_high_edge;

        GameObject left_button;
        GameObject right_button;

        Animator m_decrement_arrow_anim;
        Animator m_increment_arrow_anim;

        protected bool m_is_selected = false;

        #region IMachVListSwitchable
        /// <summary>
        /// Moving up leaves the low edge, so the decrement arrow returns to normal. The increment
        /// arrow plays a press, and also turns off when the new value sits at the high edge. The
        /// coroutine finishes at once while the animations run on the animation system.
        /// </summary>
        public override IEnumerator Increment(bool is_at_edge)
        {
            //change current values
            m_is_at_high_edge = is_at_edge;
            m_is_at_low_edge = false;

            //animation
            m_anim_sys.PlayDecoration( is_at_edge ? increment_arrow.pressed_and_turn_off_anim : increment_arrow.pressed_anim );
            m_anim_sys.PlayDecoration(decrement_arrow.normal_anim);

            yield break;
        }
        /// <summary>
        /// Mirror of Increment: leaving the high edge restores the increment arrow to normal.
        /// </summary>
        public override IEnumerator Decrement(bool is_at_edge)
        {
            //change current values
            m_is_at_high_edge = false;
            m_is_at_low_edge = is_at_edge;

            //animation
            m_anim_sys.PlayDecoration( is_at_edge ? decrement_arrow.pressed_and_turn_off_anim : decrement_arrow.pressed_anim );
            m_anim_sys.PlayDecoration(increment_arrow.normal_anim);

            yield break;
        }
        #endregion

        /// <summary>
        /// Holds the four non-looping animation states for one arrow, all bound to that arrow's
        /// Animator.
        /// </summary>
        struct ArrowAnims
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
        }

        ArrowAnims decrement_arrow;
        ArrowAnims increment_arrow;

        /// <summary>
        /// Requires children named ArrowDown and ArrowUp. ArrowDown becomes the decrement arrow and
        /// ArrowUp the increment arrow. The arrows start hidden whatever the edge flags say.
        /// </summary>
        public override void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system)
        {
            //intialize vars
            m_anim_sys = anim_system;
            m_is_at_low_edge = is_at_low_edge;
            m_is_at_high_edge = is_at_high_edge;
            //initialize arrows
            left_button = transform.Find("ArrowDown").gameObject;
            right_button = transform.Find("ArrowUp").gameObject;

            m_decrement_arrow_anim = left_button.GetComponent<Animator>();
            m_increment_arrow_anim = right_button.GetComponent<Animator>();
            decrement_arrow = new ArrowAnims(m_decrement_arrow_anim);
            increment_arrow = new ArrowAnims(m_increment_arrow_anim);
            hide_arrows();
        }

        /// <summary>
        /// The edge flags are always stored, but the arrows are redrawn only while the switch is
        /// selected, so an unselected switch keeps them hidden.
        /// </summary>
        public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
        {
            m_is_at_low_edge = is_at_low_edge;
            m_is_at_high_edge = is_at_high_edge;
            if (m_is_selected)
            {
                show_arrows();
            }
        }

        /// <summary>
        /// Enabling shows the selected state with arrows; disabling clears the selection and hides
        /// them.
        /// </summary>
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

        /// <summary>
        /// Nothing plays while the GameObject is inactive. An arrow at its edge plays turn-off and
        /// the other plays normal. For example, at the low edge ArrowDown turns off and ArrowUp
        /// stays normal.
        /// </summary>
        private void show_arrows()
        {
            if (this.gameObject.activeSelf)
            {
                m_anim_sys.PlayDecoration(m_is_at_low_edge ? decrement_arrow.turn_off_anim : decrement_arrow.normal_anim);
                m_anim_sys.PlayDecoration(m_is_at_high_edge ? increment_arrow.turn_off_anim : increment_arrow.normal_anim);
            }
        }

        private void hide_arrows()
        {
            if (this.gameObject.activeSelf)
            {
                m_anim_sys.PlayDecoration(decrement_arrow.turn_off_anim);
                m_anim_sys.PlayDecoration(increment_arrow.turn_off_anim);
            }
        }
        
        private void set_state_to_selected()
        {
            m_is_selected = true;
            show_arrows();
        }

        /// <summary>
        /// Does not clear m_is_selected. The half alpha is undone only by SetData with enabled
        /// data.
        /// </summary>
        private void set_state_to_disabled()
        {
            hide_arrows();

            CanvasGroup canvas = GetComponent<CanvasGroup>();
            if (canvas != null)
            {
                canvas.alpha = .5f;
            }
        }

        private void set_state_to_regular()
        {
            m_is_selected = false;
            hide_arrows();
        }

        #region IMachListable<IMachMenuButtonDisplayable>
        /// <summary>
        /// Visibility is applied before any arrow animation, so an item hidden here skips the
        /// animations, which check activeSelf. Enabled data restores full alpha and re-applies the
        /// current selection flag.
        /// </summary>
        public override void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            gameObject.SetActive(m_data.IsVisible());
            if (m_data.IsEnabled())
            {
                CanvasGroup canvas = GetComponent<CanvasGroup>();
                if (canvas != null)
                {
                    canvas.alpha = 1f;
                }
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

        /// <summary>
        /// Disabled data keeps its dimmed look after losing focus.
        /// </summary>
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
        #endregion

        /// <summary>
        /// Rebuilds the label every frame as a font tag followed by GetInt3(). Disabled data shows
        /// the disabled tag with two dashes instead. Only a selected switch whose GetInt() is 0 or
        /// more gets a highlight tag.
        /// </summary>
        void Update()
        {
            if (m_data != null)
            {
                if (m_data.IsEnabled())
                {
                    string putting_string = MachStyleSupplier.trainingDeptNonhighlightedFont;
                    if (m_is_selected && m_data.GetInt() > -1)
                    {
                        int type = m_data.GetInt();
                        // Values 0 to 2 are cast to TeamDepartmentType and matched against the
                        // three departments; one that matches none keeps the non-highlighted tag.
                        // Anything above 2 takes the pit crew highlight tag. For example, selected
                        // with GetInt() 5 and GetInt3() 7 gives the pit crew tag followed by 7.
                        if(type <= 2)
                        {
                            switch((TeamDepartmentType)m_data.GetInt())
                            {
                                case TeamDepartmentType.TDT_ENGINE:
                                    {
                                        putting_string = MachStyleSupplier.trainingEngineHighlightFont;
                                        break;
                                    }
                                case TeamDepartmentType.TDT_AERODYNAMICS:
                                    {
                                        putting_string = MachStyleSupplier.trainingAeroHighlightedFont;
                                        break;
                                    }
                                case TeamDepartmentType.TDT_SUSPENSION:
                                    {
                                        putting_string = MachStyleSupplier.trainingSuspensionHighlightFont;
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            putting_string = MachStyleSupplier.pitCrewHighlightFont;
                        }
                    }
                    putting_string += m_data.GetInt3();
                    switch_text.text = putting_string;
                }
                else
                {
                    switch_text.text = MachStyleSupplier.trainingDeptDisabledFont + "--";
                }
            }
            else
            {
                switch_text.text = string.Empty;
            }
        }
    }
}
