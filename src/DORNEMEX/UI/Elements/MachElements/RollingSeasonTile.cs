/*
 * Shows one race slot of a rolling season on a CanvasGroup. When the bound data is enabled, it
 * writes the points as "+N", the finish as the ordinal of the stored zero-based place plus one,
 * and the track title, then makes the group opaque. Each text field is written only if it is
 * assigned. Disabled data hides the group with zero alpha and clears the texts. Selection changes
 * only the flag and the opacity, and the object is activated by the data's visibility.
 */
using DORNEMEX.Utility;
using System.Collections;

using UnityEngine;
using TMPro;


namespace DORNEMEX.UI.Elements.MachElements{

    public class RollingSeasonTile : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
    {
        [SerializeField] private TextMeshProUGUI m_points;
        [SerializeField] private TextMeshProUGUI m_finish;
        [SerializeField] private TextMeshProUGUI m_track_name;
        [SerializeField] private CanvasGroup m_base_canvas_group; 

        private IMachMenuButtonDisplayable m_data;
        private bool m_is_selected;

        /// <summary>
        /// set state to disabled
        /// in the case where there is nothing in a slot
        /// </summary>
        private void set_state_to_disabled()
        {
            // Zero alpha hides the slot's content while the GameObject itself stays active.
            m_base_canvas_group.alpha = 0;
            // Each text field is optional; fields left unassigned are skipped here and in SetData.
            if(m_points != null)
            {
                m_points.text = string.Empty;
            }
            if(m_finish != null)
            {
                m_finish.text = string.Empty;
            }
            if(m_track_name != null)
            {
                m_track_name.text = string.Empty;
            }
        }

        /// <summary>
        /// set state to regular
        /// </summary>
        private void set_state_to_regular()
        {
            m_base_canvas_group.alpha = 1;
        }

        /// <summary>
        /// set state to selected
        /// </summary>
        private void set_state_to_selected()
        {
            m_base_canvas_group.alpha = 1;
            set_state_to_regular();
            m_is_selected = true;
                
        }

        /// <summary>
        /// set state to deselected
        /// </summary>
        private void set_state_to_deselected()
        {
            // The enabled flag is read from the currently bound data, so SetData must have run
            // first.
            if(!m_data.IsEnabled())
            {
                set_state_to_disabled();
            }
            else
            {
                set_state_to_regular();
            }

            m_is_selected = false;
        }

        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            if (m_data.IsEnabled())
            {
                if (m_points != null) {
                    // Points are shown only when positive: 12 gives "+12", while 0 or a negative
                    // value leaves the field empty.
                    if (m_data.GetInt() > 0)
                    {
                        m_points.text = "+" + m_data.GetInt().ToString();
                    }
                    else
                    {
                        m_points.text = string.Empty;
                    }
                }
                if (m_finish != null) {
                    // The finish is zero-based, so 0 is shown as the ordinal of 1; any negative
                    // value means no finish and clears the field.
                    if (m_data.GetInt2() >= 0)
                    {
                        m_finish.text = (m_data.GetInt2() + 1).MakeOrdinalString();
                    }
                    else
                    {
                        m_finish.text = string.Empty;
                    }
                }
                if (m_track_name != null) {
                    m_track_name.text = m_data.GetTitle();
                }

                // The selection flag survives rebinding, so a selected slot stays selected with
                // its new data.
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
                // Disabled data skips all text writes and clears the fields instead.
                set_state_to_disabled();
            }

            // Visibility is applied last, after the texts and alpha are set.
            gameObject.SetActive(m_data.IsVisible());
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            //
            // NOTE: A decision was made to remove the selected color change. The interacted color change was too uch of a change to
            //          flip back and forth when the user changed focus.
            //
            yield break;
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
            set_state_to_deselected();
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
        {
            // m_data is null until SetData has run, so these queries need a bound tile.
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
