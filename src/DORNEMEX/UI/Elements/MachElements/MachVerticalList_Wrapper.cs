/*
 * A labelled list row that can hold an inner switchable control. It forwards data, visual setup,
 * arrow state, enabling, stepping and interaction to that control. The row styles its own label
 * and background for selected, regular and disabled looks, and the selected and regular looks also
 * pass selection on to the inner control. InitVisuals finds an Animator on the same object and
 * builds the selection animations, so it must run before animated transitions can play.
 * m_is_selected takes priority over the data's enabled state when data is bound or enabling
 * changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachVerticalList_Wrapper : AMachVerticalListBase 
    {
        [SerializeField]
        private AMachVListSwitchable	m_switch            = null;
        [SerializeField]
        private TextMeshProUGUI			label_text          = null;
        [SerializeField]
        private Image					label_bg            = null;
        [SerializeField]
        private GameObject				attach_point        = null;
        /// <summary>
        /// When set, InitVisuals keeps the label's own font instead of applying the shared wrapper
        /// font.
        /// </summary>
        [SerializeField]
        private bool					m_use_local_label_style;

        private bool DOESNT_LOOP = false;
        private Animator m_anim;
        private DORNEMEXAnimator m_anim_selected;
        private DORNEMEXAnimator m_anim_deselected;
        private const string ON_SELECTED = "On_Selected";
        private const string ON_DESELECTED = "On_Deselected";

        private bool m_is_selected = false;

        /// <summary>
        /// Animation is optional. It plays only when requested and when InitVisuals found an
        /// Animator that is active and enabled. Otherwise the row just snaps to the style.
        /// </summary>
        private void set_state_to_selected(bool is_animated)
        {
            m_is_selected = true;

            set_selected_style();

            if(is_animated && m_anim != null && m_anim.isActiveAndEnabled)
            {
                m_anim_system.PlayDecoration(m_anim_selected);
            }
        }
        private void set_state_to_regular(bool is_animated)
        {
            m_is_selected = false;

            set_deselected_style();

            if(is_animated &&m_anim != null && m_anim.isActiveAndEnabled)
            {
                m_anim_system.PlayDecoration(m_anim_deselected);
            }
        }
        /// <summary>
        /// Unlike the other two looks, this does not notify the inner control, which gets its state
        /// through SetData and SetEnabled.
        /// </summary>
        private void set_state_to_disabled()
        {
            m_is_selected = false;
            if(label_text != null)
            {
                label_text.fontSize = MachStyleSupplier.verticalListWrapperDisabledTextSize;
                label_text.color = MachStyleSupplier.verticalListWrapperDisabledTextColor;
            }
            if(label_bg != null)
            {
                label_bg.sprite = MachStyleSupplier.verticalListWrapperDisabledBg;
            }
        }
        /// <summary>
        /// Public, so it can be called without changing m_is_selected or playing an animation. It
        /// also selects the inner control.
        /// </summary>
        public void set_selected_style()
        {
            if (label_text != null)
			{
				label_text.fontSize = MachStyleSupplier.verticalListWrapperSelectedTextSize;
				label_text.color = MachStyleSupplier.verticalListWrapperSelectedTextColor;
			}
			if(label_bg != null)
			{
				label_bg.sprite = MachStyleSupplier.verticalListWrapperSelectedBg;
			}
            if (m_switch != null)
            {
                m_switch.OnSelected();
            }
        }
        public void set_deselected_style()
        {
            if(label_text != null)
			{
				label_text.fontSize = MachStyleSupplier.verticalListWrapperUnselectedTextSize;
				label_text.color = MachStyleSupplier.verticalListWrapperUnselectedTextColor;
			}
			if(label_bg != null)
			{
				label_bg.sprite = MachStyleSupplier.verticalListWrapperUnselectedBg;
			}
            if (m_switch != null)
            {
                m_switch.OnDeselected();
            }
        }


        /// <summary>
        /// The inner control gets the data before the row picks its look, because the chosen look
        /// then calls the control's OnSelected or OnDeselected. A row that is already selected
        /// stays selected even if the new data is disabled. Otherwise the data's enabled state
        /// picks regular or disabled.
        /// </summary>
        public override void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            gameObject.SetActive(m_data.IsVisible());

            if (label_text != null)
            {
                label_text.text = (m_data as IMachMenuButtonDisplayable).GetTitle();
            }

            if (m_switch != null)
            {
                m_switch.SetData(data);
            }

            if (m_is_selected)
            {
                set_state_to_selected(false);
            }
            else if (m_data.IsEnabled())
            {
                set_state_to_regular(false);
            }
            else 
            {
                set_state_to_disabled();
            }
        }

        /// <summary>
        /// Selection is always animated and does not check whether the data is enabled.
        /// </summary>
        public override void OnSelected()
        {
            set_state_to_selected(true);
        }

        public override void OnDeselected()
		{
            if (m_data.IsEnabled())
            {
                set_state_to_regular(true);
            }
            else
            {
                set_state_to_disabled();
            }
        }

        public override IEnumerator OnInteracted()
        {
            if (m_switch != null)
            {
                m_switch.OnInteracted();
            }

            yield break;
        }

        /// <summary>
        /// Yields the inner control's enumerator, so whatever drives this coroutine can run the
        /// inner step. With no inner control, it finishes at once.
        /// </summary>
        public override IEnumerator Increment(bool is_at_edge)
        {
            if (m_switch != null)
            {
                yield return m_switch.Increment(is_at_edge);
            }
            else
            {
                yield break;
            }
        }
        public override IEnumerator Decrement(bool is_at_edge)
        {
            if (m_switch != null)
			{
				yield return m_switch.Decrement(is_at_edge);
			}
			else
			{
				yield break;
			}
        }

        public override void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system)
        {
            if(label_text != null && !m_use_local_label_style)
            {
                label_text.font = MachStyleSupplier.TMProVerticalListWrapperFont;
            }
                
            if(m_switch != null)
			{
				m_switch.InitVisuals(is_at_low_edge, is_at_high_edge, anim_system);
			}
            m_anim = gameObject.GetComponent<Animator>();
            if(m_anim != null)
            {
                m_anim_selected = new DORNEMEXAnimator(m_anim, ON_SELECTED, DOESNT_LOOP);
                m_anim_deselected = new DORNEMEXAnimator(m_anim, ON_DESELECTED, DOESNT_LOOP);
            }
        }

        public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
        {
			if ( m_switch != null )
			{
				m_switch.SetArrowStatus( is_at_low_edge, is_at_high_edge );
			}
        }

        /// <summary>
        /// Uses the same priority as SetData: a selected row keeps its highlight whatever the flag.
        /// The flag is passed to the inner control after the row restyles itself.
        /// </summary>
        public override void SetEnabled(bool enable)
        { 
            if (m_is_selected)
            {
                set_state_to_selected(false);
            }
            else if (enable)
            {
                set_state_to_regular(false);
            }
            else
            {
                set_state_to_disabled();
            }

            if (m_switch != null)
            {
                m_switch.SetEnabled(enable);
            }
        }

		public override void SetTitle(string title)
		{
			label_text.text = title;
		}

        /// <summary>
        /// Returns the attach point set on the object, which is null if none was assigned.
        /// </summary>
        public override GameObject GetAttachPoint() { return attach_point; }
    }
}
