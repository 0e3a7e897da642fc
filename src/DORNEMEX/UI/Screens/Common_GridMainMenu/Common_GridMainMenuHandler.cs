/*
 * Drives the grid main menu. On entry it restores the highlighted tile and reports any pending
 * application error. Each pass of mach_update then polls input and turns a choice into a
 * Common_GridMainMenuReturn. Alongside this it cycles news items from NewsfeedManager through a
 * timed show, hide and wait loop: find_news_items builds a sprite from each item's image bytes,
 * and cleanup_news_images destroys them. A streaming-install flag read in mach_init keeps the menu
 * limited until the platform reports the install done, and mach_update rechecks it on every pass.
 * Every screen change goes through a named action on m_screen.
 */
using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;


namespace DORNEMEX.UI.Screens.Common_GridMainMenu
{
    public class Common_GridMainMenuHandler : AMachScreenHandler<Common_GridMainMenuReturn>
    {

        /// <summary>
        /// News timings are in seconds, since news_update subtracts Time.deltaTime from them: the
        /// first item appears about 4 s after updating starts, each item stays for 10 s, and the
        /// panel is then hidden for 2 s before the next one.
        /// </summary>
        private const float DELAY_BEFORE_NEWS_STARTS = 4.0f;
        private const float TIME_TO_DISPLAY_NEWS = 10.0f;
        private const float TIME_TO_WAIT_BETWEEN_NEWS = 2.0f;


        /// <summary>
        /// Display-ready copy of one feed entry, handed whole to the screen's ShowNews action.
        /// </summary>
        public class news_item
        {
            public string news_title;
            public string news_credit;
            public Sprite news_pic;
        }

        /// <summary>
        /// Rebuilt by find_news_items; the sprites and textures it holds are released through
        /// cleanup_news_images.
        /// </summary>
        List<news_item> m_our_news_items = new List<news_item>();
        /// <summary>
        /// Countdown for the item on screen; once it is not positive, news_update moves on to the
        /// wait countdown.
        /// </summary>
        float m_time_until_hide_news = -1.0f;
        float m_time_until_show_news = -1.0f;
        float m_time_until_news_starts = DELAY_BEFORE_NEWS_STARTS;
        /// <summary>
        /// True from ShowNews until the wait after HideNews ends, so it stays true while the panel
        /// is hidden; the ALT1 branch tests it to decide whether an article can be opened.
        /// </summary>
        bool m_showing_news;
        /// <summary>
        /// Index of the next item to show, not of the one on screen: news_update advances it right
        /// after ShowNews and wraps it to 0.
        /// </summary>
        int m_cur_news_item = 0;
        /// <summary>
        /// Cached result of the platform's streaming-install check; mach_init sets it and
        /// mach_update polls until it turns true.
        /// </summary>
        bool m_is_install_complete;
        /// <summary>
        /// Tile to highlight when the menu appears; NONE leaves the screen's own default.
        /// </summary>
        Common_GridMainMenuReturn.ReturnValue m_start_selection;

        /// <summary>
        /// The default NONE presets no tile; the base call names the screen by the full type name
        /// of Common_GridMainMenu.
        /// </summary>
        public Common_GridMainMenuHandler( Common_GridMainMenuReturn.ReturnValue start_selection = Common_GridMainMenuReturn.ReturnValue.NONE )
            : base( typeof( Common_GridMainMenu ).ToString(), HandlerAction.HA_PRESENT )
        {
            m_start_selection = start_selection;
        }

        /// <summary>
        /// Returns a constant false, so the accept branch in mach_update always goes on to set a
        /// return value, multiplayer included.
        /// </summary>
        private static bool should_play_goal_sound_on_multiplayer_button()
        {
            // Easter egg: a happy horn sound on the multiplayer button, disabled.
            return false;
        }

        /// <summary>
        /// Sprites and textures made at runtime are Unity objects that the garbage collector does
        /// not free, so each is destroyed explicitly, texture first while the sprite still refers
        /// to it. Nulling the field makes a second call skip the item.
        /// </summary>
        private void cleanup_news_images()
        {
            for( int i = 0; i < m_our_news_items.Count; i++ )
            {
                if( m_our_news_items[ i ].news_pic != null )
                {
                    Object.Destroy( m_our_news_items[ i ].news_pic.texture );
                    Object.Destroy( m_our_news_items[ i ].news_pic );
                    m_our_news_items[ i ].news_pic = null;
                }
            }
        }

