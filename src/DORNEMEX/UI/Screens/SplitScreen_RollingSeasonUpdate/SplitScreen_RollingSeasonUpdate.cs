/*
 * Shows both split-screen players' rolling season results side by side and animates the change
 * from their old points totals to the new ones. mach_init hides the accept prompt, numbers the two
 * displays, and builds each player's cards and totals from the rolling season tracker.
 * mach_transition_on plays the update animations of both displays and the track display together.
 * It then moves the leader marker if the lead changed, fires the split-screen champion awards when
 * player one takes the lead, and only then shows the accept prompt. The handler polls input each
 * frame and returns accept once the button is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Screens.SplitScreen_RollingSeasonUpdate
{
    public class SplitScreen_RollingSeasonUpdate : AMachScreen
    {
        [SerializeField]
        private RollingSeasonPointsDisplay[] m_season_displays;
        [SerializeField]
        private RollingSeasonTrackDisplay m_track_display;
        [SerializeField]
        private MUI_ButtonPrompt m_accept_button;

        /// <summary>
        /// Counts the non-null events in player one's list; used for the four-race champion award.
        /// </summary>
        private int m_event_count;

        private const int PLAYER_MAX = 2;
        private const int P1 = 0;
        private const int P2 = 1;
        private const bool ALLOWS_SKIPPING = true;
        private const float PRE_ANIMATION_DELAY = 1.5f;
        private const float PRE_LEADER_AWARD_DELAY = 0.25f;
        private const float DELAY_IN_TRANSFER_OF_WINNER = 0.25f;

        /// <summary>
        /// An array of structs, so m_totals[player].Old += ... updates the element in place. Both
        /// totals start at zero.
        /// </summary>
        private PointTotals[] m_totals = new PointTotals[PLAYER_MAX];

        private RollingSeasonDataElement make_rolling_card_element(RollingSeasonEvent event_data)
        {
            // A null event still yields an empty card, so each display keeps one card per list
            // slot.
            if (event_data == null)
            {
                return new RollingSeasonDataElement();
            }

            // The track name comes from the game data provider's track list, looked up by the
            // event's track id.
            string track_name = ((IDataList<ITrackInfo, TrackId>)DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider().trackList).GetById(event_data.TrackId).trackName;
            RollingSeasonDataElement element = new RollingSeasonDataElement(track_name, event_data.Points, event_data.Place);
            element.SetPayload(event_data.Points);
            return element;
        }

        private void init_rolling_seasons()
        {
            IRollingSeasonTracker tracker = DORNEMEX.GameState.GSProxy.gameState.GetRollingSeasonTracker();

            List<RollingSeasonDataElement>[] elements = new List<RollingSeasonDataElement>[PLAYER_MAX];
            for (int i = 0; i < elements.Length; ++i)
            {
                elements[i] = new List<RollingSeasonDataElement>();
            }

            for (int player = 0; player < PLAYER_MAX; ++player)
            {
                ParticipantId participant_id = ParticipantId.QUICKRACE_PLAYER_ID[player];
                IList<RollingSeasonEvent> events = tracker.GetList(participant_id);

                for (int i = 0; i < events.Count; ++i)
                {
                    RollingSeasonEvent season_event = events[i];
                    elements[player].Add(make_rolling_card_element(season_event));

                    // A null slot adds a card but no points and is not counted.
                    if (season_event == null)
                        continue;

                    if (player == P1)
                        m_event_count++;

                    // The first event only counts towards the old total, the last only towards the new one
                    if (i == 0)
                    {
                        m_totals[player].Old += season_event.Points;
                    }
                    else if (i == events.Count - 1)
                    {
                        m_totals[player].New += season_event.Points;
                    }
                    else
                    {
                        m_totals[player].Old += season_event.Points;
                        m_totals[player].New += season_event.Points;
                    }
                }
            }

            // Each display starts out showing its player as leader only when that player was
            // strictly ahead on old totals; a tie shows neither.
            m_season_displays[P1].Initialize(elements[P1], m_totals[P1].Old > m_totals[P2].Old);
            m_season_displays[P2].Initialize(elements[P2], m_totals[P1].Old < m_totals[P2].Old);
            m_track_display.Initialize(elements[P2], m_totals[P1].Old < m_totals[P2].Old);
        }

        protected override void mach_init()
        {
            // Hidden until mach_transition_on has finished all its animations.
            m_accept_button.gameObject.SetActive(false);

            for (int i = 0; i < m_season_displays.Length; ++i)
            {
                // Display numbering starts at 1.
                m_season_displays[i].SetPlayerNumber(i + 1);
            }

            init_rolling_seasons();
        }

        private IEnumerator animate_leader(int player, bool show)
        {
            // Waits for the show or hide leader transition to finish before any award is given.
            yield return m_anim_system.PlayTransition(m_season_displays[player].Animate_Show_Leader(show), true);

            if (show && player == P1)
            {
                AwardManager.NotifyAwardCompleted(AwardType.SPLIT_SCREEN_CHAMP);

                // m_event_count holds player one's non-null events, so four or more races earn the
                // extra award.
                if (m_event_count >= 4)
                {
                    AwardManager.NotifyAwardCompleted(AwardType.SPLIT_SCREEN_CHAMP_4_RACE);
                }
            }
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return new WaitForSeconds(PRE_ANIMATION_DELAY);

            int p1_total = m_totals[P1].Old;
            int p2_total = m_totals[P2].Old;

            // A tie in old totals sets -1, meaning there was no previous leader.
            int old_top = p1_total > p2_total ? P1 : P2;
            if (m_totals[P1].Old == m_totals[P2].Old)
            {
                old_top = -1;
            }

            // The strict comparison sends a tie in new totals to P2. For example, 50 against 50
            // gives top as P2, but the show step below is skipped because the totals are equal.
            int top = m_totals[P1].New > m_totals[P2].New ? P1 : P2;

            List<IEnumerator> anim_list = new List<IEnumerator>();
            for (int i = 0; i < PLAYER_MAX; ++i)
            {
                anim_list.Add(m_season_displays[i].Animate_Update(i == top));
            }
            anim_list.Add(m_track_display.Animate_Update(false));

            // All three update animations run together, and this waits until they are done.
            yield return DORNEMEX.Utility.ParallelCoroutine.StartCoroutine(anim_list);

            yield return new WaitForSeconds(PRE_LEADER_AWARD_DELAY);

            // Nothing moves when the leader is unchanged, because Initialize already set the old
            // leader's display.
            if (old_top != top)
            {
                // Take the leader away from the old leader first
                if (old_top >= 0 && p1_total != p2_total)
                {
                    // This expression picks the same player as old_top.
                    yield return animate_leader(p1_total > p2_total ? P1 : P2, false);
                    yield return new WaitForSeconds(DELAY_IN_TRANSFER_OF_WINNER);
                }

                p1_total = m_totals[P1].New;
                p2_total = m_totals[P2].New;

                // No new leader is shown when the new totals are tied.
                if (p1_total != p2_total)
                {
                    DORNEMEX.AudioSystem.DORNEMEXAudio.PlayUISound(DORNEMEX.AudioSystem.UISound.PresentBig);
                    yield return animate_leader(p1_total > p2_total ? P1 : P2, true);
                }
            }

            m_accept_button.gameObject.SetActive(true);
        }

        private struct PointTotals
        {
            public int Old;
            public int New;
        }
    }

    public class SplitScreen_RollingSeasonUpdateReturn : HandlerReturn
    {
        public SplitScreen_RollingSeasonUpdateReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }

    public class SplitScreen_RollingSeasonUpdateHandler : AMachScreenHandler<SplitScreen_RollingSeasonUpdateReturn>
    {
        /// <summary>
        /// Passes the screen class's full type name and HA_PRESENT to the base handler.
        /// </summary>
        public SplitScreen_RollingSeasonUpdateHandler() : base(typeof(SplitScreen_RollingSeasonUpdate).ToString(), HandlerAction.HA_PRESENT)
        {
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;

            // Polls once per frame until accept is pressed, then sets the accept return value and
            // ends.
            while (!should_exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    SetReturnValue(new SplitScreen_RollingSeasonUpdateReturn(HandlerAction.HA_ACCEPT));
                    should_exit = true;
                }

                yield return null;
            }

            yield break;
        }

        public override SplitScreen_RollingSeasonUpdateReturn GetExitValue()
        {
            // Any exit other than accept reports HA_EXIT.
            return new SplitScreen_RollingSeasonUpdateReturn(HandlerAction.HA_EXIT);
        }
    }
}
