/*
 * Shows the post-season lineup: a subtitle with the season number, one card per joined series, and
 * a vertical menu of buttons. The handler fills the screen through immediate actions registered in
 * mach_init. Each menu button carries a Career_PostSeasonConfirmReturn.ReturnValue payload, and
 * GetSelected returns that payload.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using TMPro;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Career_PostSeasonConfirm
{
    public class Career_PostSeasonConfirm : AMachScreen
    {
        /// <summary>
        /// Written by update_season.
        /// </summary>
        [SerializeField] private TextMeshProUGUI m_sub_title_text;
        /// <summary>
        /// Owns the button selection, with up and down moves and interaction.
        /// </summary>
        [SerializeField] private PopupVerticalMenuController_N19 m_menu;
        /// <summary>
        /// Parent transform for the instantiated menu buttons.
        /// </summary>
        [SerializeField] private Transform m_attach_point;
        [SerializeField] private PopupMenuButton_N19 m_visual_prefab;
        /// <summary>
        /// Fixed set of series cards that are shown or hidden by setup_series_cards.
        /// </summary>
        [SerializeField] private NewSeasonSeriesCard[] m_new_season_series_cards;

        protected override void mach_init()
        {
            // The base setup runs before any handlers are registered.
            base.mach_init();

            m_msg_handler_registry.RegisterImmediateAction<List<SeriesDisplayParams>>("SetupSeriesCards", setup_series_cards);
            m_msg_handler_registry.RegisterImmediateAction<int>("UpdateSeasonCount", update_season);
            m_msg_handler_registry.RegisterImmediateAction<List<ButtonDisplayParams>>("SetButtons", set_buttons);
            m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);
            m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
            m_msg_handler_registry.RegisterRequest<Career_PostSeasonConfirmReturn.ReturnValue>("GetSelected", get_selected_payload);
        }

        private void select_up()
        {
            m_menu.SelectUp();
        }

        private void select_down()
        {
            m_menu.SelectDown();
        }

        private IEnumerator on_interact()
        {
            yield return m_menu.Interact();
        }

        /// <summary>
        /// Returns the ReturnValue that make_data_element attached to the selected button.
        /// </summary>
        private Career_PostSeasonConfirmReturn.ReturnValue get_selected_payload()
        {
            return m_menu.GetSelectedPayload<Career_PostSeasonConfirmReturn.ReturnValue>();
        }

        private void update_season(int season_count)
        {
            // The newline puts the question on its own line. For example, 3 gives "Here's your
            // lineup for season 3." and then "Ready to start?".
            m_sub_title_text.text = $"Here's your lineup for season {season_count}.\nReady to start?";
        }

        private void setup_series_cards(List<SeriesDisplayParams> series_card_infos)
        {
            // Walks the cards, not the list. For example, with 4 cards and 2 entries, cards 0 and
            // 1 are updated and cards 2 and 3 are hidden. Entries beyond the card count are not
            // shown.
            for (int i = 0; i < m_new_season_series_cards.Length; i++)
            {
                bool is_active = i < series_card_infos.Count;
                m_new_season_series_cards[i].gameObject.SetActive(is_active);
                if (is_active)
                {
                    m_new_season_series_cards[i].UpdateCard(series_card_infos[i].team, series_card_infos[i].carNum);
                }
            }
        }

        private void set_buttons(List<ButtonDisplayParams> displayParam)
        {
            // With no entries the whole menu is hidden and nothing is built.
            if (displayParam.Count <= 0)
            {
                m_menu.gameObject.SetActive(false);
                return;
            }

            var availableTiles = new List<PopupMenuButton_N19>();
            var dataList = new List<PopupMenuDataElement_N19>();

            // Entries with show set to false are skipped, so buttons and data elements stay paired
            // by index in the order they are shown.
            for (int i = 0; i < displayParam.Count; ++i)
            {
                if (displayParam[i].show)
                {
                    availableTiles.Add(instantiate_vertical_button());
                    dataList.Add(make_data_element(displayParam[i].returnValue, displayParam[i].buttonTitle));
                }
            }

            // The first shown button starts selected. At least one entry must have show set to
            // true, or this index read throws.
            string selected_el = dataList[0].GetId();

            m_menu.Initialize(dataList, availableTiles, selected_el, m_anim_system);
        }

        /// <summary>
        /// Each button is parented to the attach point with its local position reset to zero and
        /// its scale to one.
        /// </summary>
        private PopupMenuButton_N19 instantiate_vertical_button()
        {
            PopupMenuButton_N19 new_navTile = Instantiate(m_visual_prefab);
            new_navTile.transform.SetParent(m_attach_point);
            new_navTile.transform.localPosition = Vector3.zero;
            new_navTile.transform.localScale = Vector3.one;

            return new_navTile;
        }

        /// <summary>
        /// The button text is the label, and the ReturnValue is stored as the payload that
        /// get_selected_payload reads.
        /// </summary>
        private PopupMenuDataElement_N19 make_data_element(Career_PostSeasonConfirmReturn.ReturnValue payload, string button_text)
        {
            PopupMenuDataElement_N19 new_navTile = new PopupMenuDataElement_N19(button_text);
            new_navTile.SetPayload(payload);

            return new_navTile;
        }
    }
}
