/*
 * Declares data carriers for career screens. These are season status and current goal display
 * data, the ChassisDisplayData bundle that Career_ChassisSelection receives through its
 * InitializeDisplay message, and the chassis selection return type with its accept flag.
 */
using System.Collections.Generic;
using UnityEngine;

using UI=DORNEMEX.UI;
using MUI=DORNEMEX.UI;
using DORNEMEX;

using Types=DORNEMEX.Types;
using UIAction=DORNEMEX.UI.MachUI.HandlerAction;
using GS=DORNEMEX.GameState;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_ChassisSelection
{
    /// <summary>
    /// The single-argument constructor describes a hot seat: isHotSeat is true, place, wins, both
    /// race counts and racesToPlayoff are -1, and the playoff fields are cleared. The full
    /// constructor describes a season result and sets isHotSeat false.
    /// </summary>
    internal struct SeasonStatusDisplayData {
		// overall constructor
		public SeasonStatusDisplayData(Sprite league_logo) {
            this.leagueLogo = league_logo;

            this.isHotSeat = true;

            // set defaults
            this.place = -1;
            this.wins = -1;
            this.racesCompleted = -1;
            this.raceCount = -1;

            this.hasPlayoff = false;
            this.activePlayoff = false;
            this.bracketLogo = null;
            this.playerIsInChase = false;
            this.racesToPlayoff = -1;
        }
        
		// constructor for Season Result Footer
        public SeasonStatusDisplayData(Sprite league_logo, int _place, int _wins, int races_completed, int race_count, 
			bool has_playoffs, bool active_chase, Sprite bracket_logo, bool player_is_in_chase, int races_to_playoff) {
            this.leagueLogo = league_logo;

            this.isHotSeat = false;

            this.place = _place;
            this.wins = _wins;
            this.racesCompleted = races_completed;
            this.raceCount = race_count;

			// chase status - those first two are toggles and the next three are information for the badge
			this.hasPlayoff = has_playoffs;
			this.activePlayoff = active_chase;
			
			this.bracketLogo = bracket_logo;
			this.playerIsInChase = player_is_in_chase;
			this.racesToPlayoff = races_to_playoff;
        }
		
        public Sprite leagueLogo;

        public bool isHotSeat;

        public int place;
        public int wins;
        public int racesCompleted;
        public int raceCount;

        public bool hasPlayoff;
        public bool activePlayoff;

        public Sprite bracketLogo;
        public bool playerIsInChase;
        public int racesToPlayoff;
    }

    /// <summary>
    /// Pairs a goal description with whether that goal has been completed.
    /// </summary>
    internal struct CurrentGoalDisplayData {
        public CurrentGoalDisplayData(bool is_completed, string goal_description) {
            this.isCompleted = is_completed;
            this.goalDescription = goal_description;
        }

        public bool isCompleted;
        public string goalDescription;
    }

    // Struct to pass around chassis display data.
    internal struct ChassisDisplayData {
        /// <summary>
        /// league and eventInfo are passed to TeamFacility.IsChassisPreferredByTrack to mark each
        /// chassis as preferred for the event's track.
        /// </summary>
        public ChassisDisplayData(List<ChassisDisplay> chassis_display_list, LeagueType _league, IEventInfo event_info) {
            this.chassisDisplayList = chassis_display_list;
            this.league = _league;
            this.eventInfo = event_info;
        }

        public List<ChassisDisplay> chassisDisplayList;
        public LeagueType league;
        public IEventInfo eventInfo;
    }

    public class Career_ChassisSelection_Return : MUI.MachUI.HandlerReturn
    {
        public Career_ChassisSelection_Return(DORNEMEX.UI.MachUI.HandlerAction action_to_exit)
			: base(action_to_exit) {}

        public bool accept;
    }
}
