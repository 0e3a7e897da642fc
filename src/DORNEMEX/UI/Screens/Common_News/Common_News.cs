/*
 * Shows the news feed from NewsfeedManager as a horizontal menu of stories plus a detail panel
 * with an image, title, info line and scrollable body. mach_init registers the message handlers
 * the screen handler calls, then runs update_news. update_news turns each feed item into a sprite
 * and fills two lists that share the same index, with that index used as the menu payload and id.
 * A payload read back from the menu drives set_news_data, which fills the detail panel. m_has_news
 * guards every menu call, because the menu is initialized only when the feed has items, and the
 * sprite textures are destroyed after transition off or before a rebuild.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

using DORNEMEX;
using DORNEMEX.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;

using System;
using System.Collections;
using System.Collections.Generic;

namespace DORNEMEX.UI.Screens.Common_News
{
    public class Common_News : AMachScreen
    {
        [SerializeField]
        private MachNewsHorizontalMenuController m_horizontal_menu;
        [SerializeField]
        private SpriteCrossFade m_cur_news_image;
        [SerializeField]
        private TextMeshProUGUI m_cur_news_title;
        [SerializeField]
        private TextMeshProUGUI m_cur_news_info;
        [SerializeField]
        private TextMeshProUGUI m_cur_news_body;
        [SerializeField]
        private MachTextScroller m_news_scroller;

        [SerializeField]
        private Animator m_screen_animator;
        [SerializeField]
        private GameObject[] m_visual_els;

        private DORNEMEXAnimator news_screen_transition_on;
        private DORNEMEXAnimator news_screen_transition_off;

        private bool m_has_news;

        /// <summary>
        /// Holds one entry per feed item first, with payload equal to its feed index, followed by
        /// any blank padding entries whose payload is -1.
        /// </summary>
        private List<MachNewsMenuDataElement> m_news_menu_data_list = new List<MachNewsMenuDataElement>();

        public class NEWS_STORY
        {
            public Sprite news_image;
            public string news_title;
            public string news_info;
            public string news_body;
        }
        /// <summary>
        /// Indexed by feed position, so entry i matches menu payload i.
        /// </summary>
        private List<NEWS_STORY> m_news_stories = new List<NEWS_STORY>();


        /// <summary>
        /// An index outside the story list, such as -1 from a blank entry or from an empty feed,
        /// leaves the panel as it is, but the body scroller is still reset.
        /// </summary>
        private void set_news_data(NewsDisplayParams news_display)
        {
            if (news_display.newsIdx >= 0 && news_display.newsIdx < m_news_stories.Count)
            {
                m_cur_news_image.SetNewImage(m_news_stories[news_display.newsIdx].news_image, news_display.animateNewEvent);
                m_cur_news_title.text = m_news_stories[news_display.newsIdx].news_title;
                m_cur_news_info.text = m_news_stories[news_display.newsIdx].news_info;
                m_cur_news_body.text = m_news_stories[news_display.newsIdx].news_body;
            }

            m_news_scroller.ResetPos();
        }

        //--------------------------------------------------------
        private void select_news_item( int news_idx )
        {
            // Fills the panel first and then highlights the menu item whose id is the index as a
            // string, which matches the ids given out in make_data_element.
            set_news_data(new NewsDisplayParams(news_idx, true));

            if (m_has_news)
            {
                m_horizontal_menu.SetSelectedById(news_idx.ToString());
            }
        }

        //-----------------------------------------------------------
        private void select_left()
        {
            // Only moves the menu highlight; the panel is refreshed later by the handler through
            // SetNewsData.
            if (m_has_news)
            {
                m_horizontal_menu.SelectLeft();
            }
        }
        //-----------------------------------------------------------
        private void select_right()
        {
            if (m_has_news)
            {            
                m_horizontal_menu.SelectRight();
            }
        }

        //--------------------------------------------------------
        private IEnumerator scroll_news_down()
        {
            m_news_scroller.ScrollDown();
            yield break;
        }
        //--------------------------------------------------------
        private IEnumerator scroll_news_up()
        {
            m_news_scroller.ScrollUp();

            yield break;
        }

        //---------------------------------------------------------
        private int get_selected_payload()
        {
            // Returns -1 when the menu was never initialized, which set_news_data ignores as out
            // of range.
            if (m_has_news)
            {
                return m_horizontal_menu.GetSelectedPayload<int>();
            }

            return -1;
        }

        //--------------------------------------------------
        private MachNewsMenuDataElement make_data_element(string title, string author, Sprite news_pic, int payload)
        {
            // The id is the payload as a string so that SetSelectedById can find an entry by its
            // feed index.
            MachNewsMenuDataElement new_el = new MachNewsMenuDataElement(payload.ToString(), title, author, news_pic, true, true, true);
            new_el.SetPayload<int>(payload);
            return new_el;
        }
        //-----------------------------------------------------
        private MachNewsMenuDataElement make_blank_data_element()
        {
            // A padding entry with empty text, no sprite and payload -1, so selecting it leaves
            // the displayed story unchanged.
            MachNewsMenuDataElement blank_el = new MachNewsMenuDataElement(string.Empty, string.Empty, string.Empty, (Sprite)null, false, false, true);
            blank_el.SetPayload<int>(-1);
            return blank_el;
        }

        //------------------------------------------------------
        protected override IEnumerator mach_transition_on()
        {
            // Refreshes the panel from the current menu selection without animating, before the
            // decoration and menu transition play.
            set_news_data(new NewsDisplayParams(get_selected_payload(), false));

            m_anim_system.PlayDecoration(news_screen_transition_on);

            if (m_has_news)
            {
                yield return m_horizontal_menu.TransitionOn();
            }
        }

        //--------------------------------------------
        protected override IEnumerator mach_transition_off()
        {
            // The menu leaves before the screen's own off transition is played.
            if (m_has_news )
            {
                yield return m_horizontal_menu.TransitionOff();
            }

            yield return m_anim_system.PlayTransition(news_screen_transition_off, false);

            // Textures are freed only after the off animation has finished, so they are not
            // removed while still on screen.
            cleanup_news_images();
        }

        //-----------------------------------------
        private void cleanup_news_images()
        {
            // Destroys both the texture and its sprite, then nulls the field so a second call
            // skips that story.
            for (int loop = 0; loop < m_news_stories.Count; loop++)
            {
                if (m_news_stories[loop].news_image != null)
                {
                    Destroy(m_news_stories[loop].news_image.texture);
                    Destroy(m_news_stories[loop].news_image);
                    m_news_stories[loop].news_image = null;
                }
            }
        }

        //-------------------------------------------------------
        private void update_news()
        {
            System.Collections.Generic.List<WebAPI.Responses.NewsItem> all_news = DORNEMEX.Types.BaseSingleton<NewsfeedManager>.Instance.Items();

            // Must run before the lists are cleared, because clearing would drop the only
            // references to the old textures.
            cleanup_news_images();

            m_news_menu_data_list.Clear();
            m_news_stories.Clear();

            for ( int loop = 0; loop < all_news.Count; loop++ )
            {
                // load the news assets here
                Texture2D news_tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                ImageConversion.LoadImage( news_tex, all_news[loop].ImageData );
                // The sprite covers the whole texture with a centered pivot.
                Sprite news_sprite = Sprite.Create(news_tex, new Rect(0.0f,0.0f,news_tex.width, news_tex.height), new Vector2(0.5f, 0.5f));
                
                NEWS_STORY new_story = new NEWS_STORY();
                new_story.news_image = news_sprite;
                new_story.news_title = all_news[loop].Title;
                // Info line rules: author A with source S gives "by A  |  S", author only gives
                // "by A", source only gives "S", and with neither news_info stays null.
                bool has_author = all_news[loop].TextAttribution.Length > 0;
                bool has_source = all_news[loop].TextSource.Length > 0;
                if (has_author && has_source)
                {
                    new_story.news_info = "by " + all_news[loop].TextAttribution + "  |  " + all_news[loop].TextSource;
                }
                else if (has_author)
                {
                    new_story.news_info = "by " + all_news[loop].TextAttribution;
                }
                else if (has_source)
                {
                    new_story.news_info = all_news[loop].TextSource;
                }
                new_story.news_body = all_news[loop].Text;
                m_news_stories.Add(new_story);

                // The menu subtitle shows the author when present and falls back to the source,
                // never both.
                string author = string.Empty;
                if (has_author)
                {
                    author = "by " + all_news[loop].TextAttribution;
                }
                else if (has_source)
                {
                    author = all_news[loop].TextSource;
                }

                m_news_menu_data_list.Add(make_data_element(all_news[loop].Title, author, news_sprite, loop));
            }

            // Pads the menu up to its visible size, so a visible size of 5 with 2 stories adds 3
            // blanks; with enough stories nothing is added.
            if (m_news_menu_data_list.Count < m_horizontal_menu.GetVisibleListSize())
            {
                int extra_slots = m_horizontal_menu.GetVisibleListSize() - m_news_menu_data_list.Count;

                // add blanks for when we have less than required number of news articles
                for (int extra_slots_loop = 0; extra_slots_loop < extra_slots; extra_slots_loop++)
                {
                    m_news_menu_data_list.Add(make_blank_data_element());
                }
            }

            // "0" is the id of the first story, matching the panel set just below.
            string not_used_selected = "0";

            // Shows the first story without animation; with an empty feed only the scroller reset
            // takes effect.
            set_news_data(new NewsDisplayParams ( 0, false ));

            // With no stories the menu is left uninitialized, and m_has_news false keeps every
            // other method from using it.
            if (all_news.Count > 0)
            {
                m_horizontal_menu.Initialize(m_news_menu_data_list, m_visual_els, not_used_selected, m_anim_system);
                m_has_news = true;
            }
            else
            {
                m_has_news = false;
            }

            m_news_scroller.Initialize(m_anim_system);
        }

        //---------------------------------
        protected override void mach_init()
        {
            // Handlers are registered before update_news runs; the animators are built afterwards
            // and are used only by the transitions.
            m_has_news = false;

            // non scroll menu functions.
            m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
            m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);

            // SetNewsData and GetSelectedPayload are used together by the handler to refresh the
            // panel after a left or right move.
            m_msg_handler_registry.RegisterImmediateAction<NewsDisplayParams>("SetNewsData", set_news_data);

            m_msg_handler_registry.RegisterRequest<int>("GetSelectedPayload",get_selected_payload);

            // The scroll methods are coroutines, so they are registered as actions the handler can
            // yield on, unlike the immediate actions above.
            m_msg_handler_registry.RegisterAction("ScrollNewsDown", scroll_news_down);
            m_msg_handler_registry.RegisterAction("ScrollNewsUp", scroll_news_up);

            m_msg_handler_registry.RegisterImmediateAction<int>("SetSelectedNews", select_news_item);

            update_news();

            news_screen_transition_on = new DORNEMEXAnimator(m_screen_animator, "MachNews_TransitionOn", false);
            news_screen_transition_off = new DORNEMEXAnimator(m_screen_animator, "MachNews_TransitionOff", false);
        }
    }
}
