/*
 * Presents a scrollable list of purchasable chassis together with cost, wallet, track and
 * upcoming-race panels, all driven by named messages registered in mach_init. A handler sends
 * "InitializeDisplay" with the chassis list, which builds one data card per chassis and creates
 * button visuals under the attach point. The handler then pushes text updates through the other
 * messages and reads the highlighted chassis back with "GetSelectedPayload". Selection moves and
 * the interact animation pass straight through to the list controller.
 */
namespace DORNEMEX.UI.Screens.Career_PurchaseChassis
{
    using System.Collections;
    using System.Collections.Generic;

    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    using MachUI;
    using Elements.MachElements;
    using ElementControllers.MachElementControllers;
    using Elements;

    using DORNEMEX.Utility;
    using DORNEMEX.GameState;

    public class Career_PurchaseChassis : AMachScreen
    {
        #region Unity Serialized Fields

        [SerializeField]
        private TextMeshProUGUI m_wallet_text = null;

        // Button stuff
        [SerializeField]
        private PopupVerticalMenuController_N19 m_list_controller = null;

        [SerializeField]
        private Transform m_button_attach_point = null;

        [SerializeField]
        private PopupMenuButton_N19 m_visual_prefab = null;


        [SerializeField]
        private TextMeshProUGUI m_track_list_text = null;         // tracks

        [SerializeField]
        private Image m_cost_display_background = null;      // background
        [SerializeField]
        private TextMeshProUGUI m_cost_text = null;          // cost


        [SerializeField]
        private UpcomingTrackDisplay[] m_upcoming_tracks;


        [SerializeField]
        private MUI_ButtonPrompt m_accpet_button = null;


        /// <summary>
        /// These objects are toggled together by "ActivatePostseasonDisplay". The handler enables
        /// them only when the screen is not shown as a popup.
        /// </summary>
        [SerializeField]
        GameObject[] m_postseason_displays = null;
        #endregion

        #region Private Data

        /// <summary>
        /// Button visuals created so far, kept between calls to init_buttons. Each call adds
        /// buttons only while the count is below the controller's visible size.
        /// </summary>
        private List<PopupMenuButton_N19> m_visual_list = new List<PopupMenuButton_N19>();

        #endregion

        #region Action Helpers
        private void select_up()
        {
            m_list_controller.SelectUp();
        }

        private void select_down()
        {
            m_list_controller.SelectDown();
        }

        /// <summary>
        /// Coroutine action, so the handler can yield on the list controller's interact animation
        /// before continuing.
        /// </summary>
        private IEnumerator on_interact()
        {
            yield return m_list_controller.Interact();
        }

        private void activate_postseason_displays(bool enable)
        {
            foreach(GameObject display in m_postseason_displays)
            {
                display.SetActive(enable);
            }
        }

        /// <summary>
        /// Returns the payload of the highlighted data card, which make_chassis_card_data_helper
        /// sets to the ChassisDisplay itself.
        /// </summary>
        private ChassisDisplay get_selected_payload()
        {
            return m_list_controller.GetSelectedPayload<ChassisDisplay>();
        }

        private void init_display(List<ChassisDisplay> available_chassis)
        {
            init_buttons(available_chassis);
        }
        #endregion

        #region Mach Overrides
        /// <summary>
        /// Registers the message names the handler sends. Immediate actions run synchronously,
        /// "OnInteract" is a coroutine action and "GetSelectedPayload" is a value request, so
        /// callers must use these exact names and argument types.
        /// </summary>
        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);

            m_msg_handler_registry.RegisterImmediateAction<List<ChassisDisplay>>("InitializeDisplay", init_display);
            m_msg_handler_registry.RegisterImmediateAction<List<string>>("UpdateTrackList", set_track_list);
            m_msg_handler_registry.RegisterImmediateAction<int>("UpdateDisplay", set_cost_text);             
            m_msg_handler_registry.RegisterImmediateAction("SetDisplayAsUnaffordable", set_unaffordable_display);
            m_msg_handler_registry.RegisterImmediateAction<List<UpcomingTrackInfo>>("SetUpcomingDisplay", set_upcoming_tracks_display);
            m_msg_handler_registry.RegisterImmediateAction<int>("SetWallet", set_wallet_text);

            m_msg_handler_registry.RegisterImmediateAction<bool>("ActivatePostseasonDisplay", activate_postseason_displays);

