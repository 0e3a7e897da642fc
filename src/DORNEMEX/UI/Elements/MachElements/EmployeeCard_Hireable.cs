/*
 * Presents one hireable employee in a menu list. IMachListable.SetData copies the data's headshot,
 * colors the border by whichever of three levels is highest, and then shows or hides the card by
 * the data's visibility. Selection is kept only as a flag. Every query method reads the stored
 * data, so SetData has to run before any of them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Utility.Coroutines;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class EmployeeCard_Hireable
        : AMachVisual
        , IMachListable<IMachMenuButtonDisplayable>
        , IMGIAnimatable
    {
        [SerializeField] Image m_dept_border;
        [SerializeField] Image m_headshot_image;
        [SerializeField] GameObject m_darkener;
        [SerializeField] Animator m_button_animator;
        [SerializeField] bool m_display_only;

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
        /// Disabled data leaves the sprite and border as they were, and only visibility and the
        /// darkener are updated. A null image also keeps the previous sprite.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            if (m_data.IsEnabled())
            {
                if (m_data.GetImage() != null)
                {
                    m_headshot_image.sprite = m_data.GetImage();
                }

                int eng_level = m_data.GetInt5();
                int aero_level = m_data.GetInt6();
                int susp_level = m_data.GetInt7();
                // Ties go to the first match in engine, aero, suspension order. With levels 3, 5,
                // 5 the maximum is 5, engine misses, and aero wins even though suspension also
                // equals 5. One of the three always equals the maximum, so a color is always set.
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

                // Re-applies the current flag, so the selection state carries across a data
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
            gameObject.SetActive(m_data.IsVisible());
            // Display-only cards keep the darkener off whatever the data says.
            m_darkener.SetActive(!m_display_only);
        }
        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }
        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            // Finishes at once; interacting plays nothing on this card.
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
