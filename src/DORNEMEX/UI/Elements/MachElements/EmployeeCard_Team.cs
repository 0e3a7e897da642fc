/*
 * Draws one team slot that holds an employee, stands open, or is unusable, chosen from the data
 * given to IMachListable.SetData. Enabled data with a headshot shows the employee, with a border
 * colored by the highest of three levels. Enabled data with no headshot shows the open slot, and
 * disabled data shows the empty slot. Unlike the hireable card, it never changes its own
 * GameObject's active state. All query methods read the stored data, so SetData must come first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Utility.Coroutines;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class EmployeeCard_Team
        : AMachVisual
        , IMachListable<IMachMenuButtonDisplayable>
        , IMGIAnimatable
    {
        [SerializeField] Image m_dept_border;
        [SerializeField] Image m_headshot_image;
        [SerializeField] GameObject m_darkener;
        [SerializeField] Animator m_button_animator;
        [SerializeField] GameObject m_employee_slot;
        [SerializeField] GameObject m_available_slot;
        [SerializeField] GameObject m_empty_slot;
        [SerializeField] GameObject m_plus_sign;
        [SerializeField] GameObject m_shadow;

        bool m_is_selected = false;

        const bool IS_NOT_LOOPING = false;
        const bool IS_SKIPPABLE = true;

        const float PULSE_PAUSE = 0.25f; //pause between triggering pulse animation

        const float COUNT_PAUSE = 0.06f; //pause between incrementing the counters

        IMachMenuButtonDisplayable m_data = null;

        void set_state_to_selected()
        {
            m_is_selected = true;
        }
        void set_state_to_deselected()
        {
            m_is_selected = false;
        }

        #region IMachListable<IMachMenuButtonDisplayable>
        /// <summary>
        /// Each branch sets all six slot objects explicitly, so switching from one layout to
        /// another leaves nothing of the previous layout showing.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            if (m_data.IsEnabled())
            {
                // A present headshot is what marks the slot as occupied. The three levels are read
                // only in that case.
                var headshot = m_data.GetImage();
                if (headshot != null)
                {
                    m_employee_slot.SetActive(true);
                    m_available_slot.SetActive(false);
                    m_empty_slot.SetActive(false);
                    m_plus_sign.SetActive(false);
                    m_darkener.SetActive(true);
                    m_shadow.SetActive(true);
                    m_headshot_image.sprite = headshot;

                    int eng_level = m_data.GetInt5();
                    int aero_level = m_data.GetInt6();
                    int susp_level = m_data.GetInt7();
                    // Equal levels resolve in engine, aero, suspension order. For example, engine
                    // 4, aero 2 and suspension 4 give a maximum of 4 and the engine color.
                    int highest_opinion = DORNEMEXMath.iMax(eng_level, DORNEMEXMath.iMax(aero_level, susp_level));
                    if (eng_level == highest_opinion)
                    {
                        m_dept_border.color = MachStyleSupplier.chassisEngineColor;
                    }
                    else if (aero_level == highest_opinion)
                    {
                        m_dept_border.color = MachStyleSupplier.chassisAeroColor;
                    }
                    else if (susp_level == highest_opinion)
                    {
                        m_dept_border.color = MachStyleSupplier.chassisSuspensionColor;
                    }

                    // Re-applies the current flag so the selection state carries across a data
                    // refresh.
                    if (m_is_selected)
                    {
                        set_state_to_selected();
                    }
                    else
                    {
                        set_state_to_deselected();
                    }
                }
                else
                {
                    m_employee_slot.SetActive(false);
                    m_available_slot.SetActive(true);
                    m_empty_slot.SetActive(false);
                    // The plus sign shows only when the data reports the open slot as selectable.
                    m_plus_sign.SetActive(m_data.IsSelectable());
                    m_darkener.SetActive(true);
                    m_shadow.SetActive(true);
                }
            }
            else
            {
                m_employee_slot.SetActive(false);
                m_available_slot.SetActive(false);
                // Disabled data also turns off the darkener and shadow, which the other two
                // layouts keep on.
                m_empty_slot.SetActive(true);
                m_plus_sign.SetActive(false);
                m_darkener.SetActive(false);
                m_shadow.SetActive(false);
            }
        }
        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }
        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            // Completes immediately with no visual effect.
            yield break;
        }
        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
            set_state_to_deselected();
        }
        bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
        {
            return m_data.IsEnabled();
        }
        bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable()
        {
            return m_data.IsSelectable();
        }
        bool IMachListable<IMachMenuButtonDisplayable>.IsVisible()
        {
            return m_data.IsVisible();
        }
        #endregion
    }
}