            m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
            m_msg_handler_registry.RegisterRequest<ChassisDisplay>("GetSelectedPayload", get_selected_payload);
        }
        #endregion

        #region Private functions
        /// <summary>
        /// Builds one data card per chassis and creates button visuals up to the controller's
        /// visible size. With visible size 5 and 3 chassis it creates 3 buttons and shrinks the
        /// visible size to 3; with 8 chassis it creates 5 buttons that the 8 cards scroll through.
        /// It expects at least one chassis, because the first card's id becomes the initial
        /// selection.
        /// </summary>
        private void init_buttons(List<ChassisDisplay> available_chassis)
        {
            int visible_max = m_list_controller.GetVisibleListSize();

            List<PopupMenuDataElement_N19> chassis_list = new List<PopupMenuDataElement_N19>();
                                
            for (int i = 0; i < available_chassis.Count; i++)
            {
                chassis_list.Add(make_data_card(available_chassis[i]));

                if (m_visual_list.Count < visible_max)
                {
                    m_visual_list.Add(instantiate_visual_element());
                }
            }   

            // resize shown buttons to accomodate small selection of data
            if (visible_max > m_visual_list.Count)
            {
                m_list_controller.SetVisibleListSize(m_visual_list.Count);
            }

            // remove extra buttons
            if (m_visual_list.Count > chassis_list.Count)
            {
                // Trims from the end of the list when a later call brings fewer chassis than
                // buttons already held.
                int trim_index = m_visual_list.Count - 1;

                while (m_visual_list.Count > chassis_list.Count)
                {
                    m_visual_list.RemoveAt(trim_index);
                    --trim_index;
                }    
            }          
          
            m_list_controller.Initialize(chassis_list, m_visual_list, chassis_list[0].GetId(), m_anim_system);
        }

        /// <summary>
        /// Parents the new button to the attach point and resets its local position to zero and
        /// scale to one, so it sits exactly at the attach point, unscaled.
        /// </summary>
        private PopupMenuButton_N19 instantiate_visual_element()
        {
            PopupMenuButton_N19 visual_object = Instantiate(m_visual_prefab);
            visual_object.transform.SetParent(m_button_attach_point);
            visual_object.transform.localPosition = Vector3.zero;
            visual_object.transform.localScale = Vector3.one;

            return visual_object;
        }

        private PopupMenuDataElement_N19 make_data_card(ChassisDisplay chassis)
        {
            return make_chassis_card_data_helper(chassis, chassis.name, chassis.chassisImage);
        }

        /// <summary>
        /// The card id is the chassis type's string form, and the payload is the chassis itself,
        /// which get_selected_payload hands back.
        /// </summary>
        private PopupMenuDataElement_N19 make_chassis_card_data_helper(ChassisDisplay chassis, string title, Sprite image)
        {
            PopupMenuDataElement_N19 return_val = new PopupMenuDataElement_N19(chassis.type.ToString(), title);
            return_val.SetPayload(chassis);
            return return_val;
        }

        /// <summary>
        /// Joins track names with ", " and shows "--" for an empty list, so ["A", "B", "C"] becomes
        /// "A, B, C".
        /// </summary>
        private void set_track_list(List<string> track_list)
        {
            string track_text = string.Empty;

            for(int i = 0; i < track_list.Count; ++i)
            {
                track_text += track_list[i];

                if(i < track_list.Count - 1)
                {
                    track_text += ", ";
                }
            }
            
            if(track_list.Count == 0)
            {
                 track_text = "--";
            }

            m_track_list_text.text = track_text; 
        }


        private void set_cost_text(int cost)
        {
            m_cost_text.text = StringUtil.MakeCashString(cost);
        }

        /// <summary>
        /// Hides the accept prompt and tints the cost background with the lowered-stat color. The
        /// handler separately blocks accept input through its own affordability flag.
        /// </summary>
        private void set_unaffordable_display()
        {
            m_accpet_button.gameObject.SetActive(false);
            m_cost_display_background.color = MachStyleSupplier.loweredStatColor;            
        }

        /// <summary>
        /// Fills slots in order and stops at whichever is shorter, the list or the slot array. A
        /// negative race_count calls SetNextSeason; otherwise the zero-based race index is shown
        /// one-based, so index 8 displays as 9.
        /// </summary>
        private void set_upcoming_tracks_display(List<UpcomingTrackInfo> list_of_tracks)
        {
            // run through all the tracks we were given
            for(int i = 0; i < list_of_tracks.Count && i < m_upcoming_tracks.Length; ++i)
            {
                UpcomingTrackInfo info = list_of_tracks[i];

                if(info.race_count < 0)
                {
                    m_upcoming_tracks[i].SetNextSeason();
                }
                else
                {
                    m_upcoming_tracks[i].SetTrackInfo(info.race_count + 1, info.track_name, info.track_type);
                }
            }
        }

        /// <summary>
        /// Uses the same cash formatting as the cost text.
        /// </summary>
        private void set_wallet_text(int amount)
        {
            m_wallet_text.text = StringUtil.MakeCashString(amount);
        }
        #endregion
    }
}
