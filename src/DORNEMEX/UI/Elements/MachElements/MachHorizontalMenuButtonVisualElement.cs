/*
 * Draws a tab in a horizontal menu as an upper-cased label. Each state sets the label's font,
 * colour and scale from MachStyleSupplier. The state methods and do_update are protected virtual
 * so a subclass can change how it looks. The selected flag is kept here so SetData can restore the
 * selected look when it binds new data. Update copies the label from m_data every frame.
 */
using DORNEMEX;
using DORNEMEX.UI.Elements.MachElements;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachHorizontalMenuButtonVisualElement : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
    {
        #region Public members
        #endregion

        #region Protected and Private members
        [SerializeField] private TextMeshProUGUI m_label_text;
        [SerializeField] private Image m_bg_image;

        /// <summary>
        /// Set true by set_state_to_selected and false by set_state_to_regular. Disabling leaves it
        /// unchanged, so an entry that was selected comes back selected if SetData later binds
        /// enabled data.
        /// </summary>
        protected bool m_is_selected;

        protected IMachMenuButtonDisplayable m_data;
        #endregion

        protected virtual void set_state_to_regular()
        {
            m_label_text.font = MachStyleSupplier.TMProHorizontalMenuFont;
            m_label_text.color = MachStyleSupplier.horizontalMenuTextColor;
            // Regular and disabled labels are scaled to 0.8 and selected labels to 1, so selecting
            // a tab makes its label 25 percent larger (1 / 0.8).
            m_label_text.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
            m_is_selected = false;
        }

        protected virtual void set_state_to_selected()
        {
            m_label_text.font = MachStyleSupplier.TMProHorizontalMenuSelectedFont;
            m_label_text.color = MachStyleSupplier.horizontalMenuSelectedTextColor;
            m_label_text.transform.localScale = new Vector3(1f, 1f, 1f);
            m_is_selected = true;
        }

        protected virtual void set_state_to_disabled()
        {
            m_label_text.font = MachStyleSupplier.TMProHorizontalMenuDisabledFont;
            m_label_text.color = MachStyleSupplier.horizontalMenuDisabledTextColor;
            m_label_text.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }

        protected virtual void do_update()
        {
            if (m_data != null)
            {
                // string.ToUpper() with no arguments uses the current culture's casing rules.
                m_label_text.text = m_data.GetLabel().ToUpper();
            }
            else
            {
                m_label_text.text = string.Empty;
            }
        }

        #region MonoBehaviour methods
        private void OnAwake()
        {
            set_state_to_regular();
        }

        private void Update()
        {
            do_update();
        }
        #endregion

        #region IMachListable<IMachMenuButtonDisplayable> methods
        /// <summary>
        /// For enabled data, the stored flag picks selected or regular. Disabled data gets the
        /// disabled style and keeps the flag.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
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

            // Deactivating a hidden tab also stops its per-frame label refresh. do_update below
            // still sets the label once.
            gameObject.SetActive(m_data.IsVisible());

            do_update();
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            // Tabs have no interaction animation, so the enumerator ends immediately.
            yield break;
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
            // Enabled tabs go back to the regular style. Disabled tabs are restyled as disabled.
            if (m_data.IsEnabled())
            {
                set_state_to_regular();
            }
            else
            {
                set_state_to_disabled();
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
