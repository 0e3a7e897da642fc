/*
 * Visual side of a grid menu button. An overlapping-button animation system drives the selected
 * and deselected look, a canvas group dims disabled buttons to half alpha, and two optional extra
 * images follow the selection. IMachListable.SetData picks the regular, selected or disabled look
 * from the data and the animation system's current selection. Update rewrites the label from the
 * data every frame, so text changes show without another SetData call.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class GridMenuButtonVisualElement
        : AMachVisual
        , IMachListable<IMachMenuButtonDisplayable>
        , IMGIAnimatable
    {
        [SerializeField] TextMeshProUGUI m_label_text;
        [SerializeField] OverlapingButtonAnimationSystem m_overlaping_button_anim_sys;
        [SerializeField] CanvasGroup m_main_canvas_group;
        [SerializeField] Image m_extra_selected_image;
        [SerializeField] Image m_extra_deselected_image;

        IMachMenuButtonDisplayable m_data = null;

        void set_state_to_regular(bool instant)
        {
            m_overlaping_button_anim_sys.SetSelected(false, instant);
            m_main_canvas_group.alpha = 1.0f;
            select_helper(false);
        }
        void set_state_to_selected(bool instant)
        {
            m_overlaping_button_anim_sys.SetSelected(true, instant);
            m_main_canvas_group.alpha = 1.0f;
            select_helper(true);
        }
        /// <summary>
        /// Reuses the regular look and then halves the alpha, so a disabled button always appears
        /// deselected.
        /// </summary>
        void set_state_to_disabled(bool instant)
        {
            set_state_to_regular(instant);
            m_main_canvas_group.alpha = 0.5f;
            select_helper(false);
        }

        /// <summary>
        /// Either image may be unassigned and is then skipped. An assigned image without a sprite
        /// stays hidden in both states.
        /// </summary>
        private void select_helper(bool is_selected)
        {
            if (m_extra_selected_image != null)
            {
                m_extra_selected_image.enabled = is_selected && (m_extra_selected_image.sprite != null);
            }
            if (m_extra_deselected_image != null)
            {
                m_extra_deselected_image.enabled = !is_selected && (m_extra_deselected_image.sprite != null);
            }
        }

        /// <summary>
        /// Snaps to the regular look without animation before initializing the animation system.
        /// </summary>
        public void Init()
        {
            set_state_to_regular(true);
            m_overlaping_button_anim_sys.Init();
        }

        /// <summary>
        /// This public method plays the press animation. Calls made through IMachListable reach the
        /// explicit implementation below instead, which finishes at once.
        /// </summary>
        public IEnumerator OnInteracted()
        {
            yield return m_overlaping_button_anim_sys.OnInteracted();
        }

        void Update()
        {
            if (m_data != null)
            {
                // Read every frame, so the label follows the data; with no data bound, the label
                // is cleared.
                m_label_text.text = m_data.GetLabel();
            }
            else
            {
                m_label_text.text = string.Empty;
            }
        }

        #region IMachListable<IMachMenuButtonDisplayable>

        /// <summary>
        /// A button the animation system already holds as selected keeps its selected look, with an
        /// animated transition. Otherwise the regular or disabled look is applied instantly.
        /// Visibility is applied last.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            if (m_data.IsEnabled())
            {
                if (m_overlaping_button_anim_sys.GetSelected())
                {
                    set_state_to_selected(false);
                }
                else
                {
                    set_state_to_regular(true);
                }
            }
            else
            {
                set_state_to_disabled(true);
            }

            gameObject.SetActive(m_data.IsVisible());
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected(false);
        }

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            yield break;
        }

        /// <summary>
        /// Deselection animates back to the regular or disabled look, unlike the instant changes in
        /// SetData.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
            if (m_data.IsEnabled())
            {
                set_state_to_regular(false);
            }
            else
            {
                set_state_to_disabled(false);
            }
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
