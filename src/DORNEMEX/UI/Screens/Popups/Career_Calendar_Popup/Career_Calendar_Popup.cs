/*
 * Shows one week of the career schedule as a row of weekday tiles and animates moving the
 * highlighted day forward to the career's current day. Its handler first sends "SetCalendar" to
 * fill the tiles at once for the starting day, then awaits "UpdateCalendar". That action builds
 * one animation sequence: the "just raced" banner leaves, tiles fade one by one up to the target
 * day, and, if the target is past the shown week, the week rolls over and the tiles are reloaded
 * partway through playback. After that sequence it fills the "up next" banner from career progress
 * and animates it in. m_todays_day and m_current_week are shared by all these steps, and the tile
 * index and (int)DayOfWeek are used interchangeably throughout.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;
using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Popups.Career_Calendar_Popup
{
	public class Career_Calendar_Popup : AMachScreen
	{
        [SerializeField] private GameObject m_calendar;
        /// <summary>
        /// One tile per weekday, indexed by (int)DayOfWeek; set_calendar and update_week_info read
        /// m_current_week[i] for every tile, so each schedule needs at least as many entries as
        /// there are tiles.
        /// </summary>
        [SerializeField] private WeekdayTile[] m_weekday_tiles;

        [SerializeField] private GameObject m_up_next_display;
        /// <summary>
        /// Only the arrow at index (int)m_todays_day is turned on by set_up_next_display, so the
        /// arrows must be ordered like the tiles.
        /// </summary>
        [SerializeField] private GameObject[] m_up_next_display_arrows;
        [SerializeField] private Image m_up_next_accent;
        [SerializeField] private TextMeshProUGUI m_up_next_text;
        [SerializeField] private Image m_up_next_series_logo;

        /// <summary>
        /// Moved horizontally over today's tile in set_calendar, then hidden at the start of the
        /// update sequence.
        /// </summary>
        [SerializeField] private GameObject m_just_raced_display;
        [SerializeField] private TextMeshProUGUI m_just_raced_text;

        [SerializeField] private TextMeshProUGUI m_week_text;
        [SerializeField] private Animator m_anim;

        [SerializeField] private MUI_ButtonPrompt m_accept_button;

        private Mach_CareerStatusDisplay m_career_status;

        /// <summary>
        /// Seeded by set_calendar and moved to the target day by update_to_new_day while the
        /// sequence is being built, before any of it plays.
        /// </summary>
        private DayOfWeek m_todays_day;
        private int m_current_week_count;
        private const bool IS_NOT_LOOPING = false;
        private const bool DOES_BLOCK = true;
        private const bool ALLOWS_SKIPPING = true;

        private const float STARTING_DELAY = 0.6f;
        private const float SHORT_DELAY   = 0.01f;
        private const float MEDIUM_DELAY  = 0.1f;

        private const string UP_NEXT_DISPLAY_APPEAR = "UpNextDisplay_Appear";
        private const string JUST_RACED_DISPLAY_DISAPPEAR = "JustRacedDisplay_Disappear";

        private const string PARTICIPATED_TEXT = "Just Raced";
        private const string DIDNT_PARTICIPATE_TEXT = "Just Happened";

        /// <summary>
        /// Replaced by set_calendar from the handler's parameters and later by update_week_info,
        /// which runs as a step inside the rollover sequence.
        /// </summary>
        private List<CalendarDay> m_current_week = new List<CalendarDay>();

        protected override void mach_init()
        {
            // SetCalendar and DisplayButtons run at once, but UpdateCalendar is registered as a
            // coroutine action, so the handler can yield on the whole animation.
            m_msg_handler_registry.RegisterImmediateAction<CalendarUpdateParams>("SetCalendar", set_calendar);
            m_msg_handler_registry.RegisterAction<CalendarUpdateParams>("UpdateCalendar", animate_calendar_update);
            m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayButtons", display_buttons);
        }

        private void display_buttons(bool show)
        {
            m_accept_button.gameObject.SetActive(show);
        }
        
        private ICareerProgress get_career_progress()
        {
            ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
            return career_progress;
        }

        /// <summary>
        /// Fills every tile for the starting day with no animation. Each tile's past, today or
        /// future look is set by comparing its day with the starting day.
        /// </summary>
        private void set_calendar(CalendarUpdateParams calendar_params)
        {
            m_todays_day = calendar_params.starting_day;
            m_current_week_count = calendar_params.starting_week;
            set_week_text(m_current_week_count);

            m_current_week = calendar_params.starting_week_schedule;

            // Returns LeagueType.MAX when the player is not in a hot seat league.
            LeagueType hotSeatSeries = get_hot_seat_series();
            for (int i = 0; i < m_weekday_tiles.Length; i++)
            {
                var day = m_current_week[i];
                bool hasEvent = day.todaysEvent != null;
                // Race number is the 1-based position in the league's season list, or -1 when the
                // day has no event. A day gets the hot seat badge if it is marked as one, or if it
                // lies after today and belongs to the hot seat series. Example: today is Wednesday
                // and Friday holds a race in the hot seat series, so Friday gets the badge with
                // its upcoming sprite.
                m_weekday_tiles[i].SetData( hasEvent,
                                            (hasEvent ? get_race_number(day.eventsLeague, day.todaysEvent) + 1 : -1),
                                            InterfaceSingleton<LeagueManager,ILeagueManager>.Instance.GetLeagueInfo(day.eventsLeague).acronym,
                                            InterfaceSingleton<LeagueManager,ILeagueManager>.Instance.GetLeagueInfo(day.eventsLeague).leagueColor,
                                            (day.dayOfWeek > m_todays_day),
                                            day.isHotSeat || (day.dayOfWeek > m_todays_day && day.eventsLeague == hotSeatSeries),
                                            calendar_params.participated_in_prev_event );

                // The comparisons rely on DayOfWeek enum order, which matches the tile order.
                if (m_todays_day == day.dayOfWeek)
                {
                    m_weekday_tiles[i].SetToday();
                }
                else if (day.dayOfWeek < m_todays_day)
                {
                    m_weekday_tiles[i].SetPast();
                }
                else
                {
                    m_weekday_tiles[i].SetFuture();
                }
            }

            // The banner keeps its own y, takes the x of today's tile, and has its z set to 0.
            Vector3 just_raced_pos = m_weekday_tiles[(int)m_todays_day].transform.position;
            m_just_raced_display.transform.position = new Vector3(just_raced_pos.x, m_just_raced_display.transform.position.y, 0);
            m_just_raced_text.text = calendar_params.participated_in_prev_event ? PARTICIPATED_TEXT : DIDNT_PARTICIPATE_TEXT;
        }

        /// <summary>
        /// The first sequence's list is built in full before it plays, so update_to_new_day changes
        /// m_todays_day during construction. update_week_info, however, only runs when its step is
        /// reached during playback.
        /// </summary>
        private IEnumerator animate_calendar_update(CalendarUpdateParams calendar_params)
        {
            List<IAnimatableSequenceBlock> update_seq_list = new List<IAnimatableSequenceBlock>();
            update_seq_list.Add(new DORNEMEXAnimSequenceWait(STARTING_DELAY));
            update_seq_list.Add(new DORNEMEXAnimSequenceAnimator(new DORNEMEXAnimator(m_anim, JUST_RACED_DISPLAY_DISAPPEAR, IS_NOT_LOOPING), DOES_BLOCK));
            update_seq_list.Add(new DORNEMEXAnimSequenceAction(()=>{ m_just_raced_display.SetActive(false); }));
             
            // The walk starts from the day set by set_calendar, or from where an earlier walk left
            // off.
            update_seq_list.AddRange(update_to_new_day(m_todays_day, calendar_params));
            update_seq_list.Add(new DORNEMEXAnimSequenceWait(MEDIUM_DELAY));

            DORNEMEXAnimSequence calendar_update = new DORNEMEXAnimSequence(  update_seq_list, IS_NOT_LOOPING );

            // Blocks until every fade, rollover and reload has finished, so the up-next banner is
            // filled after the tiles settle.
            yield return m_anim_system.PlayTransition(calendar_update, DOES_BLOCK);

            // This reads the day and schedule from career progress, not from calendar_params. The
            // arrow uses m_todays_day, which was already updated while the sequence was built.
            set_up_next_display();

            DORNEMEXAnimSequence event_update = new DORNEMEXAnimSequence(
                                            new List<IAnimatableSequenceBlock>()
                                            {
                                                new DORNEMEXAnimSequenceSound(UISound.EventAppear, true),
                                                new DORNEMEXAnimSequenceAnimator(new DORNEMEXAnimator(m_anim, UP_NEXT_DISPLAY_APPEAR, IS_NOT_LOOPING), DOES_BLOCK)
                                            },
                                            IS_NOT_LOOPING);

            yield return m_anim_system.PlayTransition(event_update, DOES_BLOCK);
        }

        /// <summary>
        /// Builds the day-by-day steps from start_day. Each step fades the tile for day i to the
        /// past and switches the tile for day i+1 to today. The walk stops when day i+1 is next_day
        /// within the current week. Example: start Tuesday, next day Thursday, current week:
        /// Tuesday fades and Wednesday lights with a Tick sound, then Wednesday fades and Thursday
        /// lights with a BlockAdvance sound, and the walk ends.
        /// </summary>
        private List<IAnimatableSequenceBlock> update_to_new_day(DayOfWeek start_day, CalendarUpdateParams update_params)
        {
            // True once the target day is reached inside the shown week, the start day itself
            // included. If it stays false, the walk continues into a new week.
            bool ends_anim = update_params.is_current_week && update_params.next_day == start_day;
            List<IAnimatableSequenceBlock> update_anims = new List<IAnimatableSequenceBlock>();
            for (int i = (int)start_day; !ends_anim && i < m_weekday_tiles.Length; i++)
            {
                DORNEMEXAnimator prevAnim = (DORNEMEXAnimator)m_weekday_tiles[i].Anim_FadeToPast();
                update_anims.Add(new DORNEMEXAnimSequenceSound(UISound.BlockAdvance, true));
                update_anims.Add(new DORNEMEXAnimSequenceAnimator(prevAnim, DOES_BLOCK));

                // On the last tile there is no next day to light, so ends_anim stays false and the
                // walk continues into a new week.
                if (i + 1 >= m_current_week.Count)
                {
                    break;
                }

                DORNEMEXAnimator nextAnim = (DORNEMEXAnimator)m_weekday_tiles[i + 1].Anim_SwitchToToday();
                if (update_params.is_current_week)
                {
                    if (update_params.next_day == m_current_week[i+1].dayOfWeek)
                    {
                        ends_anim = true;
                    }
                }

                // Intermediate days use a Tick sound; only the day that ends the walk gets
                // BlockAdvance.
                update_anims.Add(new DORNEMEXAnimSequenceSound(ends_anim ? UISound.BlockAdvance : UISound.Tick, !ends_anim));
                update_anims.Add(new DORNEMEXAnimSequenceAnimator(nextAnim, DOES_BLOCK));

                if (ends_anim)
                {
                    break;
                }
            }

            // The walk ran off the end of the week. update_to_new_week appends the rollover and,
            // through its own call back into this method, sets m_todays_day.
            if (!ends_anim)
            {
                List<IAnimatableSequenceBlock> new_week_anims = update_to_new_week(update_params);
                foreach (var update in new_week_anims)
                {
                    update_anims.Add(update);
                }
            }
            else
            {
                m_todays_day = update_params.next_day;
            }

            return update_anims;
        }

        /// <summary>
        /// Builds the rollover. It closes all tiles, swaps in the new week's data, opens them again
        /// and lights the first tile. It then walks forward from Monday to the career's current
        /// day, with is_current_week forced true so the walk stops inside this week.
        /// </summary>
        private List<IAnimatableSequenceBlock> update_to_new_week(CalendarUpdateParams update_params)
        {
            List<IAnimatableSequenceBlock> update_anims = new List<IAnimatableSequenceBlock>();
            update_anims.Add(new DORNEMEXAnimSequenceSound(UISound.BlockDisappear, true));
            for (int i = 0; i < m_weekday_tiles.Length; i++)
            {
                if (i == m_weekday_tiles.Length - 1)
                {
                    // Only the last tile's close is a blocking step, so the sequence waits on it
                    // before going on. The earlier tiles run on their own coroutines.
                    DORNEMEXAnimator last_close_tile = (DORNEMEXAnimator)m_weekday_tiles[i].Anim_Close();
                    update_anims.Add(new DORNEMEXAnimSequenceAnimator(last_close_tile, DOES_BLOCK));
                    continue;
                }

                IEnumerator close_tile = m_weekday_tiles[i].Anim_Fire_Off_Close();
                // The enumerator is created at build time, and the lambda starts it on this
                // screen's MonoBehaviour when the step plays, without waiting for it to end.
                update_anims.Add(new DORNEMEXAnimSequenceAction(()=> StartCoroutine(close_tile)));
                // The short wait staggers the tiles so they close in a ripple rather than all at
                // once.
                update_anims.Add(new DORNEMEXAnimSequenceWait(SHORT_DELAY));
            }

            // Deferred in a lambda so the text and tile data change only after the close
            // animations, while the tiles are hidden.
            update_anims.Add(new DORNEMEXAnimSequenceAction(()=> { update_week_info(); }));

            update_anims.Add(new DORNEMEXAnimSequenceSound(UISound.BlockAppear, true));
            for (int i = 0; i < m_weekday_tiles.Length; i++)
            {
                if (i == m_weekday_tiles.Length - 1)
                {
                    DORNEMEXAnimator last_open_tile = (DORNEMEXAnimator)m_weekday_tiles[i].Anim_Open();
                    update_anims.Add(new DORNEMEXAnimSequenceAnimator(last_open_tile, DOES_BLOCK));
                    continue;
                }

                IEnumerator open_tile = m_weekday_tiles[i].Anim_Fire_Off_Open();
                update_anims.Add(new DORNEMEXAnimSequenceAction(()=> StartCoroutine(open_tile)));
                update_anims.Add(new DORNEMEXAnimSequenceWait(SHORT_DELAY));
            }

            // Lights the first tile even if the walk below adds nothing. That happens when the
            // current day is Monday, because ends_anim is then true at once.
            DORNEMEXAnimator firstDay = (DORNEMEXAnimator)m_weekday_tiles[0].Anim_SwitchToToday();
            update_anims.Add(new DORNEMEXAnimSequenceAnimator(firstDay, DOES_BLOCK));

            // The current day, week and next week's schedule are read from career progress when
            // the sequence is built, not when it plays.
            ICareerProgress cp = get_career_progress();

            // Of these parameters, update_to_new_day reads only next_day, is_current_week and, on
            // a further rollover, participated_in_prev_event.
            List<IAnimatableSequenceBlock> next_day_anims = update_to_new_day(   DayOfWeek.MONDAY,
                                                                                            new CalendarUpdateParams( DayOfWeek.SUNDAY,
                                                                                                                        cp.GetCurrentDay(),
                                                                                                                        cp.GetCurrentWeek(),
                                                                                                                        cp.GetNextWeeksSchedule(),
                                                                                                                        true,
                                                                                                                        update_params.participated_in_prev_event));
            foreach (var anim in next_day_anims)
            {
                update_anims.Add(anim);
            }

            return update_anims;
        }

        /// <summary>
        /// Reloads all tiles from the next week's schedule. Every tile is passed as a future event
        /// with no offer, so any hot seat badge shows the upcoming sprite, and the badge follows
        /// only the hot seat series, not day.isHotSeat. m_current_week_count is not changed here.
        /// </summary>
        private void update_week_info()
        {
            set_week_text(get_career_progress().GetCurrentWeek());
            m_current_week = get_career_progress().GetNextWeeksSchedule();

            LeagueType hotSeatSeries = get_hot_seat_series();
            for (int i = 0; i < m_weekday_tiles.Length; i++)
            {
                CalendarDay day = m_current_week[i];
                bool hasEvent = day.todaysEvent != null;

                m_weekday_tiles[i].SetData( hasEvent,
                                            (hasEvent ? get_race_number(day.eventsLeague, day.todaysEvent) + 1 : -1),
                                            InterfaceSingleton<LeagueManager,ILeagueManager>.Instance.GetLeagueInfo(day.eventsLeague).acronym,
                                            InterfaceSingleton<LeagueManager,ILeagueManager>.Instance.GetLeagueInfo(day.eventsLeague).leagueColor,
                                            true,
                                            day.eventsLeague == hotSeatSeries,
                                            false);
            }
        }

        private void set_week_text(int week_count)
        {
            string new_week_text = "Week " + week_count.ToString();
            m_week_text.text = new_week_text;
        }

        /// <summary>
        /// Fills the banner from career progress: the next event's league and today's entry in the
        /// schedule for the race number.
        /// </summary>
        private void set_up_next_display()
        {
            for (int i = 0; i < m_up_next_display_arrows.Length; i++)
            {
                m_up_next_display_arrows[i].SetActive(i == (int)m_todays_day);
            }

            ICareerProgress cp = get_career_progress();
            LeagueType nextSeries = cp.GetLeagueTypeForNextEvent();
            List<CalendarDay> week = cp.GetNextWeeksSchedule();
            DayOfWeek today = cp.GetCurrentDay();
            // Indexes the schedule by (int)DayOfWeek, as the tiles do.
            CalendarDay day = week[(int)today];

            int race_number = get_race_number(nextSeries, day.todaysEvent) + 1;

            m_up_next_text.text = string.Format("{0}, Race #{1}", InterfaceSingleton<LeagueManager,ILeagueManager>.Instance.GetLeagueInfo(nextSeries).shortName, race_number);
            m_up_next_series_logo.sprite = InterfaceSingleton<LeagueManager,ILeagueManager>.Instance.GetLeagueInfo(nextSeries).logo;
            m_up_next_accent.color = InterfaceSingleton<LeagueManager,ILeagueManager>.Instance.GetLeagueInfo(nextSeries).leagueColor;
        }

        /// <summary>
        /// Returns the 0-based index of the event in the league's season list, matched by event id,
        /// or -1 if it is absent. Callers add 1, so an absent event is shown as race 0.
        /// </summary>
        private int get_race_number(LeagueType series, IEventInfo race)
        {
            ICareerProgress cp = get_career_progress();
            List<SeasonEvent> seasonSchedule = cp.GetSeasonProgressByLeague(series).GetSeasonInfo().seasonEventList;
            int index = seasonSchedule.FindIndex( se => se.eventInfo.id == race.id );
            return index;
        }

        /// <summary>
        /// LeagueType.MAX serves as the "no hot seat league" value that tile badges are compared
        /// against.
        /// </summary>
        private LeagueType get_hot_seat_series()
        {
            ICareerPlayerState playerState = get_career_progress().GetCareerPlayerState();

            LeagueType hot_seat_series = (playerState.PlayerIsInHotSeatLeague())? playerState.GetHotSeatLeague() : LeagueType.MAX;
            return hot_seat_series;
        }
	}
}