        private void find_news_items()
        {
            // Items are read from the manager each time, so the list is rebuilt from its current
            // contents; an empty feed leaves m_our_news_items empty, and news_update then never
            // shows anything.
            List<WebAPI.Responses.NewsItem> news = BaseSingleton<NewsfeedManager>.Instance.Items();

            cleanup_news_images();
            m_our_news_items.Clear();

            for( int i = 0; i < news.Count; i++ )
            {
                news_item ni = new news_item();
                ni.news_title = news[ i ].Title;

                // Credit rules: both texts give "By author | source", only an author gives "By
                // author", only a source gives the source alone; with neither, news_credit stays
                // null.
                bool has_author_text = ( news[ i ].TextAttribution.Length > 0 );
                bool has_source_text = ( news[ i ].TextSource.Length > 0 );

                if( has_author_text && has_source_text )
                {
                    ni.news_credit = "By " + news[ i ].TextAttribution + " | " + news[ i ].TextSource;
                }
                else if( has_author_text )
                {
                    ni.news_credit = "By " + news[ i ].TextAttribution;
                }
                else if( has_source_text )
                {
                    ni.news_credit = news[ i ].TextSource;
                }

                // The 2x2 size is a placeholder: LoadImage resizes the texture to the decoded
                // image, so the sprite rect below uses the final width and height.
                Texture2D tex = new Texture2D( 2, 2, TextureFormat.RGBA32, false );
                tex.LoadImage( news[ i ].ImageData );
                // The sprite covers the whole image, with its pivot at the centre.
                ni.news_pic = Sprite.Create(
                        tex,
                        new Rect( 0, 0, tex.width, tex.height ),
                        new Vector2( 0.5f, 0.5f ) );
                m_our_news_items.Add( ni );
            }
        }

        /// <summary>
        /// Runs one step of the news cycle per call from mach_update, as a state machine on the
        /// timers: start delay, show, display countdown, HideNews, wait countdown, then back to
        /// show. With 3 items it shows item 0, counts 10 s, hides, waits 2 s, shows item 1, and so
        /// on, wrapping after item 2.
        /// </summary>
        private IEnumerator news_update()
        {
            if( m_time_until_news_starts > 0.0f )
            {
                m_time_until_news_starts -= Time.deltaTime;
            }
            else
            {
                if( !m_showing_news )
                {
                    if( m_our_news_items.Count > 0 )
                    {
                        // The screen action is yielded before any state changes, so the flag,
                        // index and timer are updated after it.
                        yield return m_screen.DoAction( "ShowNews", m_our_news_items[ m_cur_news_item ] );
                        m_showing_news = true;
                        m_cur_news_item++;
                        m_time_until_hide_news = TIME_TO_DISPLAY_NEWS;
                        if( m_cur_news_item >= m_our_news_items.Count )
                        {
                            m_cur_news_item = 0;
                        }
                    }
                }
                else
                {
                    // With a single item the display timer is reset to 1000 s on every call, so it
                    // never reaches zero and the lone item stays up without being hidden.
                    if( m_our_news_items.Count == 1 )
                    {
                        m_time_until_hide_news = 1000.0f;
                    }

                    if( m_time_until_hide_news > 0.0f )
                    {
                        m_time_until_hide_news -= Time.deltaTime;
                        if( m_time_until_hide_news <= 0.0f )
                        {
                            m_time_until_hide_news = 0.0f;
                            // The wait countdown is armed before HideNews is yielded, so the gap
                            // starts counting on the next call.
                            m_time_until_show_news = TIME_TO_WAIT_BETWEEN_NEWS;
                            yield return m_screen.DoAction( "HideNews" );
                        }
                    }
                    else if( m_time_until_show_news > 0.0f )
                    {
                        m_time_until_show_news -= Time.deltaTime;
                        if( m_time_until_show_news <= 0.0f )
                        {
                            m_time_until_show_news = 0.0f;
                            // Clearing the flag hands control back to the show branch on the next
                            // call.
                            m_showing_news = false;
                        }
                    }
                }
            }
        }

