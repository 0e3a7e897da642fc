/*
 * Shows a scrollable feed of message tiles in a popup. The handler first sends SetDisplay, which
 * turns each feed entry into a tile data element: a video variant without message text, or a text
 * variant with it. It then creates only as many visual tiles as the controller can show at once
 * and hands both lists, plus the starting element id, to the feed controller. After that,
 * selection moves, action prompts and reply animations arrive as coroutine actions that forward to
 * the controller. The handler reads back the selected payload and whether the selection sits at
 * either end of the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Popups.Career_TweetFeed_Popup
{
    public class Career_TweetFeed_Popup : AMachScreen
    {
        [SerializeField]
        private ElementControllers.MachElementControllers.TweetFeedVerticalMenuController m_feed_controller;

        [SerializeField]
        private Elements.MachElements.TweetTile m_visual_prefab;

        [SerializeField]
        private Transform m_button_attach_point;

        /// <summary>
        /// This holds the backing data for every entry, filled by initialize_controller. The
        /// controller receives the whole list, even when fewer visual tiles exist.
        /// </summary>
        private List<Elements.MachElements.TweetTileDataElement> m_list_of_data_elements = new List<Elements.MachElements.TweetTileDataElement>();

        protected override void mach_init()
        {
            // The RegisterAction entries hand back coroutines that the handler yields on.
            // SetDisplay runs immediately, and the three RegisterRequest entries return a value.
            // The two edge queries are method groups on m_feed_controller, so the field must
            // already be assigned when init runs, or creating the delegate throws.
            m_msg_handler_registry.RegisterAction<TweetResponseOptions>("SetActionOptions", set_actions);
            m_msg_handler_registry.RegisterAction<ReplySentInfo>("SendReply", send_reply);
            m_msg_handler_registry.RegisterAction<bool>("SelectUp", select_up);
            m_msg_handler_registry.RegisterAction<bool>("SelectDown", select_down);
            m_msg_handler_registry.RegisterImmediateAction<TweetFeedScreenInitInfo>("SetDisplay", initialize_controller);
            m_msg_handler_registry.RegisterRequest<TweetDisplayInfo>("GetSelected", get_selected_tweet);
            m_msg_handler_registry.RegisterRequest<bool>("IsAtListLowEdge", m_feed_controller.IsAtLowEdge);
            m_msg_handler_registry.RegisterRequest<bool>("IsAtListHighEdge", m_feed_controller.IsAtHighEdge);
        }

        protected override IEnumerator mach_transition_on()
        {
            // The popup's transition is just the controller's own transition, awaited to
            // completion.
            yield return m_feed_controller.TransitionOn();
        }

        private IEnumerator select_up(bool message_has_actions)
        {
            m_feed_controller.SelectUp();
            yield return null;
        }

        private IEnumerator select_down(bool message_has_actions)
        {
            m_feed_controller.SelectDown();
            yield return null;
        }

        private TweetDisplayInfo get_selected_tweet()
        {
            // The payload read here is the TweetDisplayInfo attached by create_data_element or
            // create_video_data_element.
            return m_feed_controller.GetSelectedPayload<TweetDisplayInfo>();
        }

        private IEnumerator set_actions(TweetResponseOptions response_options)
        {
            // One message does both jobs: show_actions picks showing the prompt with its labels
            // and seen-video flag, or hiding it.
            if (response_options.show_actions)
            {
                yield return m_feed_controller.ShowActions(response_options.positive_text, response_options.negative_text, response_options.already_seen_video);
            }
            else
            {
                yield return m_feed_controller.HideActions();
            }
        }

        private IEnumerator send_reply(ReplySentInfo rsi)
        {
            // The controller plays the reply animation with the updated relation score and the
            // reply label chosen by the handler.
            yield return m_feed_controller.PlayReplySent(rsi.new_score, rsi.message_text);
        }

        private Elements.MachElements.TweetTileDataElement create_data_element(int id, 
                                                                               Sprite headshot, 
                                                                               string driver_name, 
                                                                               string driver_handle, 
                                                                               int relation_score,
                                                                               string text_message,
                                                                               bool is_interactible,
                                                                               TweetDisplayInfo tweet_display)
        {
            // This is the text variant: unlike the video variant, it passes text_message to the
            // tile.
            Elements.MachElements.TweetTileDataElement data_element = new Elements.MachElements.TweetTileDataElement(id,
                                                                                                                     headshot,
                                                                                                                     driver_name,
                                                                                                                     driver_handle,
                                                                                                                     relation_score,
                                                                                                                     text_message,
                                                                                                                     is_interactible);
            data_element.SetPayload<TweetDisplayInfo>(tweet_display);
            return data_element;
        }

        private Elements.MachElements.TweetTileDataElement create_video_data_element(int id,
                                                                               Sprite headshot,
                                                                               string driver_name,
                                                                               string driver_handle,
                                                                               int relation_score,
                                                                               bool is_interactible,
                                                                               TweetDisplayInfo tweet_display)
        {
            // This is the video variant: the constructor takes no message text, so video tiles
            // show no message body.
            Elements.MachElements.TweetTileDataElement data_element = new Elements.MachElements.TweetTileDataElement(id,
                                                                                                                     headshot,
                                                                                                                     driver_name,
                                                                                                                     driver_handle,
                                                                                                                     relation_score,
                                                                                                                      is_interactible);
            data_element.SetPayload<TweetDisplayInfo>(tweet_display);
            return data_element;
        }

        private Elements.MachElements.TweetTile instantiate_vertical_button()
        {
            // SetParent keeps world position by default, so the local position and scale are reset
            // afterwards. This places each new tile at the attach point's origin at unit scale.
            var visual = Instantiate(m_visual_prefab);
            visual.transform.SetParent(m_button_attach_point);
            visual.transform.localPosition = Vector3.zero;
            visual.transform.localScale = Vector3.one;
            return visual;
        }

        private void initialize_controller(TweetFeedScreenInitInfo init_info)
        {
            // The loop index becomes each element's id, so ids follow the order of
            // init_info.tweets. The has_video flag alone picks which constructor is used.
            for (int i = 0; i < init_info.tweets.Count; i++)
            {
                if (init_info.tweets[i].has_video)
                {
                    m_list_of_data_elements.Add(create_video_data_element(i,
                                                                          PersonaAssetWarehouse.GetHeadshot(init_info.tweets[i].driver_persona),
                                                                          init_info.tweets[i].driver_persona.driverName,
                                                                          init_info.tweets[i].driver_persona.twitterHandle,
                                                                          init_info.tweets[i].relation_score,
                                                                          init_info.tweets[i].tweet_info.isInteractable,
                                                                          init_info.tweets[i].tweet_info));
                }
                else
                {
                    m_list_of_data_elements.Add(create_data_element(i,
                                                                    PersonaAssetWarehouse.GetHeadshot(init_info.tweets[i].driver_persona),
                                                                    init_info.tweets[i].driver_persona.driverName,
                                                                    init_info.tweets[i].driver_persona.twitterHandle,
                                                                    init_info.tweets[i].relation_score,
                                                                    init_info.tweets[i].tweet_info.message,
                                                                    init_info.tweets[i].tweet_info.isInteractable,
                                                                    init_info.tweets[i].tweet_info));
                }
            }

            // Only min(data count, visible list size) visual tiles are created. For example, 12
            // entries with a visible size of 5 create 5 tiles, while 3 entries create 3.
            int size = DORNEMEXMath.iMin(m_list_of_data_elements.Count, m_feed_controller.GetVisibleListSize());
            List<Elements.MachElements.TweetTile> list_of_visual_elements = new List<Elements.MachElements.TweetTile>();
            for (int i = 0; i < size; i++)
            {
                list_of_visual_elements.Add(instantiate_vertical_button());
            }

            // The starting selection is looked up through start_index and passed to the controller
            // as that element's id rather than as an index.
            string start_id = m_list_of_data_elements[init_info.start_index].GetId();
            m_feed_controller.Initialize(m_list_of_data_elements, list_of_visual_elements, start_id, m_anim_system);
        }
    }
}
