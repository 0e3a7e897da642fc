/*
 * Shows a player's rolling season results as a row of cards and animates their points update. The
 * handler first sends SetUserName and InitializeScreen, which are registered in mach_init.
 * InitializeScreen builds one card per season entry and sums two point totals. mach_transition_on
 * then waits, runs the points animation, which may be skipped, and only afterwards reveals the
 * accept button that mach_init hid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DORNEMEX.AudioSystem;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.GameState;
using DORNEMEX.UI.Screens;

namespace DORNEMEX.UI.Screens.Multiplayer_RollingSeasonUpdate
{

    public class Multiplayer_RollingSeasonUpdate : AMachScreen
    {

        [SerializeField]
        private RollingSeasonPointsDisplay m_season_displays;

        [SerializeField]
        private MUI_ButtonPrompt m_accept_button;

        private int m_p1_total_old;
        private int m_p1_total_new;

        private const bool ALLOWS_SKIPPING = true;
        //delay before animation starts
        private const float PRE_ANIMATION_DELAY = 1.0f;
        //short time to let the user see final results before crowning new leader
        private const float PRE_LEADER_AWARD_DELAY = 0.25f;

        /// <summary>
        /// Builds one card. A null entry still yields an empty card, so the card list keeps one
        /// slot per entry. Otherwise the track name is looked up by the entry's TrackId, and the
        /// points also become the card's payload.
        /// </summary>
        private RollingSeasonDataElement make_rolling_card_data(RollingSeasonEvent event_data)
        {
            if (event_data != null)
            {

                string track_name = GSProxy.gameState.GetGameDataProvider().trackList.GetById(event_data.TrackId).trackName;
                RollingSeasonDataElement new_RSDE = new RollingSeasonDataElement(track_name, event_data.Points, event_data.Place);
                new_RSDE.SetPayload(event_data.Points);
                return new_RSDE;
            }
            else
            {
                return new RollingSeasonDataElement();
            }
        }

        /// <summary>
        /// The totals are added onto, not reset. The first entry counts only toward the old total,
        /// middle entries only toward the new one, and the last toward both. For points 10, 20, 30,
        /// 40 that gives old 50 and new 90. With a single entry, only the old total gets it.
        /// </summary>
        private void init_rolling_seasons(ParticipantId user_pid)
        {
            IRollingSeasonTracker tracker = GSProxy.gameState.GetRollingSeasonTracker();
            List<RollingSeasonDataElement> datas = new List<RollingSeasonDataElement>();
            IList<RollingSeasonEvent> rolling_season_list = tracker.GetList(user_pid);

            for (int i = 0; i < rolling_season_list.Count; ++i)
            {
                datas.Add(make_rolling_card_data(rolling_season_list[i]));
                if (rolling_season_list[i] != null)
                {
                    if (i == 0)
                    {
                        m_p1_total_old += rolling_season_list[i].Points;
                    }
                    else if (i < rolling_season_list.Count - 1)
                    {
                        m_p1_total_new += rolling_season_list[i].Points;
                    }
                    else
                    {
                        m_p1_total_old += rolling_season_list[i].Points;
                        m_p1_total_new += rolling_season_list[i].Points;
                    }
                }
            }
            bool first_season_right_aligned = false;
            m_season_displays.Initialize(datas, first_season_right_aligned);
        }

        private void set_title(RollingSeason_User_Name user)
        {
            m_season_displays.SetPlayerName(user.name);
        }

        protected override void mach_init()
        {
            m_accept_button.gameObject.SetActive(false);
            // The casts pick the delegate type, which must match the argument the handler sends: a
            // RollingSeason_User_Name and a ParticipantId.
            m_msg_handler_registry.RegisterImmediateAction("SetUserName", (Action<RollingSeason_User_Name>)set_title);
            m_msg_handler_registry.RegisterImmediateAction("InitializeScreen", (Action<ParticipantId>)init_rolling_seasons);

        }

        protected override IEnumerator mach_transition_on()
        {
            yield return new WaitForSeconds(PRE_ANIMATION_DELAY);
            bool was_leader = false;
            if (was_leader)
            {
                yield return m_anim_system.PlayTransition(m_season_displays.Animate_Show_Leader(false), true);
            }
            // With both leader flags false as set, only this points animation plays between the
            // two delays.
            yield return m_season_displays.Animate_Update(ALLOWS_SKIPPING);
            yield return new WaitForSeconds(PRE_LEADER_AWARD_DELAY);
            bool is_new_leader = false;
            if (is_new_leader)
            {
                DORNEMEXAudio.PlayUISound(UISound.PresentBig);
                yield return m_anim_system.PlayTransition(m_season_displays.Animate_Show_Leader(true), true);
            }
            m_accept_button.gameObject.SetActive(true);
        }


    }
}