        protected override void mach_init()
        {
            // Install state is read before find_news_items and base.mach_init, so the screen is
            // already in its limited layout when base setup runs.
            m_is_install_complete = PlatformProxy.platformFeatures.GetStreamingInstall().IsInstallComplete();

            if( !m_is_install_complete )
            {
                m_screen.DoImmediateAction( "HideForStreamingInstall" );
            }

            find_news_items();

            base.mach_init();
        }

        // a little helper to give us a convenient way to see if a career is in
        // progress.
        private bool career_in_progress()
        {
            // Switches the game mode to CAREER for the query and always sets MAIN_MENU afterwards,
            // not whatever mode was active before the call.
            GSProxy.SetCurrentGameMode( GSProxy.GameMode.CAREER );
            ICareerProgress cp = GSProxy.gameState.GetCareerProgress();

            // does the player have a career in progress?
            bool ret = cp.IsCareerInProgress();

            // go back to main menu
            GSProxy.SetCurrentGameMode( GSProxy.GameMode.MAIN_MENU );

            return ret;
        }

        protected override IEnumerator mach_transition_on()
        {
            // While installing, only Options or Quick Race can be preset; every other request,
            // including NONE, falls back to Quick Race.
            if( !m_is_install_complete )
            {
                // The user might have been trying to launch Multiplayer.
                // But he can't since the streaming install didn't finish yet.
                // So we let him play the quick race.
                // May also have skipped the options screen.
                if( m_start_selection == Common_GridMainMenuReturn.ReturnValue.OPTIONS )
                {
                    m_screen.DoImmediateAction( "SetSelection", "Options" );
                }
                else
                {
                    m_screen.DoImmediateAction( "SetSelection", "Quick Race" );
                }
            }
            else
            {
                // Maps each return value to the tile label passed to the screen's SetSelection
                // action; DLC_PACKS maps to the Store tile, and a value not listed leaves the
                // selection unchanged.
                switch( m_start_selection )
                {
                case Common_GridMainMenuReturn.ReturnValue.NONE:
                    // Do nothing
                    break;
                case Common_GridMainMenuReturn.ReturnValue.RACE:
                    m_screen.DoImmediateAction( "SetSelection", "Quick Race" );
                    break;
                case Common_GridMainMenuReturn.ReturnValue.RACE_SPLITSCREEN:
                    m_screen.DoImmediateAction( "SetSelection", "Split Screen" );
                    break;
                case Common_GridMainMenuReturn.ReturnValue.CHAMPIONSHIP:
                    m_screen.DoImmediateAction( "SetSelection", "Championship" );
                    break;
                case Common_GridMainMenuReturn.ReturnValue.CHALLENGES:
                    m_screen.DoImmediateAction( "SetSelection", "Challenges" );
                    break;
                case Common_GridMainMenuReturn.ReturnValue.CAREER:
                    m_screen.DoImmediateAction( "SetSelection", "Career" );
                    break;
                case Common_GridMainMenuReturn.ReturnValue.MULTIPLAYER:
                    m_screen.DoImmediateAction( "SetSelection", "Online Multiplayer" );
                    break;
                case Common_GridMainMenuReturn.ReturnValue.NEWS_FEED:
                    m_screen.DoImmediateAction( "SetSelection", "News Feed" );
                    break;
                case Common_GridMainMenuReturn.ReturnValue.OPTIONS:
                    m_screen.DoImmediateAction( "SetSelection", "Options" );
                    break;
                case Common_GridMainMenuReturn.ReturnValue.MY_DRIVER:
                    m_screen.DoImmediateAction( "SetSelection", "My Driver" );
                    break;
                case Common_GridMainMenuReturn.ReturnValue.DLC_PACKS:
                    m_screen.DoImmediateAction( "SetSelection", "Store" );
                    break;
                }
            }

            yield return base.mach_transition_on();
            // The error state is checked only after the base transition has been yielded, so any
            // popup comes after the menu's transition on.
            ApplicationState.ErrorState error = ApplicationState.GetErrorState();
            bool handled = false;

            // Only NETWORK and NO_USER set handled; any other value leaves the error state as it
            // is.
            switch( error )
            {
            case ApplicationState.ErrorState.NONE:
                break;

            case ApplicationState.ErrorState.NETWORK:
            {
                    MachPopupHandler pop = new MachPopupHandler(
                            HandlerAction.HA_ERROR,
                            "Network Error",
                            "A network error occurred.",
                            true );

                    yield return MachUIWindowManager.DoScreen( pop );
                }
                handled = true;
                break;

            case ApplicationState.ErrorState.NO_USER:
            {
                    MachPopupHandler pop = new MachPopupHandler(
                            HandlerAction.HA_ERROR,
                            "User Error",
                            "User not detected. Please log in.",
                            true );

                    yield return MachUIWindowManager.DoScreen( pop );
                }
                handled = true;
                // NO_USER also sends the application back to the title screen once the popup is
                // done.
                ApplicationState.ReturnToScreen( ApplicationState.ScreenState.TITLE );
                break;
            }

            if( handled )
            {
                // The error is cleared only after its popup was shown, so it is reported once.
                ApplicationState.ClearErrorState();
            }
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return base.mach_transition_off();
            cleanup_news_images();
        }

