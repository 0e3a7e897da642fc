/*
 * These are plain value holders passed between season progress code and display code: standings
 * rows with points, bracket and playoff figures, rows of wins and points a driver still needs, and
 * a snapshot pairing a standings list with an elimination count. They hold only what their
 * constructors or callers write into them and do no calculation of their own.
 */
using UnityEngine;

namespace DORNEMEX.GameState
{
    /// <summary>
    /// Pairs a standings list with an elimination count. The list stays null and the count stays 0
    /// until a caller assigns them.
    /// </summary>
    public class BracketSnapshot
    {
        public int elimination_count = 0;
        /// <summary>
        /// This is a List of struct rows, so changing a row read back from it changes only the
        /// local copy, not the element in the list.
        /// </summary>
        public System.Collections.Generic.List<SPParticipantStandingsDisplayRow> standings = null;
    }

    /// <summary>
    /// This is a value type, so plain assignment already copies every field. The Sprite field is a
    /// Unity object reference, so copies share the same image.
    /// </summary>
    public struct SPParticipantStandingsDisplayRow
    {
        public ParticipantId participantId;
        public string driverName;
        /// <summary>
        /// SeasonProgressPlayerViewModel treats 0 here as the points leader when it decides a
        /// championship win, so positions are zero-based.
        /// </summary>
        public int pointsPos;
        /// <summary>
        /// SeasonProgressPlayerViewModel passes this straight through from GetBracketPos without
        /// changing it.
        /// </summary>
        public int bracketPos;
        public Sprite driverNumberImg;
        public int driverNumber; //u want to store this because sometimes they don't give us an image
        public int winsInCurrentBracket;
        public int winTotal;
        public int championshipPoints;
        public int playoffPoints;
        public int unappliedPlayoffPoints;
        public int plusMinus; //passed in when creating the player's row, into bracket standings
        public bool advancing; //set by game. Only used in BracketSnapshot death row
        public bool playoffPointEligible; //whether or not they scored a playoff point this race. Only defaults to true for player's bracket. Always set to true for players not in the player's current bracket.
        
        /// <summary>
        /// Every field must be given here; a row built with the parameterless struct constructor
        /// instead has zeros, null and false throughout.
        /// </summary>
        public SPParticipantStandingsDisplayRow(ParticipantId participant_id, string driver_name, int points_pos, 
                                                int bracket_pos, Sprite driver_number_img, int driver_number, 
                                                int wins_in_current_bracket, int win_total, int champ_points, 
                                                int playoff_points, int unapplied_playoff_points, int plus_minus,
                                                bool adv, bool playoff_point_eligible)
        {
            this.participantId = participant_id;
            this.driverName = driver_name;
            this.pointsPos = points_pos;
            this.bracketPos = bracket_pos;
            this.driverNumberImg = driver_number_img;
            this.driverNumber = driver_number;
            this.winsInCurrentBracket = wins_in_current_bracket;
            this.winTotal = win_total;
            this.championshipPoints = champ_points;
            this.playoffPoints = playoff_points;
            this.unappliedPlayoffPoints = unapplied_playoff_points;
            this.plusMinus = plus_minus;
            this.advancing = adv;
            this.playoffPointEligible = playoff_point_eligible;
        }

        /// <summary>
        /// This copies field by field and gives the same result as struct assignment.
        /// SeasonProgressPlayerViewModel uses it to seed the pre-race snapshot from the post-race
        /// row during init.
        /// </summary>
        public SPParticipantStandingsDisplayRow(SPParticipantStandingsDisplayRow display_row)
        {
            this.participantId = display_row.participantId;
            this.driverName = display_row.driverName;
            this.pointsPos = display_row.pointsPos;
            this.bracketPos = display_row.bracketPos;
            this.driverNumberImg = display_row.driverNumberImg;
            this.driverNumber = display_row.driverNumber;
            this.winsInCurrentBracket = display_row.winsInCurrentBracket;
            this.winTotal = display_row.winTotal;
            this.championshipPoints = display_row.championshipPoints;
            this.playoffPoints = display_row.playoffPoints;
            this.unappliedPlayoffPoints = display_row.unappliedPlayoffPoints;
            this.plusMinus = display_row.plusMinus;
            this.advancing = display_row.advancing;
            this.playoffPointEligible = display_row.playoffPointEligible;
        }
    }

    /// <summary>
    /// This row holds, for one driver, the wins and points still needed. Both counts are stored
    /// exactly as the caller passes them in.
    /// </summary>
    public struct SPParticipantCriteriaNeededDisplayRow
    {
        public ParticipantId participantId;
        public string driverName;
        public Sprite driverNumberImg;
        public int driverNumber; //u want to store this because sometimes they don't give us an image
        public int winsNeeded;
        public int pointsNeeded;

        public SPParticipantCriteriaNeededDisplayRow(ParticipantId participant_id, string driver_name,
                                                     Sprite driver_number_img,
                                                     int driver_number, int wins_needed, int points_needed)
        {
            this.participantId = participant_id;
            this.driverName = driver_name;
            this.driverNumberImg = driver_number_img;
            this.driverNumber = driver_number;
            this.winsNeeded = wins_needed;
            this.pointsNeeded = points_needed;
        }
    }
}
