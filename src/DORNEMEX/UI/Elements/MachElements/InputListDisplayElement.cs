/*
 * A list row that shows a title and a controller image chosen by platform. On PS4 only the PS4
 * controller object is active, and on any other platform only the Xbox one. Selection drives two
 * Animator states, and a disabled row looks the same as a regular one. The title is written in
 * SetData and again every frame by Update.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class InputListDisplayElement : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
    {

        [SerializeField]
        private TextMeshProUGUI m_title_text;

        [SerializeField]
        private GameObject m_ps4_Controller;

        [SerializeField]
        private GameObject m_xbox_Controller;

        [SerializeField]
        private Animator m_button_animator;

        private bool m_is_selected = false;
        private IMachMenuButtonDisplayable m_data;

        /// <summary>
        /// The state names are hashed once so that Play receives ints.
        /// </summary>
        private int normal_anim = Animator.StringToHash("VisualOnDeselected");
        private int highlighted_anim = Animator.StringToHash("VisualOnSelected");

        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            // The platform is read on each SetData. Controller objects left unassigned are
            // skipped.
            PlatformType.Platform platformType = PlatformProxy.platformFeatures.GetPlatformType().platform;
            if (m_ps4_Controller != null)
            {
                m_ps4_Controller.SetActive(platformType == PlatformType.Platform.PS4);
            }
            if (m_xbox_Controller != null)
            {
                m_xbox_Controller.SetActive(platformType != PlatformType.Platform.PS4);
            }


            // The animator state is applied before visibility, so it is set even for a row that is
            // about to be hidden.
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

            do_update();
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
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

        void update_helper(string title)
        {
            m_title_text.text = title;
        }

        /// <summary>
        /// With no data bound, the title is blank.
        /// </summary>
        void do_update()
        {
            if (m_data != null)
            {
                update_helper(m_data.GetTitle());
            }
            else
            {
                update_helper(string.Empty);
            }
        }

        void Update()
        {
            do_update();
        }

        void set_state_to_regular()
        {
            m_button_animator.Play(normal_anim);
        }
        /// <summary>
        /// Disabled and regular rows both play the deselected state. Only selection has its own
        /// look.
        /// </summary>
        void set_state_to_disabled()
        {
            m_button_animator.Play(normal_anim);
        }
        void set_state_to_selected()
        {
            m_button_animator.Play(highlighted_anim);
            m_is_selected = true;
        }
        /// <summary>
        /// The flag is cleared after the state is applied. This order does not matter here because
        /// neither state method reads it.
        /// </summary>
        void set_state_to_deselected()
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
    }
}
