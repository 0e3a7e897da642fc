/*
 * Serializable per-track statistics keyed by league, track and player index. TrackKey compares by
 * value, so it can key hash-based lookups. The pair classes hold a key with either a track record
 * or an integer setup selection. The file also holds totals that ignore the game year, and each
 * player's preferred driver and car for each league.
 */
using System;
using System.Xml.Serialization;
using DORNEMEX.Game;

namespace DORNEMEX.GameState
{
	[Serializable]
    class TrackKey
    {
        public TrackId track_id;
        public LeagueType league;
        public int player_idx;
        public TrackKey(LeagueType league, TrackId track_id, int player_idx)
        {
            this.league = league;
            this.track_id = track_id;
            this.player_idx = player_idx;
        }

        public override int GetHashCode()
        {
            // Combine the key fields into a somewhat evenly distributed hash
            int ret = player_idx;
            // Multiplying by 23 before each addition spreads the keys. For example, player 1,
            // league value 2 and track hash 5 give (1*23+2)*23+5 = 580. Large values wrap around,
            // because int arithmetic is unchecked by default.
            ret *= 23;
            ret += (int)league;
            ret *= 23;
            ret += track_id.GetHashCode();
            return ret;
        }

        /// <summary>
        /// Equality compares the same three fields the hash uses, so equal keys always hash alike.
        /// A null argument or one that is not a TrackKey is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as TrackKey;
            if (other == null)
                return false;
            else
                return track_id == other.track_id && league == other.league && player_idx == other.player_idx;
        }
    }

    [Serializable]
    public class TrackRecord
    {
        // Racing
        public int races;
        /// <summary>
        /// The multiplayer counters are kept separately alongside races and wins.
        /// </summary>
        public int mp_races;
        public int wins;
        public int mp_wins;
        public int top_tens;
        public int rating;
        public int win_badge_count;
        public float fastest_lap;

        /// <summary>
        /// This is a shallow copy, but every field is a value type, so the clone shares nothing
        /// with the original.
        /// </summary>
        public TrackRecord Clone() { return (TrackRecord)MemberwiseClone(); }
    }

    [Serializable]
    class TrackRecordKeyValuePair
    {
        public TrackKey key;
        public TrackRecord value;

        public TrackRecordKeyValuePair(TrackKey key, TrackRecord value)
        {
            this.key = key;
            this.value = value;
        }
    }

    [Serializable]
    class TrackSetupSelectionKeyValuePair
    {
        public TrackKey key;
        public int value;

        public TrackSetupSelectionKeyValuePair(TrackKey key, int value)
        {
            this.key = key;
            this.value = value;
        }
    }

    [Serializable]
    public class GameYearAgnosticStats
    {
        public int wins;
        public int races;
        public float miles_raced;
    }

    [Serializable]
    public class PreferredDriverInfo : ISelectedDriverInfo
    {
	    public PersonaId m_base_persona_id;
	    public CarAppearanceId m_appearance_id;

	    public PreferredDriverInfo(PersonaId p, CarAppearanceId a)
	    {
		    m_base_persona_id = p;
		    m_appearance_id = a;
	    }
	    
	    public PersonaId base_persona_id { get { return m_base_persona_id; } }
	    public CarAppearanceId appearance_id { get { return m_appearance_id; } }
    }

    [Serializable]
    public class PreferredDriverInfoForPlayer
    {
	    public PreferredDriverInfo [] by_league;

	    public PreferredDriverInfoForPlayer()
	    {
		    // There is one slot per league, indexed by the LeagueType value, and each slot is null
		    // until a preferred driver is stored.
		    by_league = new PreferredDriverInfo[(int)(LeagueType.COUNT)];
	    }
    }
}
