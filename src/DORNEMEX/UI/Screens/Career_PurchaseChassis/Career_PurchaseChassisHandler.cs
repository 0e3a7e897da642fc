/*
 * Runs the chassis purchase flow over the Career_PurchaseChassis screen, using career progress and
 * the current league to decide which chassis to offer, what they cost and whether the player can
 * afford them. mach_init fixes the league and bay through refresh_display before building the
 * track list and upcoming-race panels, since both read those fields. The update coroutine handles
 * one input per frame. Accept either buys at once (popup), confirms through a dialog and stays
 * open (full screen), or returns the choice for an initial post-season purchase.
 */
namespace DORNEMEX.UI.Screens.Career_PurchaseChassis
{
    using System.Collections;
    using System.Collections.Generic;

    using MachUI;
    using Screens.Popups.MachPopup;
    using Screens.Popups.TutorialScreens;
    

    using DORNEMEX.Utility;
    using DORNEMEX.Types;
    using DORNEMEX.UI.Elements.MachElements;
    using DORNEMEX.GameState;

    /// <summary>
    /// accept is true only on the accept paths, and desired_chassis is set only on those same
    /// paths.
    /// </summary>
    public class Career_PurchaseChassisReturn : HandlerReturn
    {
        public Career_PurchaseChassisReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
        
        public bool accept = false;
        public TeamChassisType desired_chassis;
    }

    public class Career_PurchaseChassisHandler : AMachScreenHandler<Career_PurchaseChassisReturn>
    {
        /// <summary>
        /// Without a wallet offset the offset stays zero, so update_screen never treats this visit
        /// as an initial purchase.
        /// </summary>
        public Career_PurchaseChassisHandler(bool is_popup) : base(typeof(Career_PurchaseChassis).ToString(), HandlerAction.HA_PRESENT)
        {
            m_is_popup = is_popup;
        }

        /// <summary>
        /// wallet_offset is subtracted from the player's money for the wallet display and the
        /// affordability check. A nonzero value during POST_SEASON also selects the
        /// initial-purchase chassis list and cost.
        /// </summary>
        public Career_PurchaseChassisHandler(int wallet_offset, bool is_popup) : base(typeof(Career_PurchaseChassis).ToString(), HandlerAction.HA_PRESENT)
        {
            m_post_season_wallet_offset = wallet_offset;
            m_is_popup = is_popup;
        }

        #region Private functions
        private ICareerProgress get_career_progress()
        {
            ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
            return career_progress;
        }

        /// <summary>
        /// Sends the tracks of the current series whose preferred chassis type matches the
        /// highlighted chassis. It relies on m_desired_series having already been set by
        /// update_screen.
        /// </summary>
        private void update_description()
        {
            List<string> track_list = new List<string>();
            ChassisDisplay display = m_screen.GetValue<ChassisDisplay>("GetSelectedPayload");
            List<ITrackInfo> available_tracks = get_career_progress().GetTracksByPreferredChassisType(m_desired_series, display.type);

            foreach (ITrackInfo cur_track in available_tracks)
            {
                track_list.Add(cur_track.trackName);
            }

            m_screen.DoImmediateAction("UpdateTrackList", track_list);
        }

        /// <summary>
        /// Builds up to ChassisCountMax - 1 races from the current event to the end of the roster.
        /// If slots remain, it adds a parameterless entry and then races from the start of the
        /// roster. With max 4 there are 3 slots; with 10 races and current index 8 the list is
        /// races 8 and 9, the parameterless entry, then race 0. A finished season starts from index
        /// 0.
        /// </summary>
        private void set_upcoming_display(LeagueType desired_series)
        {
            ICareerProgress career_progress = get_career_progress();
            ISeasonProgress season_progress = career_progress.GetSeasonProgressByLeague(desired_series);

            List<SeasonEvent> race_roster = season_progress.GetSeasonInfo().seasonEventList;
            LeagueType league_type = season_progress.GetSeasonInfo().leagueType;            
            int current_event_index = season_progress.IsSeasonFinished() ? 0 : SeasonProgressUtil.GetValidCurrentEventIndex(season_progress);


            // get the maximum tracks we could see up based on the maximum chassis amount and the need to see a "current race"
            int complete_track_view_count =  career_progress.GetChassisCountMax() - 1;

            List<UpcomingTrackInfo> upcoming_track_info = new List<UpcomingTrackInfo>();

            // build the displayed track list from the current race to the next race(that we have time for)
            int i = 0;
            for (; i < complete_track_view_count && (current_event_index + i) < race_roster.Count; ++i)
            {
                IEventInfo current_event_info = race_roster[i + current_event_index].eventInfo;
                string current_track_name = current_event_info.track.trackName;
                string track_type = CareerProgressUtil.GetTrackTypeName(league_type, current_event_info);
                UpcomingTrackInfo info = new UpcomingTrackInfo(current_event_index + i, current_track_name, track_type);
                upcoming_track_info.Add(info);
            }

            if(i < complete_track_view_count)
            {
                //if we got to this point its time to move to a full set of "upcoming"
                upcoming_track_info.Add(new UpcomingTrackInfo());

                // we have room to fill the pipeline
                for (int j = 0; (j + i) < complete_track_view_count; ++j)
                {
                    IEventInfo current_event_info = race_roster[j].eventInfo;
                    string track_name = current_event_info.track.trackName;
                    string track_type = CareerProgressUtil.GetTrackTypeName(league_type, current_event_info);
                    upcoming_track_info.Add(new UpcomingTrackInfo(j, track_name, track_type));
                }
            }

            // second half of display coming
            m_screen.DoImmediateAction("SetUpcomingDisplay", upcoming_track_info);
        }

