/*
 * Shows one driver row of a multiplayer entry list from an IMachMenuButtonDisplayable item.
 * SetData first sets every sub-display's active state to the item's enabled flag. For an enabled
 * item it then fills position, season points, car-number image, user name, lap time and start
 * position, and refines icon visibility from GetBool2 and GetBool3. Unlike the results rows,
 * nothing polls the item each frame, so the row changes only on SetData, OnSelected or
 * OnDeselected. The selected state has its own fonts, colors and a selection bar.
 */
using System;
using System.Collections;
using DORNEMEX.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MultiplayerEntryListDriverRow : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
    {
        [SerializeField]
        private TextMeshProUGUI m_position;

        [SerializeField]
        private TextMeshProUGUI m_rolling_season_total;

        [SerializeField]
        private Image m_car_num;

        [SerializeField]
        private TextMeshProUGUI m_user_name;

        [SerializeField]
        private GameObject m_ai_icon;

        [SerializeField]
        private GameObject m_chat_icon;

        /// <summary>
        /// Toggled as a group: shown when GetBool2 is false and hidden when it is true, in which
        /// case m_not_applicable_display shows instead.
        /// </summary>
        [SerializeField]
        private GameObject[] m_lap_and_start_display_items;

        [SerializeField]
        private GameObject m_not_applicable_display;

        [SerializeField]
        private TextMeshProUGUI m_lap_time;

        [SerializeField]
        private TextMeshProUGUI m_start_position;

        [SerializeField]
        private GameObject m_selection_bar;

        /// <summary>
        /// Set only by set_state_to_selected and cleared only by set_state_to_deselected. It
        /// therefore persists across SetData calls and decides their styling.
        /// </summary>
        private Boolean m_is_selected;

        private IMachMenuButtonDisplayable m_data;

        /// <summary>
        /// Resets the fonts and colors of the five text labels and hides the selection bar. It
        /// leaves m_is_selected alone, so a caller that ends selection must clear the flag itself,
        /// as set_state_to_deselected does.
        /// </summary>
        private void set_state_to_regular()
        {
            this.m_position.font = MachStyleSupplier.multiplayerEntryListDriverFontNormal;
            this.m_rolling_season_total.font = MachStyleSupplier.multiplayerEntryListDriverFontNormal;
            this.m_lap_time.font = MachStyleSupplier.multiplayerEntryListDriverFontNormal;
            this.m_start_position.font = MachStyleSupplier.multiplayerEntryListDriverFontNormal;
            this.m_user_name.font = MachStyleSupplier.multiplayerEntryListDriverFontNormal;
            this.m_position.color = MachStyleSupplier.multiplayerEntryListDriverTextColorNormal;
            this.m_rolling_season_total.color = MachStyleSupplier.multiplayerEntryListDriverTextColorNormal;
            this.m_lap_time.color = MachStyleSupplier.multiplayerEntryListDriverTextColorNormal;
            this.m_start_position.color = MachStyleSupplier.multiplayerEntryListDriverTextColorNormal;
            this.m_user_name.color = MachStyleSupplier.multiplayerEntryListDriverTextColorNormal;
            this.m_selection_bar.SetActive(false);
        }

        private void set_state_to_disabled()
        {
            this.set_state_to_regular();
        }

        /// <summary>
        /// The only path that shows the selection bar and sets the flag.
        /// </summary>
        private void set_state_to_selected()
        {
            this.m_position.font = MachStyleSupplier.multiplayerEntryListDriverFontSelected;
            this.m_rolling_season_total.font = MachStyleSupplier.multiplayerEntryListDriverFontSelected;
            this.m_lap_time.font = MachStyleSupplier.multiplayerEntryListDriverFontSelected;
            this.m_start_position.font = MachStyleSupplier.multiplayerEntryListDriverFontSelected;
            this.m_user_name.font = MachStyleSupplier.multiplayerEntryListDriverFontSelected;
            this.m_position.color = MachStyleSupplier.multiplayerEntryListDriverColorSelected;
            this.m_rolling_season_total.color = MachStyleSupplier.multiplayerEntryListDriverColorSelected;
            this.m_lap_time.color = MachStyleSupplier.multiplayerEntryListDriverColorSelected;
            this.m_start_position.color = MachStyleSupplier.multiplayerEntryListDriverColorSelected;
            this.m_user_name.color = MachStyleSupplier.multiplayerEntryListDriverColorSelected;
            this.m_selection_bar.SetActive(true);
            this.m_is_selected = true;
        }

        /// <summary>
        /// Needs data set. It falls back to the disabled or regular look by the item's enabled
        /// flag, then clears the selection flag.
        /// </summary>
        private void set_state_to_deselected()
        {
            if(!this.m_data.IsEnabled())
            {
                this.set_state_to_disabled();
            }
            else
            {
                this.set_state_to_regular();
            }
            this.m_is_selected = false;
        }


        /// <summary>
        /// Turns a zero-based index into a one-based ordinal string: 0 is passed to
        /// MakeOrdinalString as 1, and 4 as 5. Any negative index, such as -1, gives an empty
        /// string, so the field shows blank.
        /// </summary>
        private String entry_list_ordinal(Int32 num)
        {
            if(num < 0)
            {
                return string.Empty;
            }
            return StringUtil.MakeOrdinalString(num + 1);
        }

        /// <summary>
        /// data must not be null. Every sub-display, including m_not_applicable_display and the lap
        /// and start items, first takes the enabled flag. For an enabled item the block below
        /// overrides several of these; for a disabled one they all stay hidden.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            this.m_data = data;

            this.m_ai_icon.SetActive(this.m_data.IsEnabled());
            this.m_chat_icon.SetActive(this.m_data.IsEnabled());
            this.m_position.gameObject.SetActive(this.m_data.IsEnabled());
            this.m_rolling_season_total.gameObject.SetActive(this.m_data.IsEnabled());
            this.m_car_num.gameObject.SetActive(this.m_data.IsEnabled());
            this.m_lap_time.gameObject.SetActive(this.m_data.IsEnabled());
            this.m_start_position.gameObject.SetActive(this.m_data.IsEnabled());
            this.m_not_applicable_display.SetActive(this.m_data.IsEnabled());
            foreach(GameObject item in this.m_lap_and_start_display_items)
            {
                item.SetActive(this.m_data.IsEnabled());
            }

            this.m_user_name.gameObject.SetActive(this.m_data.IsEnabled());

            if(this.m_data.IsEnabled())
            {
                //position
                this.m_position.text = this.entry_list_ordinal(this.m_data.GetInt());
                //Season Points
                if(this.m_data.GetInt2() >= 0)
                {
                    // A negative total such as -1 shows empty text; zero and above are printed as
                    // plain numbers.
                    this.m_rolling_season_total.text = this.m_data.GetInt2().ToString();
                }
                else
                {
                    this.m_rolling_season_total.text = string.Empty;
                }
                //Car Number
                this.m_car_num.gameObject.SetActive(this.m_data.GetImage() != null);
                // The sprite is assigned even when null; the line above has already hidden the
                // image in that case.
                this.m_car_num.sprite = this.m_data.GetImage();

                //UserName
                this.m_user_name.text = this.m_data.GetTitle();

                //Ai Icon Activation
                this.m_ai_icon.SetActive(this.m_data.GetBool2());
                //AI Items Enabled / Disabled
                foreach(GameObject item in this.m_lap_and_start_display_items)
                {
                    // GetBool2 switches between these items and m_not_applicable_display, so
                    // exactly one of the two shows on an enabled row.
                    item.SetActive(!this.m_data.GetBool2());
                }

                //Lap Time and Start Position display toggle
                this.m_not_applicable_display.SetActive(this.m_data.GetBool2());

                //Lap Time
                this.m_lap_time.text = this.m_data.GetSubHeading();

                //Start Position
                this.m_start_position.text = this.entry_list_ordinal(this.m_data.GetInt3());

                //Chat Indicator
                this.m_chat_icon.SetActive(this.m_data.GetBool3());

                //Colors
                if(this.m_is_selected)
                {
                    // Reapplies selection from the remembered flag so that new data keeps the
                    // highlight.
                    this.set_state_to_selected();
                }
                else
                {
                    this.set_state_to_regular();
                }

            }
            else
            {
                // A disabled row keeps the regular look; its content objects were already hidden
                // above.
                this.set_state_to_disabled();
            }

            // Visibility comes from the item and is applied after all content and styling.
            this.gameObject.SetActive(this.m_data.IsVisible());
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            this.set_state_to_selected();
        }

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            yield break;
        }

        /// <summary>
        /// Unlike the results rows, only this path clears m_is_selected.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
            this.set_state_to_deselected();
        }

        /// <summary>
        /// These queries forward to the stored item and need SetData to have run first.
        /// </summary>
        Boolean IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
        {
            return this.m_data.IsEnabled();
        }

        Boolean IMachListable<IMachMenuButtonDisplayable>.IsSelectable()
        {
            return this.m_data.IsSelectable();
        }

        Boolean IMachListable<IMachMenuButtonDisplayable>.IsVisible()
        {
            return this.m_data.IsVisible();
        }
    }
}
