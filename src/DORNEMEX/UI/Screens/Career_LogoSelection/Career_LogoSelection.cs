/*
 * Shows custom team logos as a horizontal tile list, through a LogoHorizontalListController.
 * mach_init registers named actions and requests that the handler calls through m_screen.
 * CreateDisplay wraps each logo in a title-and-image data element that carries the logo as its
 * payload, instantiates card prefabs under the attach point, and initializes the controller with
 * the first logo selected. GetSelectedPayload later reads that payload back from the selected
 * tile.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using UnityEngine;


namespace DORNEMEX.UI.Screens.Career_LogoSelection
{
    public class Career_LogoSelection : AMachScreen
    {
        /// <summary>
        /// Owns selection, the title, transitions and interaction for the logo tiles.
        /// </summary>
        [SerializeField]
        private LogoHorizontalListController m_tile_controller;
        /// <summary>
        /// Parent transform for every card instantiated by instantiate_visual_element.
        /// </summary>
        [SerializeField]
        private Transform m_button_attach_point;
        /// <summary>
        /// Prefab cloned once per visible card.
        /// </summary>
        [SerializeField]
        private LogoCard m_visual_prefab;

        /// <summary>
        /// Immediate actions run at once. OnInteract is registered as a coroutine action, and
        /// GetSelectedPayload as a request that returns a value to the caller.
        /// </summary>
        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterImmediateAction<string>("SetTitle", set_title);
            m_msg_handler_registry.RegisterImmediateAction<ICustomTeamLogoList>("CreateDisplay", create_logo_tiles);
            m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
            m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
            m_msg_handler_registry.RegisterRequest<ICustomTeamLogo>("GetSelectedPayload", get_selected_payload);
        }

        /// <summary>
        /// The base transition finishes first, and the tile controller's transition starts only
        /// after it.
        /// </summary>
        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();
            yield return m_tile_controller.TransitionOn();
        }

        private IEnumerator on_interact()
        {
            yield return m_tile_controller.Interact();
        }

        /// <summary>
        /// The team name becomes the tile title and the sprite its image. The payload is attached
        /// so get_selected_payload can return this same logo object.
        /// </summary>
        private BasicTitleImageDataElement make_logo_data(ICustomTeamLogo display)
        {
            BasicTitleImageDataElement new_navTile = new BasicTitleImageDataElement(display.teamName, display.sprite);
            new_navTile.SetPayload(display);

            return new_navTile;
        }

        /// <summary>
        /// Builds one data element per logo, in list order.
        /// </summary>
        private void create_logo_tiles(ICustomTeamLogoList display_list)
        {
            List<LogoCard> availableTiles = new List<LogoCard>();
            var dataList = new List<BasicTitleImageDataElement>();

            for (int i = 0; i < display_list.Count; ++i)
            {
                dataList.Add(make_logo_data(display_list[i]));
            }

            // Takes the smaller of the logo count and the controller's visible size. For example,
            // 3 logos with a visible size of 5 give 3, and 8 logos with a visible size of 5 give
            // 5.
            var numElements = dataList.Count < m_tile_controller.GetVisibleListSize() ? dataList.Count : m_tile_controller.GetVisibleListSize();
            // The list is newly created and empty, so this branch runs whenever numElements is
            // above zero.
            if (availableTiles == null || availableTiles.Count < numElements)
            {
                for (int i = 0; i < numElements; ++i)
                {
                    availableTiles.Add(instantiate_visual_element());
                }

                // Shrinks the controller's visible size to the logo count when there are fewer
                // logos. In the 3-of-5 example, the size becomes 3.
                if (numElements != m_tile_controller.GetVisibleListSize())
                {
                    m_tile_controller.SetVisibleListSize(numElements);
                }
            }

            // An empty logo list passes string.Empty as the selected id. Otherwise the first logo
            // is selected.
            var selectedElId = dataList.Count > 0? dataList[0].GetId() : string.Empty;
            m_tile_controller.Initialize(dataList, selectedElId, m_anim_system);
        }

        /// <summary>
        /// Returns the payload of the selected tile, which make_logo_data set to the
        /// ICustomTeamLogo.
        /// </summary>
        private ICustomTeamLogo get_selected_payload()
        {
            return m_tile_controller.GetSelectedPayload<ICustomTeamLogo>();
        }

        private void set_title(string title_text)
        {
            m_tile_controller.SetTitle(title_text);
        }

        private void select_left()
        {
            m_tile_controller.SelectLeft();
        }

        private void select_right()
        {
            m_tile_controller.SelectRight();
        }

        /// <summary>
        /// After parenting, the local position is reset to zero and the scale to one, so each card
        /// starts at the attach point at unit size.
        /// </summary>
        private LogoCard instantiate_visual_element()
        {
            LogoCard new_navTile = Instantiate(m_visual_prefab);
            new_navTile.transform.SetParent(m_button_attach_point);
            new_navTile.transform.localPosition = Vector3.zero;
            new_navTile.transform.localScale = Vector3.one;

            return new_navTile;
        }
    }
}