        /// <summary>
        /// Reads the current league and the player's bay in it, decides between initial and regular
        /// purchase, and sends the chassis list to the screen with duplicate names removed.
        /// </summary>
        private void update_screen()
        {
            ICareerProgress career_progress = get_career_progress();
            m_desired_series = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            m_desired_bay = career_progress.GetPlayerBayIndex(m_desired_series);

            // see if we are doing a initial purchase in post season or if we are in the regular loop
            m_is_initial_purchase = (career_progress.GetCurrentState() == CareerProgressState.POST_SEASON && m_post_season_wallet_offset != 0);
            
            List<ChassisDisplay> all_chassis = new List<ChassisDisplay>(m_is_initial_purchase ?
                                                                                career_progress.GetAllInitialPurchaseableChassis(m_desired_series) :
                                                                                career_progress.GetAllPurchaseableChassis(m_desired_series, m_desired_bay));

            List<ChassisDisplay> final_chassis_list = new List<ChassisDisplay>();

            // make a custom sorted list
            for (int i = 0; i < all_chassis.Count; ++i)
            {
                // Keeps only the first chassis of each name and preserves input order, so A, B, A
                // becomes A, B.
                int index = final_chassis_list.FindIndex(x => x.name == all_chassis[i].name);
                if (index < 0)
                {
                    final_chassis_list.Add(all_chassis[i]);
                }
            }

            m_screen.DoImmediateAction("InitializeDisplay", final_chassis_list);
        }
        #endregion

        #region Mach Overrides
        protected override string get_tab_name()
        {
            return "Chassis";
        }

        protected override bool? override_as_popup()
        {
            return m_is_popup;
        }

        /// <summary>
        /// The post-season panels show only when this is not a popup. refresh_display must run
        /// first, because it sets the league, bay and initial-purchase flag that update_description
        /// and set_upcoming_display read.
        /// </summary>
        protected override void mach_init()
        {
            m_screen.DoImmediateAction<bool>("ActivatePostseasonDisplay", !m_is_popup);

            this.refresh_display();
            this.update_description();
            set_upcoming_display(m_desired_series);
            base.mach_init();
        }

        /// <summary>
        /// After the base transition, shows the car purchase tutorial when career progress asks for
        /// it, and marks it as shown only after that tutorial screen has closed.
        /// </summary>
        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();

            ICareerProgress cp = get_career_progress();

            if (cp.ShouldShowTutorial(TutorialType.PURCHASE_CAR))
            {
                BaseTutorialScreenHandler tutorial_handler = new
                    BaseTutorialScreenHandler("CarPurchase", HandlerAction.HA_PRESENT);

                yield return MachUIWindowManager.DoScreen(tutorial_handler);
                cp.NotifyTutorialShown(TutorialType.PURCHASE_CAR);
            }
        }

