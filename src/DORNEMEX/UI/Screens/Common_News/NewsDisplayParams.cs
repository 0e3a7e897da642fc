/*
 * Carries the index of the news item to show and whether the change is animated; the parameterless
 * form gives index 0 with no animation.
 */
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Common_News
{
    public class NewsDisplayParams
    {
        public int newsIdx;
        public bool animateNewEvent;

        public NewsDisplayParams(int news_idx, bool animate_new_event)
        {
            newsIdx = news_idx;
            animateNewEvent = animate_new_event;
        }

        public NewsDisplayParams()
        {
            newsIdx = 0;
            animateNewEvent = false;
        }
    }
}
