/*
 * Shows one past-competition entry bound to an IMachMenuButtonDisplayable. The title and
 * subheading are always shown. When the data has an image, that image becomes the rank badge, its
 * int is shown as an ordinal rank and its label as the race time; without an image, placeholders
 * are shown. The selection methods only track a flag and change no visuals. Update repeats the
 * text refresh every frame, so changes in the bound data appear without another SetData.
 */
using DORNEMEX.Game;
using DORNEMEX.Utility;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class PrevCompetitionRow : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
    {
        [SerializeField] private TextMeshProUGUI m_title_text;
        [SerializeField] private TextMeshProUGUI m_date_text;
        [SerializeField] private Image m_series_logo;
        [SerializeField] private Image m_rank_image;
        [SerializeField] private TextMeshProUGUI m_rank_text;
        [SerializeField] private TextMeshProUGUI m_race_time;
        /// <summary>
        /// Read by SetData to restore the selected state after a rebind, and set only by the
        /// selection helpers.
        /// </summary>
        private bool m_is_selected;
        private IMachMenuButtonDisplayable m_data;


        private void set_state_to_regular()
        {
            // no state for this for now
        }

        private void set_state_to_disabled()
        {
            // no state for this for now
        }

        private void set_state_to_selected()
        {
            // no state for this for now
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
        /// Rewrites every text field from the current data on each call, so it is safe to run every
        /// frame.
        /// </summary>
        private void do_update()
        {
            if (m_data != null)
            {
                m_title_text.text = m_data.GetTitle();
                m_date_text.text = m_data.GetSubHeading();
                // The presence of an image decides the layout: with one, the rank badge and time
                // are shown and the series logo is hidden.
                if (m_data.GetImage() != null)
                {
                    m_rank_image.gameObject.SetActive(true);
                    m_rank_image.sprite = m_data.GetImage();
                    m_series_logo.gameObject.SetActive(false);
                    m_rank_text.text = m_data.GetInt().MakeOrdinalString();
                    m_race_time.text = m_data.GetLabel();
                }
                else
                {
                    // Without an image, the series logo is left as it was, and rank and time fall
                    // back to "--" and "N/A".
                    m_rank_image.gameObject.SetActive(false);
                    m_rank_text.text = "--";
                    m_race_time.text = "N/A";
                }
            }
            else
            {
                // Update runs before any SetData, so this branch blanks a row that has no data
                // yet.
                m_title_text.text = string.Empty;
                m_date_text.text = string.Empty;
                m_rank_image.gameObject.SetActive(false);
                m_series_logo.gameObject.SetActive(false);
                m_rank_text.text = "--";
                m_race_time.text = "N/A";
            }
        }

        private void Update()
        {
            do_update();
        }

        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            // IsEnabled is called at once, so a null argument throws here before the row is
            // refreshed.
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
            // Refreshes immediately instead of waiting for the next Update, so the row is correct
            // in the same frame.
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
            // Like the other queries, this needs SetData to have run first, since m_data is null
            // until then.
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
    }
}