        /// <summary>
        /// The else-if chain handles at most one input per frame, and accept is ignored while
        /// m_can_afford is false. After a full-screen purchase the loop keeps running with
        /// refreshed data, while the popup path, the initial-purchase path and cancel all end it.
        /// </summary>
        protected override IEnumerator mach_update()
        {
            bool exit = false;
            while (!exit)
            {
                if (m_input_state.ACCEPT_BTN && m_can_afford) //no purchasing chassis if the player can't afford it
                {
                    // don't animate if it's an initial purchase
                    if (!m_is_initial_purchase)
                    {
                        // This cost appears only in the confirmation message built in the
                        // full-screen branch.
                        int cost = this.get_career_progress().GetFacilityUpgradeCost(m_desired_series);
                        // if it's the pop up, we should return directly
                        // as otherwise we'll be duplicating the dialog to pop up twice
                        if (m_is_popup)
                        {
                            Career_PurchaseChassisReturn popup_return = new Career_PurchaseChassisReturn(HandlerAction.HA_ACCEPT);
                            ChassisDisplay current_car = m_screen.GetValue<ChassisDisplay>("GetSelectedPayload");
                            popup_return.desired_chassis = current_car.type;
                            // do the work here as we have the chassis type here
                            // as we are not spawning a confirmation dialogue
                            get_career_progress().UpgradeFacility(m_desired_series, m_desired_bay, current_car.type);
                            popup_return.accept = true;
                            this.SetReturnValue(popup_return);
                            exit = true;
                        }
                        else
                        {
                            AudioSystem.DORNEMEXAudio.PlayUISound(AudioSystem.UISound.Action);
                            yield return m_screen.DoAction("OnInteract");

                            MachPopupHandler popup = new MachPopupHandler(
                                HandlerAction.HA_ACCEPT,
                                "Purchase Confirmation",
                                "Are you sure you want to buy this car for " + StringUtil.MakeCashString(cost) + "?", "Purchase",
                                "Cancel", true);

                            yield return MachUIWindowManager.DoScreen(popup);

                            // Buys the chassis still highlighted after the dialog closes, then
                            // refresh_display recomputes the list, wallet, cost and affordability.
                            if (popup.GetReturnValue().Accepted())
                            {
                                ChassisDisplay current_car = m_screen.GetValue<ChassisDisplay>("GetSelectedPayload");
                                get_career_progress().UpgradeFacility(m_desired_series, m_desired_bay, current_car.type);
                                this.refresh_display();
                            }
                        }                     
                    }
                    else
                    {
                        // An initial purchase returns the chosen type without calling
                        // UpgradeFacility here.
                        Career_PurchaseChassisReturn return_value = new Career_PurchaseChassisReturn(HandlerAction.HA_ACCEPT);
                        ChassisDisplay current_car = m_screen.GetValue<ChassisDisplay>("GetSelectedPayload");
                        return_value.desired_chassis = current_car.type;
                        return_value.accept = true;
                        this.SetReturnValue(return_value);

                        exit = true;
                    }

                    // Set on every affordable accept press, including one whose confirmation was
                    // declined.
                    m_changes_made = true;
                }
                else if (m_input_state.UP)
                {
                    // Each selection move refreshes the preferred-track list for the newly
                    // highlighted chassis.
                    m_screen.DoImmediateAction("SelectUp");
                    this.update_description();
                }
                else if (m_input_state.DOWN)
                {
                    m_screen.DoImmediateAction("SelectDown");
                    this.update_description();
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    Career_PurchaseChassisReturn return_value = new Career_PurchaseChassisReturn(HandlerAction.HA_BACK);
                    return_value.accept = false;
                    this.SetReturnValue(return_value);

                    exit = true;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Reruns refresh_display so the list, wallet and affordability reflect current career
        /// data.
        /// </summary>
        protected override void child_screen_activated()
        {
            this.refresh_display();
        }

        /// <summary>
        /// Only clears the change flag; purchases already made through UpgradeFacility are not
        /// touched here.
        /// </summary>
        protected override IEnumerator cancel_changes(bool save)
        {
            m_changes_made = false;
            yield break;
        }

        protected override bool changes_were_made()
        {
            return m_changes_made;
        }
        #endregion

        #region Mach Overrides
        public override Career_PurchaseChassisReturn GetExitValue()
        {
            return new Career_PurchaseChassisReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Rebuilds the chassis list, then shows the wallet minus the post-season offset alongside
        /// the cost for the current mode. For example, money 50000 with offset 20000 shows 30000,
        /// so a cost of 25000 is affordable and 35000 is not.
        /// </summary>
        private void refresh_display()
        {
            this.update_screen();

            // base funds calculation
            ICareerProgress cp = get_career_progress();
            int player_wallet = cp.GetCareerPlayerState().GetMoney() - m_post_season_wallet_offset; // need this cause we gave the player refund already
            
            m_screen.DoImmediateAction("SetWallet", player_wallet); // for rollups
            int current_cost = m_is_initial_purchase ?
                                cp.GetInitialFacilityUgradeCost(m_desired_series) :
                                cp.GetFacilityUpgradeCost(m_desired_series);
            // A cost equal to the wallet counts as affordable.
            m_can_afford = current_cost <= player_wallet;

            m_screen.DoImmediateAction("UpdateDisplay", current_cost);

            if (!m_can_afford)
            {
                m_screen.DoImmediateAction("SetDisplayAsUnaffordable");
            }
        }
        #endregion

        /// <summary>
        /// Stays zero unless it is passed to the second constructor.
        /// </summary>
        private int m_post_season_wallet_offset;
        private LeagueType m_desired_series;
        private int m_desired_bay;
        /// <summary>
        /// Gates accept input in mach_update and is updated only by refresh_display.
        /// </summary>
        private bool m_can_afford;
        private bool m_is_initial_purchase;
        private bool m_changes_made = false;
        private bool m_is_popup = false;
    }
}
