/*
 * A slider row whose handle position tracks a float value from its data, with selected, regular
 * and disabled looks. Each look swaps between two image pairs: the highlighted handle and bar are
 * visible only when selected, and the unhighlighted pair otherwise, tinted for regular or
 * disabled. SetData and OnDeselected choose the look from the data's enabled state, and OnSelected
 * forces the selected one. Stepping, arrows and SetEnabled do nothing here, so the value changes
 * only through the data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachVerticalList_Slider : AMachVListSwitchable
    {
        // Inspector Fields
        [SerializeField]
        private RectTransform				travelPath;
        [SerializeField]
        private Image						handleImage;
        [SerializeField]
        private Image						barImage;
        [SerializeField]
        private Image						handleUnhighlightImage;
        [SerializeField]
        private Image						barUnhighlightImage;

        /// <summary>
        /// Set only by the selected and regular looks. SetData uses it to keep the highlight when
        /// new data is bound to a selected row.
        /// </summary>
        private bool						m_is_selected;
        protected DORNEMEXAnimationSystem m_anim_sys;

        // Methods
        private void set_state_to_selected()
        {
            handleImage.gameObject.SetActive(true);
            barImage.gameObject.SetActive(true);
            handleUnhighlightImage.gameObject.SetActive(false);
            barUnhighlightImage.gameObject.SetActive(false);

            Color selectedColor = MachStyleSupplier.verticalControllerMappingSelectedTextColor;
            handleImage.color = selectedColor;
            barImage.color = selectedColor;
            m_is_selected = true;
        }
        /// <summary>
        /// Leaves m_is_selected unchanged. A selected row that gets disabled data and then enabled
        /// data again comes back highlighted.
        /// </summary>
        private void set_state_to_disabled()
        {
            handleImage.gameObject.SetActive(false);
            barImage.gameObject.SetActive(false);
            handleUnhighlightImage.gameObject.SetActive(true);
            barUnhighlightImage.gameObject.SetActive(true);

            Color disableColor = MachStyleSupplier.verticalControllerMappingDisabledTextColor;
            handleUnhighlightImage.color = disableColor;
            barUnhighlightImage.color = disableColor;
        }
        private void set_state_to_regular()
        {
            handleImage.gameObject.SetActive(false);
            barImage.gameObject.SetActive(false);
            handleUnhighlightImage.gameObject.SetActive(true);
            barUnhighlightImage.gameObject.SetActive(true);

            Color selectColor = MachStyleSupplier.verticalControllerMappingUnselectedTextColor;
            handleUnhighlightImage.color = selectColor;
            barUnhighlightImage.color = selectColor;

            m_is_selected = false;
        }

        public override IEnumerator Increment(bool is_at_edge)
        {
            yield break;
        }
        public override IEnumerator Decrement(bool is_at_edge)
        {
            yield break;
        }

        public override void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system)
        {
            m_anim_sys = anim_system;
        }

        public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
        { }

        public override void SetEnabled(bool enable)
        { }

        /// <summary>
        /// The look is applied before visibility, so a hidden row already has the right images when
        /// it is shown again.
        /// </summary>
        public override void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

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

            gameObject.SetActive(m_data.IsVisible());
        }

        /// <summary>
        /// The target x is the travel path's width times the data value, so the value acts as a
        /// fraction of the path: width 400 and value 0.25 give 100. Each handle moves halfway
        /// toward the target per frame until it is within half a unit, then snaps. From x 0 the
        /// steps are 50, 75, 87.5 and so on, landing exactly on 100 on the ninth frame. The easing
        /// is per frame, not per second, so it finishes sooner at higher frame rates.
        /// </summary>
        private void set_slider_pos()
        {
            float travelPos = travelPath.sizeDelta.x * m_data.GetFloatValue();
            // Both handles are checked because each keeps its own position while only one pair is
            // visible. The hidden handle moves too, so switching looks shows no jump.
            if (travelPos != handleImage.rectTransform.anchoredPosition.x ||
                travelPos != handleUnhighlightImage.rectTransform.anchoredPosition.x)
            {
                float currX = handleImage.rectTransform.anchoredPosition.x;
                float newX = currX;
                if (Mathf.Abs(currX - travelPos) > 0.5f)
                {
                    newX = Mathf.Lerp(currX, travelPos, 0.5f);
                }
                else
                {
                    newX = travelPos;
                }
                handleImage.rectTransform.anchoredPosition = new Vector2(newX, handleImage.rectTransform.anchoredPosition.y);

                currX = handleUnhighlightImage.rectTransform.anchoredPosition.x;
                newX = currX;
                if (Mathf.Abs(currX - travelPos) > 0.5f)
                {
                    newX = Mathf.Lerp(currX, travelPos, 0.5f);
                }
                else
                {
                    newX = travelPos;
                }
                handleUnhighlightImage.rectTransform.anchoredPosition = new Vector2(newX, handleUnhighlightImage.rectTransform.anchoredPosition.y);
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

        /// <summary>
        /// Nothing moves until data is bound, since the target comes from GetFloatValue.
        /// </summary>
        private void Update()
        {
            if (m_data != null)
            {
                set_slider_pos();
            }
        }

    }
}
