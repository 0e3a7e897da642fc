/*
 * Drives the Common_News screen. On transition on it can preselect a story by feed index. Each
 * frame mach_update polls input: scroll buttons run the screen's scroll coroutines, left and right
 * move the menu and then refresh the panel from the new selection, and cancel exits with HA_BACK.
 * An empty feed makes it exit at once with HA_UNPRESENT.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Common_News;

using DORNEMEX.Input;

namespace DORNEMEX.UI.Screens.Common_News
{
    //---------------------------------------------
    public class Common_NewsReturn : HandlerReturn
    {
        public enum STATE
        {
            NONE,
        };

        public STATE next_state;
        //Done because kind of a wrapper class for HandlerReturn.
        //Needs base constructor
        public Common_NewsReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {

        }

    };

    public class Common_NewsHandler : AMachScreenHandler<Common_NewsReturn>
    {
        /// <summary>
        /// A negative value means no story is preselected.
        /// </summary>
        private int m_force_highlight_idx;

        //constructor
        public Common_NewsHandler(int highlight_news_idx) : base(typeof(Common_News).ToString(), HandlerAction.HA_PRESENT)
        {
            m_force_highlight_idx = highlight_news_idx;
        }

        protected override IEnumerator mach_transition_on()
        {
            if (m_force_highlight_idx >= 0)
            {
                // Runs before the base transition, so the forced selection is already in place
                // first.
                m_screen.DoImmediateAction<int>("SetSelectedNews", m_force_highlight_idx);
            }

            yield return base.mach_transition_on();
        }

        //Handles input while the screen is active
        protected override IEnumerator mach_update()
        {
            bool should_exit = false;

            IPlayerControls pc = InputSys.Global().GetPlayerControls(0);

            List<WebAPI.Responses.NewsItem> our_news = DORNEMEX.Types.BaseSingleton<NewsfeedManager>.Instance.Items();
            // With an empty feed should_exit is already true, so the loop never runs and the
            // coroutine ends.
            if (our_news.Count <= 0)
            {
                SetReturnValue(new Common_NewsReturn(HandlerAction.HA_UNPRESENT));
                should_exit = true;
            }

            while (!should_exit)
            {
                // did_yield is set through update_yield when a scroll action yielded this pass;
                // otherwise the loop yields null so it waits one frame instead of spinning.
                bool did_yield = false;
                if (pc.ButtonDown(GameDigitalControlType.UI_SCROLL_DOWN))
                {
                    yield return update_yield(m_screen.DoAction("ScrollNewsDown"), ref did_yield);
                }
                else if (pc.ButtonDown(GameDigitalControlType.UI_SCROLL_UP))
                {
                    yield return update_yield(m_screen.DoAction("ScrollNewsUp"), ref did_yield);
                }

                // Cancel is checked after scrolling and takes precedence over left and right in
                // the same pass.
                if (m_input_state.CANCEL_BTN)
                {
                    SetReturnValue(new Common_NewsReturn(HandlerAction.HA_BACK));
                    should_exit = true;
                }
                else if (m_input_state.LEFT)
                {
                    m_screen.DoImmediateAction("SelectLeft");
                    // SelectLeft only moves the highlight, so the panel has to be refreshed from
                    // the new payload here.
                    display_news();
                }
                else if (m_input_state.RIGHT)
                {
                    m_screen.DoImmediateAction("SelectRight");
                    display_news();
                }

                if (!did_yield)
                {
                    yield return null;
                }
            }
        }

        //-------------------------------
        public override Common_NewsReturn GetExitValue()
        {
            return new Common_NewsReturn(HandlerAction.HA_EXIT);
        }

        //--------------------------------------------
        private void display_news()
        {
            // A blank entry or an empty menu gives -1, which SetNewsData leaves unshown.
            int payload = m_screen.GetValue<int>("GetSelectedPayload");

            m_screen.DoImmediateAction<NewsDisplayParams>("SetNewsData", new NewsDisplayParams(payload, true));
        }
    } //Common_NewsHandler
}
