/*
 * Shows a challenge pack's progress: a title, a completed-over-total count, a fill bar scaled to
 * that ratio, and a badge once every challenge is done. A pack marker or a DLC marker is shown
 * depending on the data's flag. The same image is used for both backgrounds, and the deselected
 * one is drawn through a grayscale material. Highlighting is handled by an
 * OverlapingButtonAnimationSystem set up in Start, and its zoom amount also drives the title
 * colour every frame in Update. Selection survives SetData because that system's flag is read
 * back, and the state queries forward to the last data given to SetData.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class Mach_ChallengePackStatusButton : AMachVisual,
        IMachListable<IMachMenuButtonDisplayable>,
        IMGIAnimatable
    {
        [SerializeField] private TextMeshProUGUI m_title_text;
        [SerializeField] private TextMeshProUGUI m_challenges_completed;
        [SerializeField] private RectTransform m_challenge_fillbar_background;
        [SerializeField] private RectTransform m_challenge_fillbar_fill;
        [SerializeField] private GameObject m_pack_display;
        [SerializeField] private GameObject m_dlc_display;
        [SerializeField] private Image m_selected_background;
        [SerializeField] private Image m_deselected_background;
        [SerializeField] private GameObject m_all_challenges_completed_image;
        [SerializeField] private OverlapingButtonAnimationSystem m_overlaping_button_anim_sys;

        private IMachMenuButtonDisplayable m_data;

        void set_state_to_regular(bool instant)
        {
            m_overlaping_button_anim_sys.SetSelected(false, instant);
        }

        void set_state_to_disabled(bool instant)
        {
            m_overlaping_button_anim_sys.SetSelected(false, instant);
        }

        void set_state_to_selected(bool instant)
        {
            m_overlaping_button_anim_sys.SetSelected(true, instant);
        }

        /// <summary>
        /// Called when the list deselects the button, so the change animates. Disabled entries take
        /// the disabled state, which looks the same as regular.
        /// </summary>
        void set_state_to_deselected()
        {
            if (!m_data.IsEnabled())
            {
                set_state_to_disabled(false);
            }
            else
            {
                set_state_to_regular(false);
            }
        }

        void Start()
        {
            m_overlaping_button_anim_sys.Init();
        }

        #region IMachListable
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            if (m_data.IsEnabled())
            {
                m_title_text.text = m_data.GetTitle();
                m_selected_background.sprite = m_data.GetImage();
                m_deselected_background.sprite = m_data.GetImage();
                m_deselected_background.material = MachStyleSupplier.grayscaleUIMaterial;
                // GetInt is the completed count and GetInt2 the total. With 3 and 10 the text is
                // the amount style string, "3", the label style string, then " / 10 COMPLETED".
                // The fill bar below gets the background width times 3/10, so a 200-unit
                // background gives a 60-unit fill with its height unchanged.
                m_challenges_completed.text = MachStyleSupplier.gridStatAmountFont + m_data.GetInt().ToString() + MachStyleSupplier.gridStatLabelFont + " / " + m_data.GetInt2().ToString() + " COMPLETED";

                //Update Imagebar
                m_challenge_fillbar_fill.sizeDelta = new Vector2(m_challenge_fillbar_background.sizeDelta.x * ((float)m_data.GetInt() / (float)m_data.GetInt2()), m_challenge_fillbar_fill.sizeDelta.y);
                

                // A count at or above the total shows the badge, so both 10 of 10 and 11 of 10
                // count as complete.
                if (m_data.GetInt() >= m_data.GetInt2())
                {
                    m_all_challenges_completed_image.SetActive(true);
                }
                else
                {
                    m_all_challenges_completed_image.SetActive(false);
                }

                // Only one marker is active: GetBool true shows the DLC marker and false shows the
                // pack marker.
                m_pack_display.SetActive(!m_data.GetBool());
                m_dlc_display.SetActive(m_data.GetBool());

                // Reading the animation system's flag keeps a highlighted button selected across
                // new data; otherwise it snaps to regular.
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
                // Disabled data keeps everything shown for earlier data and only drops the
                // highlight instantly.
                set_state_to_disabled(true);
            }

            gameObject.SetActive(m_data.IsVisible());
        }

        void Update()
        {
            // Color.Lerp clamps the zoom amount to 0..1. A value of 0 gives the plain tile colour,
            // 1 gives the selected colour and 0.5 gives the midpoint, so the colour follows the
            // zoom animation.
            m_title_text.color = Color.Lerp(MachStyleSupplier.gridTileTextColor, MachStyleSupplier.gridTileSelectedTextColor, m_overlaping_button_anim_sys.GetZoomAmt());
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected(false);
        }

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            yield return m_overlaping_button_anim_sys.OnInteracted();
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
