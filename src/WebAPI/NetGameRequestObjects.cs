/*
 * Request payload classes for the web API, covering post-race analytics, leaderboard score posts,
 * connection info and tournament identification. They hold data only. The only logic is
 * LeaderboardPost.Create and TournamentIdentification.ToString.
 */
using System;
using System.Runtime;

using WebAPI;
using WebAPI.InternalResponse;
using WebAPI.Responses;

namespace WebAPI
{
    /// <summary>
    /// Post-race analytics record, with the race settings grouped in the nested Settings object.
    /// </summary>
    public class PostRaceAnalyticsData
    {
        public int user_id;
        public string platform;
        public string gamestate_name; // Name of the GameState that the message is coming from
        public string league;
        public string event_name;
        public string track_name;
        public string setup_name;
        public bool auto_trans;
        public string jingle;
        public string car_appearance_id;
        public string camera_type;

        /// <summary>
        /// Race settings held as text values, except custom_ai, which is an integer.
        /// </summary>
        public class Settings
        {
            public string ai_factor;
            public int custom_ai;
            public string career_difficulty; // Career Difficulty Setting (null if not in career mode)
            public string race_length;
            public string wear;
            public string draft_influence;
            public string flags;
            public string stages;
            public string damage;
        }
        public Settings settings;

        public int ai_strength; // AI strength of the car that sent the message
        public int start_pos;
        public float qualify_time;
        public int finish_pos;
        public float fastest_lap;
        public int total_races;
        public bool trial;
        public bool steering_wheel;
        public string controller_name;
    }

    /// <summary>
    /// One score entry for a named leaderboard. Create is shorthand for setting both fields.
    /// </summary>
    public class LeaderboardPost
    {
        public string name;
        public float val;
        public static LeaderboardPost Create(string name, float val)
        {
            return new LeaderboardPost()
            {
                name = name,
                val = val
            };
        }
    }

    public class ConnectionInfoMessage
    {
        public string game_id;
        public string round_id;
        public Int32 twoway; /* 0 or 1 */
    }

    /// <summary>
    /// Identifies a tournament by two string parts.
    /// </summary>
    public class TournamentIdentification
    {
        public TournamentIdentification(string adv, string subgroup)
        {
            Adv = adv;
            Subgroup = subgroup;
        }

        public String Adv;
        public String Subgroup;

        /// <summary>
        /// Joins the parts with no separator, so "A" and "1" give "A1". A null part is treated as
        /// empty by string concatenation.
        /// </summary>
        public override string ToString()
        {
            return Adv + Subgroup;
        }
    }
}
