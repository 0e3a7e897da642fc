/*
 * Presents track selection for a league. It shows a sorted vertical menu of tracks and a detail
 * panel for the selected event: rating, race and win counters, logos, map, lap count, track type,
 * top five drivers and a screenshot. Common_MachTrackSelection exposes all of this only as named
 * messages registered in mach_init, which a handler drives through the message registry.
 * SetTrackButtons fills the menu, GetSelectedTrackId reads the selection back, SetEventDisplay
 * refreshes the panel, and the CountUp actions animate the counters.
 * Common_MachTrackSelectionReturn carries the chosen event, the next step as STATE, and a scenario
 * index back to the caller.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Timeline;
using DORNEMEX.AudioSystem;
using DORNEMEX.EventData;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.Input;
using DORNEMEX.TrackData;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using TMPro;

namespace DORNEMEX.UI.Screens.Common_MachTrackSelection
{
    /// <summary>
    /// View side of track selection. mach_init must run before any message arrives, because it
    /// creates the rating animators and registers every handler.
    /// </summary>
    public class Common_MachTrackSelection: AMachScreen
    {
        #region inspector data
        [SerializeField]
        private CountBox m_races_box;
        [SerializeField]
        private CountBox m_wins_box;

        [SerializeField]
        private Animator m_track_rating_animator;
        [SerializeField]
        private TextMeshProCrossFade m_track_rating_txt;
        [SerializeField]
        private TextMeshProUGUI m_track_rating_for_animating_txt;

        [SerializeField]
        private List<TrackSelectionMenuButton_N19>                  m_visual_elements;
        [SerializeField]
        private TrackSelectionVerticalMenuController_N19            m_track_menu;
        [SerializeField]
        private TrackSelectionMenuButton_N19                        m_button_prefab;
        [SerializeField]
        private Transform                                           m_button_attach_point;

        /// <summary>
        /// Screenshot entry that SetEventDisplay matches against the event track's resourceId and
        /// against whether the event runs at night.
        /// </summary>
        [Serializable]
        public class TrackImages
        {
            public Sprite track_image;
            public String track_name;
            public bool is_night;
        }

        [SerializeField]
        private GameObject m_track_display;
        [SerializeField]
        private SpriteCrossFade m_track_logo;
        [SerializeField]
        private SpriteCrossFade m_track_map;
        [SerializeField]
        private SpriteCrossFade m_event_logo;
        [SerializeField]
        private TextMeshProCrossFade m_lap_count;
		[SerializeField]
		private TextMeshProCrossFade m_track_type;
        [SerializeField]
        private TextMeshProCrossFade m_track_top_drivers;
        [SerializeField]
        private MUI_ButtonPrompt m_cycle_event_display;
        [SerializeField]
        private GameObject m_split_screen_display;
        [SerializeField]
        private TextMeshProUGUI m_split_screen_title;
        [SerializeField]
        private MUI_ButtonPrompt m_settings_button;
        [SerializeField]
        private MUI_ButtonPrompt m_competition_button;
        [SerializeField]
        private GameObject m_button_prompt_controller;
        [SerializeField]
        private SpriteCrossFade m_track_screenshot;
        [SerializeField]
        private Animator m_old_track_image_anim;
        [SerializeField]
        private Animator m_new_track_image_anim;
        [SerializeField]
        private List<TrackImages> m_track_images;
        #endregion

        /// <summary>
        /// Built in mach_init from m_track_rating_animator; CountUpTrackRating plays them before
        /// and after the rating text changes.
        /// </summary>
        private DORNEMEXAnimator m_focus_track_rating;
        private DORNEMEXAnimator m_unfocus_track_rating;

        /// <summary>
        /// The state hash is computed once so the zoom animation can be played by hash on both
        /// screenshot animators.
        /// </summary>
        private int zoom_track_anim = Animator.StringToHash("TrackImagePresenter_Zoom");

        private const bool IS_NOT_LOOPING = false;
        /// <summary>
        /// Ranking category read by SortByRankingCategory. get_top_drivers sets it before sorting
        /// because a Comparison delegate takes no extra argument.
        /// </summary>
        private DriverRankingCategory m_driver_ranking_cat = DriverRankingCategory.DRC_SPEEDWAY;

        void update_text(UpdateTextParams text_params)
        {
            text_params.txt.text = text_params.txtVal;
        }

        void ShowButtonPrompts(bool show)
        {
            m_button_prompt_controller.SetActive(show);
        }

        TrackId GetSelectedTrackId() {
            return m_track_menu.GetSelectedPayload<TrackId>();
        }
        /// <summary>
        /// Presents the rating, runs a sequence that plays a sound and writes toRating into the
        /// animated text, then unpresents it. The three 0.35 s waits add at least 1.05 s to the
        /// animation time.
        /// </summary>
        private IEnumerator CountUpTrackRating(CountTrackRatingParams count_track_rating_param)
        {
            DORNEMEXAnimSequence trans_seq = new DORNEMEXAnimSequence(new List<IAnimatableSequenceBlock> {
                new DORNEMEXAnimSequenceSound(DORNEMEX.AudioSystem.UISound.PresentBig, IS_NOT_LOOPING),
                new DORNEMEXAnimSequenceAction(
                () => update_text(new UpdateTextParams(m_track_rating_for_animating_txt, count_track_rating_param.toRating.ToString()))
            )});
            DORNEMEXAudio.PlayUISound(UISound.Present);
            yield return m_anim_system.PlayTransition(m_focus_track_rating);
            yield return new UnityEngine.WaitForSeconds(0.35f);
            yield return m_anim_system.PlayTransition(trans_seq, true);
            yield return new UnityEngine.WaitForSeconds(0.35f);
            DORNEMEXAudio.PlayUISound(UISound.Unpresent);
            yield return m_anim_system.PlayTransition(m_unfocus_track_rating);
            yield return new UnityEngine.WaitForSeconds(0.35f);
        }

        /// <summary>
        /// Both counters animate from fromCount to toCount through CountBox.CountUp; races pass
        /// true and wins pass false as the last argument.
        /// </summary>
        private IEnumerator CountUpRaces(CountUpParams count_races_params)
        {
            yield return m_races_box.CountUp(count_races_params.fromCount, count_races_params.toCount, m_anim_system, true);
        }

        private IEnumerator CountUpWins(CountUpParams count_wins_params){
            yield return m_wins_box.CountUp(count_wins_params.fromCount, count_wins_params.toCount, m_anim_system, false);
        }

        private void SelectUp() {
            m_track_menu.SelectUp();
        }

        void SelectDown()
        {
            m_track_menu.SelectDown();
        }

        /// <summary>
        /// Orders by ascending rank in m_driver_ranking_cat, then by last name. Example: ranks 3
        /// and 1 give a diff of 2, so b sorts first; equal ranks fall back to comparing last names.
        /// </summary>
        public int SortByRankingCategory(IPersona a, IPersona b)
        {
            DriverRankingCategory rank_cat = m_driver_ranking_cat;
            int diff = a.aiSkill.GetRank(rank_cat) - b.aiSkill.GetRank(rank_cat);
            if (diff != 0)
                return diff;
            return string.Compare(a.lastName, b.lastName);
        }

		private String get_top_drivers(DORNEMEX.TrackData.DriverRankingCategory ranking_category) {

            m_driver_ranking_cat = ranking_category;

            IPersonaList PersonasForCurrentLeague = GameDataManager.GetLeagueData().personaList;
            // Only unlocked personas from the current league are ranked.
            List<IPersona> UnlockedPersonas = PersonaUtil.FilterLockedPersonas(PersonasForCurrentLeague);

            // Driver Rank Sort
            UnlockedPersonas.Sort(SortByRankingCategory);

            String driver_list = string.Empty;

            // Builds five lines. Each line is the number font, the 1-based position and a space,
            // then the text font, the first and last name, and a newline.
            for (int count = 0; count < 5; count++)
            {
                driver_list += MachStyleSupplier.numberedListNumberFont + (count + 1).ToString() + " ";
                driver_list += MachStyleSupplier.numberedListTextFont +
                                UnlockedPersonas[count].firstName +
                                " " +
                                UnlockedPersonas[count].lastName +
                                "\n";
            }

            return driver_list;
        }

        private void SetEventDisplay(EventDisplayParams event_display_params)
        {
            // With no event, hides the detail panel and the cycle prompt and skips every other
            // update.
            if(event_display_params.eventInfo == null)
            {
                m_track_display.SetActive(false);
                m_cycle_event_display.gameObject.SetActive(false);
                return;
            }
            else
            {
                m_track_display.SetActive(true);
                // The cycle-event prompt shows only when hasMultipleEvents is set.
                m_cycle_event_display.gameObject.SetActive(event_display_params.hasMultipleEvents);
            }

            // A rating of 0 shows as "--". Every update below animates only when animateNewEvent
            // is set.
            m_track_rating_txt.SetNewText((event_display_params.trackRating == 0) ? "--" : event_display_params.trackRating.ToString(), event_display_params.animateNewEvent);
            m_races_box.SetCount(event_display_params.raceCount, event_display_params.animateNewEvent, false);
            m_wins_box.SetCount(event_display_params.winCount, event_display_params.animateNewEvent, false);
            m_track_logo.SetNewImage(event_display_params.eventInfo.track.logoTexture, event_display_params.animateNewEvent);
            m_track_map.SetNewImage(event_display_params.eventInfo.track.mapTexture, event_display_params.animateNewEvent);
            m_event_logo.SetNewImage(event_display_params.eventInfo.eventLogo, event_display_params.animateNewEvent);
            // The lap count depends on both the race-length setting in the game state and the
            // event id.
            TrackSettingsConfig.RaceLengthInfo lenInfo = TrackSettingsConfig.GetRaceLengthInfo(GSProxy.gameState.GetTrackSettingsData().raceLength);
            int l = lenInfo.GetLapCountForEvent(event_display_params.eventInfo.id);
            m_lap_count.SetNewText(String.Format("{0}", l), event_display_params.animateNewEvent);
			LeagueType league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
			string track_type_name = TrackDataUtil.GetTrackTypeNameForTrackAndLeague(event_display_params.eventInfo.track, league);
			// Rich-text tags set the size and color ahead of the upper-cased track type name.
			m_track_type.SetNewText("<size=30px><color=#C81A33FF>" + track_type_name.ToUpper(), event_display_params.animateNewEvent);
            // Building the top-five list also sets m_driver_ranking_cat to this track's category.
            m_track_top_drivers.SetNewText(get_top_drivers(event_display_params.eventInfo.track.driverRankingCategory), event_display_params.animateNewEvent);
            TimeOfDay todval = event_display_params.eventInfo.timeOfDay;
            bool track_is_night_time = todval == TimeOfDay.NIGHT;
            bool found_a_match = false;
            // The first entry whose name and night flag both match is used; day and night versions
            // of a track are separate entries.
            for(int track_image_idx = 0; track_image_idx < m_track_images.Count; track_image_idx++)
            {
                TrackImages track_image = m_track_images[track_image_idx];
                if( track_image.track_name == event_display_params.eventInfo.track.resourceId 
                    && track_image.is_night == track_is_night_time)
                {
                    bool did_new_track_image_load = m_track_screenshot.SetNewImage(track_image.track_image, event_display_params.animateNewEvent);
                    // next, if new image was new, then play the zoom animation
                    if( did_new_track_image_load )
                    {
                        // When the image changed, the outgoing animator resumes at the incoming
                        // one's normalized time and the incoming one restarts at 0. This lets the
                        // old picture keep its zoom while the new one zooms from the start.
                        m_old_track_image_anim.Play(zoom_track_anim, 0, m_new_track_image_anim.GetCurrentAnimatorStateInfo(0).normalizedTime);
                        m_new_track_image_anim.Play(zoom_track_anim, 0, 0.0f);
                    }
                    found_a_match = true;
                    break;
                }
            }

            // If no entry matches, null is passed and the screenshot is cleared.
            if( !found_a_match )
                m_track_screenshot.SetNewImage(null, event_display_params.animateNewEvent);
        }

        /// <summary>
        /// The label fills both constructor arguments; the TrackId is attached as the payload that
        /// GetSelectedTrackId reads back.
        /// </summary>
        private PopupMenuDataElement_N19 make_data_element(TrackId payload, string label)
        {
            PopupMenuDataElement_N19 tsmde = new PopupMenuDataElement_N19(label, label);
			tsmde.SetPayload<TrackId>(payload);
			return tsmde;
        }

        /// <summary>
        /// Compares labels with every "*" removed, so "*Alpha" sorts as "Alpha", ahead of "Beta".
        /// </summary>
        private int track_button_data_sort_fn(IMachMenuButtonDisplayable a, IMachMenuButtonDisplayable b)
        {
            var a_name = a.GetLabel().Replace("*",String.Empty);
            var b_name = b.GetLabel().Replace("*", String.Empty);
            return String.Compare(a_name, b_name);
        }

        private void ShowCompetitionButton(bool show)
        {
            m_competition_button.gameObject.SetActive(show);
        }

        private void HideTrackButtons()
        {
            // Dims the menu to half opacity instead of deactivating it; SetTrackButtons and
            // ShowTrackButtons restore full opacity.
            m_track_menu.GetComponent<CanvasGroup>().alpha = 0.5f;
        }

        private void ShowTrackButtons()
        {
            m_track_menu.GetComponent<CanvasGroup>().alpha = 1.0f;
        }

		private void SetTrackButtons(TrackButtonCreationParams tbcParams)
		{
            var trackdata = new List<PopupMenuDataElement_N19>(tbcParams.tlist.Count);
            m_track_menu.GetComponent<CanvasGroup>().alpha = 1.0f;
            string mySelId = null;
            for (int i = 0; i < tbcParams.tlist.Count; ++i)
            {
                trackdata.Add(make_data_element( tbcParams.tlist[i].trackInfo.id, tbcParams.tlist[i].trackInfo.trackName));
                // The selected id is taken before sorting. Index i still matches trackdata here
                // because elements are added in tlist order, and the id string stays valid after
                // the reorder.
                if (tbcParams.tlist[i].trackInfo.id == tbcParams.selectedTrack)
                {
                    mySelId = trackdata[i].GetId();
                }
            }
            trackdata.Sort(track_button_data_sort_fn);
            // If the requested track isn't in the list, the first track in sorted order is
            // selected.
            if (mySelId == null)
            {
                mySelId = trackdata[0].GetId();
            }
			m_track_menu.Initialize(trackdata, m_visual_elements, mySelId, m_anim_system);
		}
        protected override void mach_init()
        {
			m_focus_track_rating = new DORNEMEXAnimator(m_track_rating_animator, "RatingPresent");
			m_unfocus_track_rating = new DORNEMEXAnimator(m_track_rating_animator, "RatingUnpresent");
            // Registered with RegisterAction like the CountUp coroutines, while selection moves
            // and display updates use RegisterImmediateAction.
            m_msg_handler_registry.RegisterAction("OnInteract", m_track_menu.Interact);
            m_msg_handler_registry.RegisterImmediateAction<TrackButtonCreationParams>("SetTrackButtons",SetTrackButtons);
            m_msg_handler_registry.RegisterImmediateAction("HideTrackButtons", HideTrackButtons);
            m_msg_handler_registry.RegisterImmediateAction("ShowTrackButtons", ShowTrackButtons);
            // The only request registered: it returns the TrackId payload of the highlighted menu
            // entry.
            m_msg_handler_registry.RegisterRequest<TrackId>("GetSelectedTrackId", GetSelectedTrackId);
            m_msg_handler_registry.RegisterImmediateAction<EventDisplayParams>("SetEventDisplay", SetEventDisplay);

            m_msg_handler_registry.RegisterAction<CountUpParams>("CountUpRaces", CountUpRaces);
            m_msg_handler_registry.RegisterAction<CountUpParams>("CountUpWins", CountUpWins);
            m_msg_handler_registry.RegisterAction<CountTrackRatingParams>("CountUpTrackRating", CountUpTrackRating);
            m_msg_handler_registry.RegisterImmediateAction("SelectUp", SelectUp);
            m_msg_handler_registry.RegisterImmediateAction("SelectDown", SelectDown);

            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowSplitScreen", show_split_screen_displays);
            m_msg_handler_registry.RegisterImmediateAction<int>("SetPlayerNumber", set_split_screen_title);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowButtonPrompts", ShowButtonPrompts);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowCompetitionButton", ShowCompetitionButton);
        }

        private void show_split_screen_displays(bool is_visible)
        {
            m_split_screen_display.SetActive(is_visible);
            // The settings prompt names split-screen or quick-race settings to match the display.
            m_settings_button.SetButtonPromptText(is_visible ? "Split Screen Settings" : "Quick Race Settings");
        }

        private void set_split_screen_title(int player_idx)
        {
            // player_idx is zero-based, so 0 shows as "Player 1".
            m_split_screen_title.text = "Player " + (player_idx + 1).ToString();
        }
    }

	public class Common_MachTrackSelectionReturn : HandlerReturn
	{
		/// <summary>
		/// START is an alias of COMPETITION, so the two compare equal.
		/// </summary>
		public enum STATE
		{
            NONE,
			BACK,
			ACCEPT,
			SETTINGS,
			TIME,
			CHALLENGE,
            OPTIONS,
            COMPETITION,
            START = COMPETITION,
		}
		public EventId eventID;
        /// <summary>
        /// Defaults are BACK for the next state and -1 for scenarioIdx.
        /// </summary>
        public STATE next_state = STATE.BACK;
        public int scenarioIdx = -1;

        public Common_MachTrackSelectionReturn(HandlerAction action_to_exit): base(action_to_exit)
		{}
	}
}