        /// <summary>
        /// Main loop of the menu. Each pass polls the install state, advances the news cycle and
        /// handles at most one input, testing accept, cancel, ALT1, ALT2 and the four directions in
        /// that order.
        /// </summary>
        protected override IEnumerator mach_update()
        {
            // possibly clear out any state associated with a persona editing a mode.
            ApplicationState.EnterScreen( ApplicationState.ScreenState.MAIN_MENU );

            if( !m_is_install_complete )
            {
                // Shown once on entry, before the loop; the message uses the product name from
                // Unity's Application settings.
                string msg = string.Format( "{0} is still installing. Functionality will be limited until installation is complete.", Application.productName );

                var h = new MachPopupHandler(
                        HandlerAction.HA_PRESENT,
                        "Installing",
                        msg,
                        true );

                yield return MachUIWindowManager.DoScreen( h );
            }

            bool should_exit = false;
            while( !should_exit )
            {
                if( !m_is_install_complete )
                {
                    // When the install completes mid-session the screen is told once, because this
                    // check is skipped after the flag becomes true.
                    m_is_install_complete = PlatformProxy.platformFeatures.GetStreamingInstall().IsInstallComplete();
                    if( m_is_install_complete )
                    {
                        m_screen.DoImmediateAction( "StreamingInstallFinished" );
                    }
                }

                yield return news_update();

                if( m_input_state.ACCEPT_BTN )
                {
                    // The selected tile's payload string is turned into a ReturnValue through
                    // EnumString; the ALT2 branch compares the same payload with
                    // CAREER.ToString().
                    string payload = m_screen.GetValue<string>( "GetSelectedPayload" );
                    Common_GridMainMenuReturn return_value = new Common_GridMainMenuReturn( HandlerAction.HA_ACCEPT );
                    EnumString<Common_GridMainMenuReturn.ReturnValue> selection = new EnumString<Common_GridMainMenuReturn.ReturnValue>( payload );

                    // Easter egg!  This would be incredibly annoying to ship.
                    if( should_play_goal_sound_on_multiplayer_button()
                        && selection.enumVal == Common_GridMainMenuReturn.ReturnValue.MULTIPLAYER )
                    {
                        DORNEMEXAudio.PlayUISound( UISound.GoalPassed );
                    }
                    else
                    {
                        return_value.selection = selection.enumVal;

                        return_value.news_article_highlighted = -1; // no article.

                        // button timings are off on these screens, so we'll just turn off
                        // transition off in this case.
                        if( return_value.selection == Common_GridMainMenuReturn.ReturnValue.CHALLENGES
                            && Policy.IsMarketingBuild() )
                        {
                            m_trans_off_waits_for_next_screen = false;
                        }

                        // career not triggering the transition off probably due to the
                        // complicated navigation process, so we'll just turn off transition off
                        // for this screen.
                        if( return_value.selection == Common_GridMainMenuReturn.ReturnValue.CAREER )
                        {
                            m_trans_off_waits_for_next_screen = false;
                        }

                        // don't enter news feed if no news. Otherwise you cant exit.
                        bool exit_is_valid = true;
                        // The check uses the manager's live item count rather than
                        // m_our_news_items; on an empty feed a bonk sound and a popup play, and
                        // the loop keeps running instead of exiting.
                        if( return_value.selection == Common_GridMainMenuReturn.ReturnValue.NEWS_FEED )
                        {
                            List<WebAPI.Responses.NewsItem> our_news = BaseSingleton<NewsfeedManager>.Instance.Items();
                            if( our_news.Count <= 0 )
                            {
                                DORNEMEXAudio.PlayUISound( UISound.Bonk );
                                var popupHandler = new MachPopupHandler(
                                        HandlerAction.HA_ACCEPT,
                                        "News",
                                        "No articles are currently available.",
                                        "Accept",
                                        true );

                                yield return MachUIWindowManager.DoScreen( popupHandler );
                                exit_is_valid = false;
                            }
                        }

                        // While still installing, we want to go straight to the race and turn off the transition off animation.
                        if( !m_is_install_complete && return_value.selection == Common_GridMainMenuReturn.ReturnValue.RACE )
                        {
                            m_trans_off_waits_for_next_screen = false;
                            // The screen is also told to skip its transition off, so both the wait
                            // and the animation are dropped.
                            m_screen.SetSkipTransitionOff( true );
                        }

                        // Every accepted selection except an empty news feed ends the loop here.
                        if( exit_is_valid )
                        {
                            SetReturnValue( return_value );
                            should_exit = true;
                        }
                    }
                }
                else if( m_input_state.CANCEL_BTN )
                {
                    // Back returns HA_BACK with no selection set.
                    SetReturnValue( new Common_GridMainMenuReturn( HandlerAction.HA_BACK ) );
                    should_exit = true;
                }
                else if( m_input_state.ALT1_BTN )
                {
                    // Opening an article needs news on the panel; m_showing_news is still true in
                    // the gap after HideNews, so the last shown item is used then too.
                    if( m_our_news_items.Count > 0 && m_showing_news )
                    {
                        // open news feed screen and have it startup with this
                        // article highlighted.
                        Common_GridMainMenuReturn return_value = new Common_GridMainMenuReturn( HandlerAction.HA_OPTION );
                        return_value.selection = Common_GridMainMenuReturn.ReturnValue.NEWS_FEED;

                        // m_cur_news_item already points past the displayed item, so one is
                        // subtracted. With 3 items, showing item 2 wraps the index to 0, which
                        // gives -1 and then wraps to 2.
                        int idx = m_cur_news_item - 1;
                        if( idx < 0 )
                        {
                            idx = m_our_news_items.Count - 1;
                        }
                        return_value.news_article_highlighted = idx;

                        SetReturnValue( return_value );
                        should_exit = true;
                    }
                }
                else if( m_input_state.ALT2_BTN )
                {
                    // ALT2 on the Career tile offers a reset only when career_in_progress reports
                    // one; on any other tile it does nothing.
                    string payload = m_screen.GetValue<string>( "GetSelectedPayload" );
                    if( ( payload == Common_GridMainMenuReturn.ReturnValue.CAREER.ToString() ) &&
                            career_in_progress() )
                    {
                        DORNEMEXAudio.PlayUISound( UISound.Warning );
                        var popupHandler = new MachPopupHandler(
                                HandlerAction.HA_ACCEPT,
                                "Reset Career",
                                "Would you like to reset your career and lose all progress made?",
                                "Accept",
                                "Cancel",
                                true );

                        yield return MachUIWindowManager.DoScreen( popupHandler );
                        // On accept, career data is reset and the screen clears its career button;
                        // cancel leaves both unchanged.
                        if( popupHandler.GetReturnValue().Accepted() )
                        {
                            yield return GSProxy.ResetCareerData();
                            m_screen.DoImmediateAction( "ClearCareerButton" );
                        }
                    }
                }
                else if( m_input_state.UP )
                {
                    // Direction inputs only move the highlight and never end the loop.
                    m_screen.DoImmediateAction( "SelectUp" );
                }
                else if( m_input_state.DOWN )
                {
                    m_screen.DoImmediateAction( "SelectDown" );
                }
                else if( m_input_state.RIGHT )
                {
                    m_screen.DoImmediateAction( "SelectRight" );
                }
                else if( m_input_state.LEFT )
                {
                    m_screen.DoImmediateAction( "SelectLeft" );
                }
            }
        }

        /// <summary>
        /// Returns a fresh HA_EXIT value with no selection set.
        /// </summary>
        public override Common_GridMainMenuReturn GetExitValue()
        {
            return new Common_GridMainMenuReturn( HandlerAction.HA_EXIT );
        }
    }
}
