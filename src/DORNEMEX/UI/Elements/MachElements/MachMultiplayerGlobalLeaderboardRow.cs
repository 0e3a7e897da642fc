/*
 * Draws one row of the global multiplayer leaderboard: an ordinal position, a user name and a lap
 * time. Selecting the row switches all three texts to the selected font and colour and shows a
 * highlight object. Disabled rows look like regular ones. There is no Update, so SetData is the
 * only place that writes the text. Rows whose data is disabled hide their three text objects and
 * keep the text they had before.
 */
using DORNEMEX;
using DORNEMEX.UI.Elements.MachElements;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Utility;
using TMPro;
namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachMultiplayerGlobalLeaderboardRow : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
    {
        #region Public members
        #endregion

        #region Protected and Private members
        [SerializeField] private TextMeshProUGUI m_position;
        [SerializeField] private TextMeshProUGUI m_user_name;
        [SerializeField] private TextMeshProUGUI m_lap_time;
        [SerializeField] private GameObject m_highlight;
        /// <summary>
        /// Set by set_state_to_selected and cleared by set_state_to_deselected. SetData uses it to
        /// keep the highlight when a selected row gets new data.
        /// </summary>
        private bool m_is_selected = false;

        private IMachMenuButtonDisplayable m_data;
        #endregion

        private void set_state_to_regular()
        {
            m_position.font = MachStyleSupplier.multiplayerEntryListDriverFontNormal;
            m_lap_time.font = MachStyleSupplier.multiplayerEntryListDriverFontNormal;
            m_user_name.font = MachStyleSupplier.multiplayerEntryListDriverFontNormal;

            m_position.color = MachStyleSupplier.multiplayerEntryListDriverTextColorNormal;
            m_lap_time.color = MachStyleSupplier.multiplayerEntryListDriverTextColorNormal;
            m_user_name.color = MachStyleSupplier.multiplayerEntryListDriverTextColorNormal;
            
            m_highlight.SetActive(false);
        }

        private void set_state_to_disabled()
        {
            // A disabled row gets the regular font and colour and loses its highlight.
            set_state_to_regular();
        }

        private void set_state_to_selected()
        {
            m_position.font = MachStyleSupplier.multiplayerEntryListDriverFontSelected;
            m_lap_time.font = MachStyleSupplier.multiplayerEntryListDriverFontSelected;
            m_user_name.font = MachStyleSupplier.multiplayerEntryListDriverFontSelected;

            m_position.color = MachStyleSupplier.multiplayerEntryListDriverColorSelected;
            m_lap_time.color = MachStyleSupplier.multiplayerEntryListDriverColorSelected;
            m_user_name.color = MachStyleSupplier.multiplayerEntryListDriverColorSelected;

            m_highlight.SetActive(true);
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

            // Cleared after either branch, so a row that is disabled while selected is not
            // re-highlighted by the next SetData.
            m_is_selected = false;
        }

        /// <summary>
        /// The input counts from zero. A negative value gives an empty string. For example, 0
        /// passes 1 to MakeOrdinalString and 4 passes 5.
        /// </summary>
        private string entry_list_ordinal( int num )
        {
            if (num < 0)
            {
                return string.Empty;
            }
            return StringUtil.MakeOrdinalString(num + 1);
        }

        #region IMachListable<IMachMenuButtonDisplayable> methods
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            // Disabled data hides all three texts rather than blanking them.
            m_position.gameObject.SetActive(m_data.IsEnabled());
            m_lap_time.gameObject.SetActive(m_data.IsEnabled());
            m_user_name.gameObject.SetActive(m_data.IsEnabled());

            // Looks up the Image on every SetData and gives the highlight the online mode colour.
            m_highlight.GetComponent<Image>().color = MachStyleSupplier.modeColorOnline;

            if (m_data.IsEnabled())
            {
                // Position comes from GetInt, counted from zero. The name comes from GetTitle, and
                // the lap time from GetSubHeading as ready-made text.
                m_position.text = entry_list_ordinal( m_data.GetInt() );
                m_user_name.text = m_data.GetTitle();
                m_lap_time.text = m_data.GetSubHeading();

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
                // Disabled rows keep their old text and their selected flag.
                set_state_to_disabled();
            }

            // Visibility is set last, after the texts and style are already applied.
            gameObject.SetActive(m_data.IsVisible());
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
        #endregion
    }
}
