/*
 * Carries parameters for the track-selection screen's actions and groups events by track.
 * ConstructTrackList folds the event list into one TrackSelectionInfo per track, sorts each
 * track's events by sortValue and the tracks by full name. Each entry keeps a saved index into its
 * events: IncrementIndex moves it forward past locked events, and SetEvent places it directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DORNEMEX.Types;
using DORNEMEX.GameState;


namespace DORNEMEX.UI.Screens.Common_MachTrackSelection
{
    /// <summary>
    /// The handler fills from with the record's value and to with from plus the race's increase.
    /// </summary>
    public struct CountUpParams
    {
        public int fromCount;
        public int toCount;

                public CountUpParams(int from_count, int to_count)
        {
            fromCount = from_count;
            toCount = to_count;
        }
    }

    public struct CountTrackRatingParams
    {
        public int fromRating;
        public int toRating;

        public CountTrackRatingParams(int from_rating, int to_rating)
        {
            fromRating = from_rating;
            toRating = to_rating;
        }
    }

    /// <summary>
    /// Pairs a text component with the string to put into it.
    /// </summary>
    public class UpdateTextParams
    {
        public TextMeshProUGUI txt;
        public string txtVal;

        public UpdateTextParams(TextMeshProUGUI t, string txt_val)
        {
            txt = t;
            txtVal = txt_val;
        }
    }

    /// <summary>
    /// Holds a reference to the handler's list, not a copy, along with the track whose button
    /// starts selected.
    /// </summary>
    public struct TrackButtonCreationParams
    {
        public List<TrackSelectionInfo> tlist;
        public TrackId selectedTrack;

        public TrackButtonCreationParams(List<TrackSelectionInfo> tl, TrackId st)
        {
            tlist = tl;
            selectedTrack = st;
        }
    }

    /// <summary>
    /// The parameterless constructor gives the empty display that is sent when the selected track
    /// has no entry.
    /// </summary>
    public class EventDisplayParams
    {
        public IEventInfo eventInfo;
        public bool hasMultipleEvents;
        public int trackRating;
        public int raceCount;
        public int winCount;
        public bool animateNewEvent;

        public EventDisplayParams(IEventInfo event_info, bool has_multiple_events, int track_rating, int race_count, int win_count, bool animate_new_event)
        {
            eventInfo = event_info;
            hasMultipleEvents = has_multiple_events;
            trackRating = track_rating;
            raceCount = race_count;
            winCount = win_count;
            animateNewEvent = animate_new_event;
        }

        public EventDisplayParams()
        {
            eventInfo = null;
            hasMultipleEvents = false;
            trackRating = 0;
            raceCount = 0;
            winCount = 0;
            animateNewEvent = false;
        }
    }

    public class TrackSelectionInfo
    {
        public ITrackInfo trackInfo;
        /// <summary>
        /// The list constructor stores the given list itself, so later AddEvent calls and sorting
        /// change the caller's list.
        /// </summary>
        public List<EventId> eventIds;

        /// <summary>
        /// Index into eventIds of the event this track currently offers; it starts at 0.
        /// </summary>
        private int savedIndex;

        public TrackSelectionInfo(ITrackInfo track_info, EventId event_id)
        {
            trackInfo = track_info;
            eventIds = new List<EventId>();
            eventIds.Add(event_id);
            savedIndex = 0;
        }

        public TrackSelectionInfo(ITrackInfo track_info, List<EventId> event_list)
        {
            trackInfo = track_info;
            eventIds = event_list;
            savedIndex = 0;
        }

        public void AddEvent(EventId event_id)
        {
            eventIds.Add(event_id);
        }

        /// <summary>
        /// Counts only unlocked events; the handler treats a count above 1 as "multiple events".
        /// </summary>
        public int GetAccessibleEventCount()
        {
            int event_count = 0;
            for (int i = 0; i < eventIds.Count; i++)
            {
                if (is_event_unlocked(eventIds[i]))
                    event_count++;
            }

            return event_count;
        }

        /// <summary>
        /// eventIds must not be empty, because % by zero throws. Example: with 3 events, the index
        /// at 0 and event 1 locked, the loop skips 1 and stops at 2. If no other event is unlocked,
        /// it wraps around and stops back at the starting index.
        /// </summary>
        public void IncrementIndex()
        {
            int prev_index = savedIndex;
            do
            {
                savedIndex = (savedIndex + 1) % eventIds.Count;
            } while (!is_event_unlocked(eventIds[savedIndex]) && savedIndex != prev_index);
        }

        public EventId GetEvent()
        {
            return eventIds[savedIndex];
        }

        /// <summary>
        /// FindIndex compares with ==; desired_event must be in eventIds, otherwise savedIndex
        /// becomes -1.
        /// </summary>
        public void SetEvent(EventId desired_event)
        {
            savedIndex = eventIds.FindIndex(x => x == desired_event);
        }

        /// <summary>
        /// string.Compare(string, string) is a culture-sensitive comparison of the full names.
        /// </summary>
        public static int  Compare(TrackSelectionInfo a, TrackSelectionInfo b)
        {
            string a_string = a.trackInfo.fullName;
            string b_string = b.trackInfo.fullName;

            return string.Compare(a_string, b_string);
        }

        /// <summary>
        /// Example: events A on track X, B on track Y and C on track X give X:[A, C] and Y:[B],
        /// which are then sorted by name. Each event does a linear FindIndex over the tracks built
        /// so far.
        /// </summary>
        public static List<TrackSelectionInfo> ConstructTrackList(IEventList el)
        {
            List<TrackSelectionInfo> m_track_list = new List<TrackSelectionInfo>();
            foreach (IEventInfo ei in el)
            {
                int index = m_track_list.FindIndex(x => x.trackInfo.id == ei.track.id);

                if (index >= 0)
                {
                    m_track_list[index].AddEvent(ei.id);
                }
                else // This track is not yet in our list of tracks
                {
                    m_track_list.Add(new TrackSelectionInfo(ei.track, ei.id));
                }
            }

            foreach (TrackSelectionInfo ti in m_track_list)
            {
                if (ti.eventIds.Count > 1)
                    ti.eventIds.Sort(sort_events);
            }
            m_track_list.Sort(TrackSelectionInfo.Compare);

            return m_track_list;
        }

        /// <summary>
        /// Sorts by ascending sortValue, using the difference of the two values as the result.
        /// </summary>
        static int sort_events(EventId a, EventId b)
        {
            IEventInfo a_ei = EventListUtil.GetEventInfo(a);
            IEventInfo b_ei = EventListUtil.GetEventInfo(b);

            return a_ei.sortValue - b_ei.sortValue;
        }

        static bool is_event_unlocked(EventId id)
        {
            return DORNEMEX.Utility.EventUtil.IsEventUnlocked(id);
        }
    }

}
