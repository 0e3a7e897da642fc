/*
 * Draws one page of legal text in a list with legacy UI Text components. The data's title goes to
 * the page label and its label goes to the body. All three state handlers are empty, so selecting,
 * deselecting or disabling the entry changes nothing on screen. Update copies both strings from
 * m_data every frame. SetData draws them straight away.
 */
using DORNEMEX;
using DORNEMEX.UI.Elements.MachElements;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachLegalListDisplayElement : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
    {
        #region Public members
        #endregion

        #region Protected and Private members
        [SerializeField] private Text m_page_text;
        [SerializeField] private Text m_legal_text;
        private IMachMenuButtonDisplayable m_data;
        #endregion

        /// <summary>
        /// Empty, like the disabled and selected handlers below. State changes leave the entry's
        /// look as it is.
        /// </summary>
        private void set_state_to_regular()
        {
        }

        private void set_state_to_disabled()
        {
        }

        private void set_state_to_selected()
        {
        }

        /// <summary>
        /// Reads m_data with no null check, so it needs SetData to have run first.
        /// </summary>
        private void set_state_to_deselected()
        {
            if (!m_data.IsEnabled())
            {
                set_state_to_disabled();
            }
            else
            {
                set_state_to_regular();
            }
        }

        private void update_helper(string page_text, string legal_text)
        {
            m_page_text.text = page_text;
            m_legal_text.text = legal_text;
        }

        private void do_update()
        {
            if (m_data != null)
            {
                // GetTitle fills the page label and GetLabel fills the legal body.
                update_helper(m_data.GetTitle(), m_data.GetLabel());
            }
            else
            {
                // With no data, both texts are cleared.
                update_helper(string.Empty, string.Empty);
            }
        }

        #region MonoBehaviour methods
        private void Update()
        {
            do_update();
        }
        #endregion

        #region IMachListable<IMachMenuButtonDisplayable> methods
        /// <summary>
        /// No selected flag is kept, because no state changes how the entry looks.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            if (m_data.IsEnabled())
            {
                set_state_to_regular();
            }
            else
            {
                set_state_to_disabled();
            }

            // A hidden entry is deactivated, so Update stops copying its text. The do_update call
            // below still draws it once.
            gameObject.SetActive(m_data.IsVisible());

            do_update();
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            // There is no interaction animation, so the enumerator ends immediately.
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
