/*
 * Animated schedule strip shown after a race. Slot i shows event m_current_race_index - 2 + i, so
 * slot 1 holds the race just finished and slot 2 the next one. The transition on fills the slots.
 * The handler then triggers PlayNormalEnd or PlaySeasonEnd, both registered in mach_init. These
 * reveal the finish on the past card, slide, optionally replace the current card with the season
 * result, and zoom. The animators built in mach_init are bound to the fixed past and current
 * slots, so those slots' animators must exist when the screen initializes.
 */
using UnityEngine;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements.MachElements;
using System.Collections;
using DORNEMEX.GameState;
using System.Collections.Generic;
using DORNEMEX.AudioSystem;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Championship_SeasonScheduleUpdate
{
    public class Championship_SeasonScheduleUpdate : AMachScreen
    {
        [SerializeField]
        private MachSeasonScheduleListDisplayElement[] m_schedule_displays;
        [SerializeField]
        private Animator[] m_event_animators;
        [SerializeField]
        private Animator m_screen_animator;

        /// <summary>
        /// Text and art for one schedule card; eventId is null on the end-of-season card.
        /// </summary>
        private struct eventData
        {
            public string label;
            public string finish;
            public string trackName;
            public Sprite logo;
            public bool isChase;
            public EventId eventId;
        }

        /// <summary>
        /// Fixed slots for the race just finished and for the next race.
        /// </summary>
        const int PAST_EVENT_INDEX = 1;
        const int CURRENT_EVENT_INDEX = 2;

        ISeasonInfo m_season_info;
        /// <summary>
        /// Next event index; equals the event count after a finished season, which selects the
        /// end-of-season card.
        /// </summary>
        int m_current_race_index;

        private DORNEMEXAnimator m_highlighted_to_darkened_past;
        private DORNEMEXAnimator m_normal_to_highlighted_past;
        private DORNEMEXAnimator m_scale_winnings;
        private DORNEMEXAnimator m_darkened_to_normal_current;
        private DORNEMEXAnimator m_slide_anim;
        private DORNEMEXAnimator m_zoom_anim;

        private MachBasicListDataElement make_season_card_data(eventData event_data)
        {
            MachBasicListDataElement listData = new MachBasicListDataElement
                (
                    event_data.label,
                    event_data.finish,
                    event_data.trackName,
                    "",
                    event_data.logo,
                    event_data.isChase
                );

            // The event id is attached to the card as its payload.
            listData.SetPayload(event_data.eventId);

            return listData;
        }

        private IEnumerator init_season_schedule()
        {
            yield return set_season();

            for (int i = 0; i < m_schedule_displays.Length; ++i)
            {
                // Example: with current index 5, slots 0 to 4 show events 3 to 7. Index equal to
                // the event count is kept on purpose and becomes the end-of-season card; anything
                // past it or below 0 hides the slot.
                int event_index = m_current_race_index - (2) + i;
                if (event_index < 0 || event_index > m_season_info.seasonEventList.Count)
                {
                    m_schedule_displays[i].gameObject.SetActive(false);
                }
                else
                {
                    // Sets the starting look of each slot: slot 0 transparent-dark, the past slot
                    // normal, the rest darkened, so the placement animation starts from these
                    // states.
                    switch (i)
                    {
                        case 0:
                            m_event_animators[0].Play("Button_Darkened_Transparent");
                            break;
                        case PAST_EVENT_INDEX:
                            m_event_animators[PAST_EVENT_INDEX].Play("Button_Normal");
                            break;
                        case CURRENT_EVENT_INDEX:
                            m_event_animators[CURRENT_EVENT_INDEX].Play("Button_Darkened");
                            break;
                        case 3:
                            m_event_animators[3].Play("Button_Darkened");
                            break;
                        case 4:
                            m_event_animators[4].Play("Button_Darkened");
                            break;
                    }

                    eventData eventData = make_event_data_element(event_index);
                    // The just-finished race starts with a blank finish text, which update_text
                    // fills in during the placement animation.
                    if (event_index == m_current_race_index - 1)
                    {
                        eventData.finish = "";
                    }
                    MachBasicListDataElement cardData = make_season_card_data(eventData);
                    m_schedule_displays[i].SetData(cardData);
                }
            }
        }

        /// <summary>
        /// Finishes at once; it is a coroutine only so that init_season_schedule can yield it.
        /// </summary>
        private IEnumerator set_season()
        {
            m_season_info = GSProxy.gameState.GetSeasonProgress().GetSeasonInfo();

            m_current_race_index = SeasonProgressUtil.GetValidCurrentEventIndex();
            // update current race to go to list
            if (GSProxy.gameState.GetSeasonProgress().IsSeasonFinished())
            {
                m_current_race_index++;
            }

            yield break;
        }

        /// <summary>
        /// Highlights the past card and swaps in its finish text mid-sequence. It then pulses the
        /// winnings, holds for 1.5 seconds, darkens the past card and brings the current card back
        /// to normal.
        /// </summary>
        IEnumerator display_placement_animation()
        {
            DORNEMEXAudio.PlayUISound(UISound.Present);
            yield return m_anim_system.PlayTransition(m_normal_to_highlighted_past);

            DORNEMEXAnimSequence trans_seq = new DORNEMEXAnimSequence(new List<IAnimatableSequenceBlock>()
            {
                new DORNEMEXAnimSequenceSound(UISound.PresentBig, true),
                new DORNEMEXAnimSequenceAction(()=>
                {
                    update_text();
                })
            });
            yield return m_anim_system.PlayTransition(trans_seq);
            m_anim_system.PlayDecoration(m_scale_winnings);
            yield return new WaitForSeconds(1.5f);
            DORNEMEXAudio.PlayUISound(UISound.Unpresent);
            yield return m_anim_system.PlayTransition(m_highlighted_to_darkened_past);
            yield return m_anim_system.PlayTransition(m_darkened_to_normal_current);
        }

        IEnumerator play_normal_end()
        {
            yield return display_placement_animation();
            yield return m_anim_system.PlayTransition(m_slide_anim);
            yield return m_anim_system.PlayTransition(m_zoom_anim);
        }

        IEnumerator play_season_end()
        {
            yield return display_placement_animation();
            yield return m_anim_system.PlayTransition(m_slide_anim);
            List<IAnimatableSequenceBlock> trans_seq_list = new List<IAnimatableSequenceBlock>();
            trans_seq_list.Add(new DORNEMEXAnimSequenceAction(() =>
            {
                update_season_end_text();
            }));
            int place_position = GSProxy.gameState.GetSeasonProgressPlayerViewModel().GetBracketPos();
            // Bracket position 0 is the season winner and gets the Tadah sound; any other place
            // gets PresentBig.
            UISound season_end_sound = place_position == 0 ? UISound.Tadah : UISound.PresentBig;
            trans_seq_list.Add(new DORNEMEXAnimSequenceSound(season_end_sound, true));
            DORNEMEXAnimSequence trans_seq = new DORNEMEXAnimSequence(trans_seq_list);
            yield return m_anim_system.PlayTransition(trans_seq);
            yield return m_anim_system.PlayTransition(m_zoom_anim);
        }

        protected override void mach_init()
        {
            m_highlighted_to_darkened_past = new DORNEMEXAnimator(m_event_animators[PAST_EVENT_INDEX], "Highlighted_To_Darkened");
            m_normal_to_highlighted_past = new DORNEMEXAnimator(m_event_animators[PAST_EVENT_INDEX], "Normal_To_Highlighted");
            m_scale_winnings = new DORNEMEXAnimator(m_event_animators[PAST_EVENT_INDEX], "Button_Scale_Winnings");
            m_darkened_to_normal_current = new DORNEMEXAnimator(m_event_animators[CURRENT_EVENT_INDEX], "Darkened_To_Normal");
            m_slide_anim = new DORNEMEXAnimator(m_screen_animator, "Slide");
            m_zoom_anim = new DORNEMEXAnimator(m_screen_animator, "Zoom");

            // These names must match the strings the handler passes to DoAction.
            m_msg_handler_registry.RegisterAction("PlayNormalEnd", play_normal_end);
            m_msg_handler_registry.RegisterAction("PlaySeasonEnd", play_season_end);
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return init_season_schedule();
            // Holds for one second after the cards are filled, before the handler's update starts
            // the animations.
            yield return new WaitForSeconds(1);
        }

        protected override IEnumerator mach_transition_off()
        {
            yield break;
        }

        private eventData make_event_data_element(int event_index)
        {
            eventData event_data;
            event_data = new eventData();
            // Indices below the count are real events; the else branch builds the end-of-season
            // card for an index equal to the count.
            if (event_index < m_season_info.seasonEventList.Count)
            {
                SeasonEvent schedule_event = m_season_info.seasonEventList[event_index];
                IEventInfo track_event = schedule_event.eventInfo;
                event_data.label = DORNEMEX.Utility.SeasonProgressUtil.GetRaceLabel(event_index);
                event_data.finish = set_race_finished_text(event_index);
                event_data.trackName = track_event.track.trackName;
                event_data.logo = track_event.eventLogo;

                // The chase flag comes from the bracket that this event belongs to.
                event_data.isChase = m_season_info.seasonBracketList[m_season_info.seasonEventList[event_index].seasonBracketIdx].isChase;
                event_data.eventId = track_event.id;
            }
            else
            {
                event_data.label = "End of Season";
                event_data.finish = "";
                event_data.trackName = "";
                event_data.logo = m_season_info.trophy.trophySprite;
                // The end card takes its chase flag from the last event's bracket, so it needs at
                // least one event.
                event_data.isChase = m_season_info.seasonBracketList[m_season_info.seasonEventList[event_index - 1].seasonBracketIdx].isChase;
                event_data.eventId = null;
            }
            return event_data;
        }

        private string set_race_finished_text(int race_num)
        {
            // Events at or after the current index are not raced yet and get no text. A zero-based
            // finish position of 0 becomes place 1.
            if (race_num >= m_current_race_index)
            {
                return "";
            }
            else
            {
                int finished_place = GSProxy.gameState.GetSeasonProgressPlayerViewModel().GetFinishPos(race_num) + 1;
                string place_text = create_finished_string_text(finished_place);
                return place_text;
            }
        }

        private string create_finished_string_text(int finished_place)
        {
            return "Finished " + DORNEMEX.Utility.StringUtil.MakeOrdinalString(finished_place);
        }

        private void update_text()
        {
            // Rebuilds the past slot from event current - 1; since that index is below
            // m_current_race_index, the card now includes the finish text that was blanked at
            // setup.
            int event_index = m_current_race_index - 1;
            eventData eventData = make_event_data_element(event_index);
            MachBasicListDataElement cardData = make_season_card_data(eventData);
            m_schedule_displays[PAST_EVENT_INDEX].SetData(cardData);
        }

        private void update_season_end_text()
        {
            // Passing the event count gives the end-of-season card. Its finish text is then set to
            // the season placement, and it goes into the current slot, which after a finished
            // season already showed that card.
            eventData eventData = make_event_data_element(m_season_info.seasonEventList.Count);
            int place_position = GSProxy.gameState.GetSeasonProgressPlayerViewModel().GetBracketPos();
            int finish_place = place_position + 1;
            eventData.finish = create_finished_string_text(finish_place);
            MachBasicListDataElement cardData = make_season_card_data(eventData);
            m_schedule_displays[CURRENT_EVENT_INDEX].SetData(cardData);
        }
    }
}
