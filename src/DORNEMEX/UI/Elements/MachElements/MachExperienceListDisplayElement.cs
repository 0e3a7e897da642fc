/*
 * Draws one experience entry in a list as a title and an image, both copied from the bound data on
 * every frame. Selection plays Animator states looked up by hashed name. The class keeps its own
 * selected flag so that SetData can put the highlight back when new data is bound.
 */
using DORNEMEX;
using DORNEMEX.UI.Elements.MachElements;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachExperienceListDisplayElement : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
    {
        #region Public members
        #endregion

        #region Protected and Private members
        [SerializeField] private TextMeshProUGUI m_title_text;
        [SerializeField] private Image m_image;
        [SerializeField] private Animator m_button_animator;
        /// <summary>
        /// Set only by set_state_to_selected and cleared only by set_state_to_deselected. The
        /// regular and disabled calls leave it unchanged.
        /// </summary>
        private bool m_is_selected = false;

        private IMachMenuButtonDisplayable m_data;
        #endregion

        //Animator States
        private int normal_anim = Animator.StringToHash("VisualOnDeselected");
        private int highlighted_anim = Animator.StringToHash("VisualOnSelected");

        private void set_state_to_regular()
        {
            m_button_animator.Play(normal_anim);
        }

        /// <summary>
        /// Plays the same state as regular, so a disabled entry looks unselected.
        /// </summary>
        private void set_state_to_disabled()
        {
            m_button_animator.Play(normal_anim);
        }

        private void set_state_to_selected()
        {
            m_button_animator.Play(highlighted_anim);
            m_is_selected = true;
        }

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

            m_is_selected = false;
        }

        /// <summary>
        /// With no data, the title is empty and the image sprite is null.
        /// </summary>
        private void update_helper(string title, Sprite image)
        {
            m_title_text.text = title;
            m_image.sprite = image;
        }

        private void do_update()
        {
            if (m_data != null)
            {
                update_helper(m_data.GetTitle(), m_data.GetImage());
            }
            else
            {
                update_helper(string.Empty, null);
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
        /// For enabled data, the stored flag picks highlighted or normal. Disabled data plays
        /// normal but keeps the flag, so a later SetData with enabled data highlights the entry
        /// again.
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

            // Visibility comes from the data. A hidden entry stops running Update.
            gameObject.SetActive(m_data.IsVisible());

            do_update();
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            // This entry has no interaction animation, so the enumerator ends at once.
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
