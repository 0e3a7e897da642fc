/*
 * Keeps one signed score per non-player racer: negative values mean anger toward the player,
 * positive values mean friendship, and adjust_score clamps changes to -140..140. ReportIncidents
 * turns each race packet into a score change through calc_anger_delta and adjust_score. It also
 * fills session lists of incidents, pleasant interactions and racers who just became rivals or
 * friends; these last until the next ReportIncidents, ClearIncidents or load. Query methods map
 * scores onto five anger and five friendship levels of 20 points each, either for one
 * ISeasonProgress season's participants or for every stored racer. Scores persist through
 * GetRelationManagerSaveData and NotifyRelationManagerLoad, but the session lists do not.
 */
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.Game;
using DORNEMEX.GameState;
using TrackType = DORNEMEX.TrackData.TrackType;

namespace DORNEMEX.Game {

// RelationManager tracks racers' reactions to the player's in-race behavior and keeps the rivalries and friendships between the player
// and racers in all leagues.
public class RelationManager
{
	#region Public Session Thresholds
	/// <summary>
	/// Rival status begins at -100 and friend status at 100, inside the clamp range of MAX_ANGER to
	/// MAX_FRIENDLY.
	/// </summary>
	public const int MAD_THRESHOLD = -100;
	public const int FRIENDLY_THRESHOLD = 100;
	public const int BASE_SCORE = 0;

	public const int MAX_ANGER = -140;
	public const int MAX_FRIENDLY = 140;
	public const int MAX_LEVEL = 5;
	#endregion	// Public Session Thresholds

	#region Anger Tunables
	// How much do we change a racer's rivalry score (anger level) after each racing interaction?
	private const int NO_CHANGE = 0;
	/// <summary>
	/// Anger gains are negative because growing anger pushes scores down toward MAD_THRESHOLD; the
	/// doubled forms work out to -20 and -40.
	/// </summary>
	private const int ANGER_SMALL_GAIN = -10;
	private const int ANGER_SMALL_2_GAIN = ANGER_SMALL_GAIN + ANGER_SMALL_GAIN;
	private const int ANGER_MEDIUM_GAIN = -30;
	private const int ANGER_MEDIUM_2_GAIN = ANGER_SMALL_GAIN + ANGER_MEDIUM_GAIN;
	private const int ANGER_LARGE_GAIN = -60;
	private const int ANGER_DECAY_RATE = 10;

	/// <summary>
	/// Integer division gives 20-point steps of -20, -40, -60, -80 and -100, so level 5 equals the
	/// rival threshold.
	/// </summary>
	public const int ANGER_LEVEL_1		= MAD_THRESHOLD / 5;
	public const int ANGER_LEVEL_2		= MAD_THRESHOLD * 2 / 5;
	public const int ANGER_LEVEL_3		= MAD_THRESHOLD * 3 / 5;
	public const int ANGER_LEVEL_4		= MAD_THRESHOLD * 4 / 5;
	public const int ANGER_LEVEL_5		= MAD_THRESHOLD;
	#endregion	// Anger Tunables

	#region Friendly Tunables
	private const int FRIENDLY_SMALL_GAIN = 5;
	private const int FRIENDLY_SMALL_2_GAIN = FRIENDLY_SMALL_GAIN + FRIENDLY_SMALL_GAIN;
	private const int FRIENDLY_MEDIUM_GAIN = 15;
	private const int FRIENDLY_LARGE_GAIN = 25;

	/// <summary>
	/// Same 20-point steps on the friendly side: 20, 40, 60, 80 and 100.
	/// </summary>
	public const int FRIENDLY_LEVEL_1	= FRIENDLY_THRESHOLD / 5;
	public const int FRIENDLY_LEVEL_2	= FRIENDLY_THRESHOLD * 2 / 5;
	public const int FRIENDLY_LEVEL_3	= FRIENDLY_THRESHOLD * 3 / 5;
	public const int FRIENDLY_LEVEL_4	= FRIENDLY_THRESHOLD * 4 / 5;
	public const int FRIENDLY_LEVEL_5	= FRIENDLY_THRESHOLD;
	#endregion	// Friendly Tunables

	#region Temp Threat, Interaction Tunables
	public const int NO_INCIDENT		= 5;
	public const int SMALL_PLEASANT		= 5;
	public const int SMALL_2_PLEASANT	= 10;
	public const int MEDIUM_PLEASANT	= 15;
	public const int LARGE_PLEASANT		= 25;

	public const int SMALL_INCIDENT		= -10;
	public const int MEDIUM_INCIDENT	= -30;
	public const int LARGE_INCIDENT		= -60;

	public const int COMPLAINT			= -20;
	public const int COMPLAINT_LARGE	= -40;

	public const int COMPLIMENT			= 25;
	public const int TEAMMATE_GAIN		= 5;
	#endregion	// Temp Thresholds

	#region Initializers & General Functions
	public RelationManager()
	{
		m_relationship_scores = new Dictionary<PersonaId, int>();
		m_last_incident_count = -1;
		m_had_severe_incident = false;
		m_last_incident_list = new List<IncidentPacket>();
		m_last_pleasantry_list = new List<IncidentPacket>();
		m_recent_friend_list = new List<PersonaId>();
		m_recent_rival_list = new List<PersonaId>();
	}
	
	/// <summary>
	/// Existing racers keep their score, and the player is never added through this path.
	/// </summary>
	private void add_new_driver( PersonaId p_id, int score = 0 ) {
		if( PersonaId.IsPlayerPersonaId( p_id ) )
			return;
		if( !m_relationship_scores.ContainsKey( p_id ) ) {
			m_relationship_scores.Add( p_id, score );
		}
	}

	private bool is_rival( PersonaId p_id ) {
		// A racer is a rival at -100 or below and a friend at 100 or above; racers with no entry
		// are neither.
		return m_relationship_scores.ContainsKey(p_id) && !( m_relationship_scores[ p_id ] > MAD_THRESHOLD );
	}

	private bool is_friend( PersonaId p_id ) {
		return m_relationship_scores.ContainsKey(p_id) && !( m_relationship_scores[ p_id ] < FRIENDLY_THRESHOLD );
	}

	/// <summary>
	/// Returns a signed change for one packet: positive for clean or pleasant racing, negative for
	/// Mild, Moderate and Severe, and zero for any other type.
	/// </summary>
	private int calc_anger_delta( IncidentPacket incident ) {
		switch( incident.incidentType ) {
		case PhysType.AIIncidentType.None:
			int anger = get_relationship_score( incident.personaId );
			// Clean racing gives a chance of +5 that grows with the current score: (140 + score) /
			// 1400, held between 0.001 and 0.2. A neutral racer at 0 gets 140 / 1400 = 0.1, about
			// one clean race in ten; at 140 the chance is 0.2, and at -140 it drops to the 0.001
			// floor.
			float new_anger_chance = MAX_FRIENDLY + anger;
			const float algo_denominator = MAX_FRIENDLY * 10;
			//Linear for now
			new_anger_chance = DORNEMEXMath.Bound( new_anger_chance / algo_denominator, .001f, 0.2f );
			float rand = UnityEngine.Random.Range(0.0f,1.0f);
			if( rand <= new_anger_chance ) {
				return FRIENDLY_SMALL_GAIN;	// Small chance to gain friendship just for clean racing.
			}
			return NO_CHANGE;
		case PhysType.AIIncidentType.PleasantInteraction:
			int friendship = get_relationship_score( incident.personaId );
			// Pleasant contact is worth less to angrier racers: -60 or below gains 5, above -60 up
			// to -20 gains 10, and above -20 gains 15. A racer at -50 fails the first test and
			// passes the second, gaining 10.
			if( friendship <= ANGER_LEVEL_3 )
				return FRIENDLY_SMALL_GAIN;
			else if( friendship <= ANGER_LEVEL_1 )
				return FRIENDLY_SMALL_2_GAIN;
			return FRIENDLY_MEDIUM_GAIN;
		case PhysType.AIIncidentType.Mild:
			return ANGER_SMALL_GAIN;
		case PhysType.AIIncidentType.Moderate:
			return ANGER_MEDIUM_GAIN;
		case PhysType.AIIncidentType.Severe:
			return ANGER_LARGE_GAIN;
		default:
			return NO_CHANGE;
		}
	}

	private void adjust_score( PersonaId target_driver, int amount ) {
		if ( target_driver == PersonaId.INVALID_PERSONA_ID || PersonaId.IsPlayerPersonaId( target_driver ) )
			return;

		bool apply_amount = m_relationship_scores.ContainsKey( target_driver );
		// A racer with no entry starts from 0, and the sum is then clamped, so a racer at -130 hit
		// by a Severe incident (-60) ends at -140, not -190.
		int old_score =	apply_amount ?	m_relationship_scores[ target_driver ] : 0;
		int new_score =	old_score +		amount;

		new_score = validate_score( new_score );

		// Special logic - keep track of new rivals and new friends...
		if( old_score > MAD_THRESHOLD && new_score <= MAD_THRESHOLD ) {
			m_recent_rival_list.Add( target_driver );
		}
		else if( old_score < FRIENDLY_THRESHOLD && new_score >= FRIENDLY_THRESHOLD ) {
			m_recent_friend_list.Add( target_driver );
		}

		// Racers with no entry go through add_new_driver, so its player check still applies.
		if( apply_amount )
			m_relationship_scores[ target_driver ] = new_score;
		else
			add_new_driver( target_driver, new_score );
	}

	private int validate_score( int score ) {
		int new_score = score;
		new_score = DORNEMEXMath.iMin( new_score, MAX_FRIENDLY );
		new_score = DORNEMEXMath.iMax( new_score, MAX_ANGER );
		return new_score;
	}

	/// <summary>
	/// Comparison for sorting with higher scores first, counting racers with no entry as 0. For a
	/// at 50 and b at -20 it returns -70, which puts a first. Because scores stay within ±140, the
	/// subtraction cannot overflow.
	/// </summary>
	private int sort_by_score( PersonaId a, PersonaId b ) {
		int a_score = m_relationship_scores.ContainsKey( a ) ? m_relationship_scores[ a ] : 0;
		int b_score = m_relationship_scores.ContainsKey( b ) ? m_relationship_scores[ b ] : 0;
		return b_score - a_score;
	}

	/// <summary>
	/// Levels outside 0..5 fall through to 0, the same score as level 0.
	/// </summary>
	private int convert_anger_level_to_score( int level ) {
		if( level == 0 )
			return 0;
		else if( level == 1 )
			return ANGER_LEVEL_1;
		else if( level == 2 )
			return ANGER_LEVEL_2;
		else if( level == 3 )
			return ANGER_LEVEL_3;
		else if( level == 4 )
			return ANGER_LEVEL_4;
		else if( level == 5 )
			return ANGER_LEVEL_5;
		return 0;
	}

	private int convert_friend_level_to_score( int level ) {
		if( level == 0 )
			return 0;
		else if( level == 1 )
			return FRIENDLY_LEVEL_1;
		else if( level == 2 )
			return FRIENDLY_LEVEL_2;
		else if( level == 3 )
			return FRIENDLY_LEVEL_3;
		else if( level == 4 )
			return FRIENDLY_LEVEL_4;
		else if( level == 5 )
			return FRIENDLY_LEVEL_5;
		return 0;
	}

	/// <summary>
	/// Turns a score into a weight for titles. After Map rescales the score onto -5..5, the value
	/// is multiplied by its own magnitude, giving a signed square that lets strong relations
	/// dominate: a mapped 3 becomes 9 and -3 becomes -9.
	/// </summary>
	private float calc_friend_val( int rep_val ) {
		float _friendship = DORNEMEXMath.iMin( MAX_FRIENDLY, rep_val );
		_friendship = DORNEMEXMath.iMax( MAX_ANGER, rep_val );
		_friendship = DORNEMEXMath.Map( MAX_ANGER, MAX_FRIENDLY, -5.0f, 5.0f, _friendship );
		_friendship *= _friendship > 0.0f ? _friendship : -_friendship;
		return _friendship;
	}

	/// <summary>
	/// Empties only the session lists; scores and the incident count are unchanged.
	/// </summary>
	public void ClearIncidents() {
		m_last_incident_list.Clear();
		m_last_pleasantry_list.Clear();
		// Special logic - keep track of new rivals and new friends...
		m_recent_friend_list.Clear();
		m_recent_rival_list.Clear();
	}

	// Drivers we have not met yet have a neutral score.
	private int get_relationship_score( PersonaId driver ) {
		if( !m_relationship_scores.ContainsKey( driver ) )
			return 0;
		return m_relationship_scores[ driver ];
	}

	private void clear_lists() {
		m_last_incident_list.Clear();
		m_last_pleasantry_list.Clear();
		// Special logic - keep track of new rivals and new friends...
		m_recent_friend_list.Clear();
		m_recent_rival_list.Clear();
	}

	/// <summary>
	/// Level 0 is the neutral band strictly between -20 and 20.
	/// </summary>
	private bool target_score_within_level_range( int test_score, int target_level, bool on_rival_side ) {
		if( target_level == 0 )
			return test_score > convert_anger_level_to_score( target_level + 1 ) && test_score < convert_friend_level_to_score( target_level + 1 );

		const int FRIEND_ZERO_ANGER_CHECK = 100;
		const int RIVAL_ZERO_ANGER_CHECK = -100;

		int target_score_level = on_rival_side ? convert_anger_level_to_score( target_level ) : convert_friend_level_to_score( target_level );
		bool score_level_is_zero_anger = ( on_rival_side && target_score_level == RIVAL_ZERO_ANGER_CHECK ) || ( on_rival_side == false && target_score_level == FRIEND_ZERO_ANGER_CHECK );

		// At the highest level there is no upper cutoff
		if( score_level_is_zero_anger ) {
			if( on_rival_side ) {
				return test_score <= target_score_level;
			} else {
				return test_score >= target_score_level;
			}
		}

		// Otherwise, the score has to lie between this level and the next one
		int next_level_score = on_rival_side ? convert_anger_level_to_score( target_level + 1 ) : convert_friend_level_to_score( target_level + 1 );

		bool is_between_rival_levels = on_rival_side && test_score <= target_score_level && test_score > next_level_score;
		bool is_between_friend_levels = test_score >= target_score_level && test_score < next_level_score;

		return ( is_between_rival_levels || is_between_friend_levels );
	}
	#endregion	// Initializers & General Functions

	#region General Public Operation Functions
	// Reports the incidents that have occurred throughout the race.
	public void ReportIncidents( List< IncidentPacket > incidents, TrackType trackType ) {
		// The count, the flag and the lists all start over, so each report covers only the packets
		// passed in. Lists returned earlier by the getters are these same objects, so they are
		// emptied too.
		m_last_incident_count = 0;
		m_had_severe_incident = false;

		this.clear_lists(); // Clear our old lists because we are getting ready for new events!

		// For each incident object provided...
		for ( int i = 0; i < incidents.Count; i++ ) {
			PersonaId persona_id = ( PersonaId )incidents[i].personaId;
			if( PersonaId.IsPlayerPersonaId( persona_id ) )
				continue;

			// Adjust the ruleset on speedway... it's just not fair.
			if( trackType == TrackType.SUPERSPEEDWAY ) {
				if( incidents[ i ].incidentType == PhysType.AIIncidentType.Mild ) {
					incidents[ i ].incidentType = PhysType.AIIncidentType.None;
				}
			}

			int anger_mod = this.calc_anger_delta( incidents[ i ] );
			this.adjust_score( persona_id, anger_mod );

			// Add them to our list, this is how we will tell the ui what happens...
			if( incidents[ i ].incidentType == PhysType.AIIncidentType.None ||
				incidents[ i ].incidentType == PhysType.AIIncidentType.PleasantInteraction ) {
				if( anger_mod > NO_CHANGE )
					m_last_pleasantry_list.Add( incidents[ i ] );
			} else {
				m_last_incident_list.Add( incidents[ i ] );
				++m_last_incident_count;
				m_had_severe_incident |= incidents[ i ].incidentType == PhysType.AIIncidentType.Severe;
			}
		}
	}

	public void AdjustScore( PersonaId target_driver, int amount ) {
		this.adjust_score( target_driver, amount );
	}

	public bool IsPersonaRival( PersonaId p_id ) {
		return is_rival( p_id );
	}

	public bool IsPersonaFriend( PersonaId p_id ) {
		return is_friend( p_id );
	}

	/// <summary>
	/// Returns true for scores of 0 or more, so a racer at -1 fails even though -1 is still anger
	/// level 0.
	/// </summary>
	public bool IsPersonaNeutralOrBetter( PersonaId p_id ) {
		if( m_relationship_scores.ContainsKey( p_id ) ) {
			int player_relation = m_relationship_scores[ p_id ];
			return player_relation >= 0;
		}
		// We haven't met the player yet, so we must be on neutral terms...
		return true;
	}

	/// <summary>
	/// Only current-season participants with a nonzero score are included; racers at 0 or with no
	/// entry are left out.
	/// </summary>
	public List< RelationshipPacket > GetRelationships( ISeasonProgress season_progress ) {
		List< RelationshipPacket > list = new List< RelationshipPacket >();
		ISPParticipantSeasonInfo[] allParticipants = season_progress.GetAllParticipantSeasonInfo();
		for ( int i = 0; i < allParticipants.Length; i++ ) {
			PersonaId personaId = ( PersonaId ) allParticipants[ i ].personaId;
			if( PersonaId.IsPlayerPersonaId( personaId ) )
				continue;
			if( m_relationship_scores.ContainsKey( personaId ) && m_relationship_scores[ personaId ] != 0 )
				list.Add( new RelationshipPacket( personaId, m_relationship_scores[ personaId ] ) );
		}
		return list;
	}

	public int GetRelationshipScore( PersonaId driver ) {
		return get_relationship_score( driver );
	}

	/// <summary>
	/// Returns -1 until the first ReportIncidents after construction or a load.
	/// </summary>
	public int GetRecentIncidentCount() { return m_last_incident_count; }

	public bool HadRecentIncidentOfSeverity( PhysType.AIIncidentType severity ) {
		if( severity == PhysType.AIIncidentType.PleasantInteraction || severity == PhysType.AIIncidentType.None ) {
			return m_last_pleasantry_list.FindIndex( x => x.incidentType == severity ) >= 0;
		}
		// Incident types are compared by enum order, so a request matches any recorded incident
		// whose type value is equal or greater.
		return m_last_incident_list.FindIndex( x => x.incidentType >= severity ) >= 0;
	}

	public List< IncidentPacket > GetRecentIncidentList() { return m_last_incident_list; }

	public List< IncidentPacket > GetRecentPleasantList() { return m_last_pleasantry_list; }

	public List< PersonaId > GetRecentFriendsList() { return m_recent_friend_list; }

	public List< PersonaId > GetRecentRivalsList() { return m_recent_rival_list; }

	public PhysType.AIIncidentType GetInteractionWith( PersonaId racer ) {
		// Check for the racer in the incident list first.
		int file_from_last_incident_list = m_last_incident_list.FindIndex( ip => ip.personaId == racer );
		if( file_from_last_incident_list > -1 ) {
			return m_last_incident_list[file_from_last_incident_list].incidentType;
		}

		// Then check for the racer in the pleasant list.
		file_from_last_incident_list = m_last_pleasantry_list.FindIndex( ip => ip.personaId == racer );
		if( file_from_last_incident_list > -1 ) {
			return m_last_pleasantry_list[file_from_last_incident_list].incidentType;
		}
		
		// Lastly, they had no recorded interaction with the player this session...
		return PhysType.AIIncidentType.None;
	}

	// Drivers in the current season at or beyond the given anger level.
	public List<PersonaId> GetRivalsByAngerLevel( int anger_level, ISeasonProgress season_progress ) {
		// Cumulative, and unmet participants are not registered: level 3 returns every known
		// participant at -60 or below, and level 0 returns every known participant at 0 or below.
		int score_level = convert_anger_level_to_score( anger_level );

		List< PersonaId > list = new List< PersonaId >();
		ISPParticipantSeasonInfo[] allParticipants = season_progress.GetAllParticipantSeasonInfo();
		for ( int i = 0; i < allParticipants.Length; i++ ) {
			PersonaId personaId = ( PersonaId ) allParticipants[ i ].personaId;
			if( PersonaId.IsPlayerPersonaId( personaId ) )
				continue;
			if( m_relationship_scores.ContainsKey( personaId ) && m_relationship_scores[ personaId ] <= score_level ) {
				list.Add( personaId );
			}
		}
		return list;
	}

	public List< PersonaId > GetRivalsByAngerLevelInAnyLeague( int anger_level ) {
		int score_level = convert_anger_level_to_score( anger_level );
		List< PersonaId > list = new List< PersonaId >();
		// Covers every stored racer, including racers outside the current season.
		foreach( var score_entry in m_relationship_scores )
			if( score_entry.Value <= score_level )
				list.Add( score_entry.Key );
		return list;
	}

	// Drivers in the current season exactly at the given anger level, with their scores.
	public List< RelationshipPacket > GetRivalsAtAngerLevel( int anger_level, ISeasonProgress season_progress ) {
		List< RelationshipPacket > list = new List< RelationshipPacket >();
		ISPParticipantSeasonInfo[] allParticipants = season_progress.GetAllParticipantSeasonInfo();
		for ( int i = 0; i < allParticipants.Length; i++ ) {
			PersonaId personaId = ( PersonaId ) allParticipants[ i ].personaId;
			if( PersonaId.IsPlayerPersonaId( personaId ) )
				continue;
			// Unmet participants are stored at 0 here, so this query adds to the dictionary and
			// therefore to the save data and the all-league results.
			if( !m_relationship_scores.ContainsKey( personaId ) )
				add_new_driver( personaId, 0 );
			if( target_score_within_level_range( m_relationship_scores[ personaId ], anger_level, true ) )
				list.Add( new RelationshipPacket( personaId, m_relationship_scores[ personaId ] ) );
		}
		return list;
	}

	public List< RelationshipPacket > GetFriendsByFriendLevel( int friend_level, ISeasonProgress season_progress ) {
		int score_level = convert_friend_level_to_score( friend_level );
		List< RelationshipPacket >  list = new List< RelationshipPacket >();
		ISPParticipantSeasonInfo[] allParticipants = season_progress.GetAllParticipantSeasonInfo();
		for ( int i = 0; i < allParticipants.Length; i++ ) {
			PersonaId personaId = ( PersonaId )allParticipants[ i ].personaId;
			if( PersonaId.IsPlayerPersonaId( personaId ) )
				continue;
			if( !m_relationship_scores.ContainsKey( personaId ) )
				add_new_driver( personaId, 0 );
			// Cumulative: level 0 matches every participant at 0 or above, including those just
			// registered at 0.
			if( m_relationship_scores[ personaId ] >= score_level )
				list.Add( new RelationshipPacket( personaId, m_relationship_scores[ personaId ] ) );
		}
		return list;
	}

	public List< RelationshipPacket > GetFriendsByFriendLevelInAnyLeague( int friend_level ) {
		int score_level = convert_friend_level_to_score( friend_level );
		List< RelationshipPacket > list = new List< RelationshipPacket >();
		foreach( var score_entry in m_relationship_scores )
			if( score_entry.Value >= score_level )
				list.Add( new RelationshipPacket( score_entry.Key, score_entry.Value ) );
		return list;
	}

	public List< RelationshipPacket > GetFriendsAtFriendLevel( int friend_level, ISeasonProgress season_progress ) {
		List< RelationshipPacket > list = new List< RelationshipPacket >();
		ISPParticipantSeasonInfo[] allParticipants = season_progress.GetAllParticipantSeasonInfo();
		for ( int i = 0; i < allParticipants.Length; i++ ) {
			PersonaId personaId = ( PersonaId )allParticipants[ i ].personaId;
			if( PersonaId.IsPlayerPersonaId( personaId ) )
				continue;
			if( !m_relationship_scores.ContainsKey( personaId ) )
				add_new_driver( personaId, 0 );
			if( target_score_within_level_range( m_relationship_scores[ personaId ], friend_level, false ) )
				list.Add( new RelationshipPacket( personaId, m_relationship_scores[ personaId ] ) );
		}
		return list;
	}

	/// <summary>
	/// Counts across every stored racer, using the same level bands as the At-level queries.
	/// </summary>
	public int GetDriverCountAtLevelInAllLeagues( bool on_rival_side, int level ) {	// Non list, numeric, needed for ui
		int count = 0;
		foreach( var score_entry in m_relationship_scores )
			if( target_score_within_level_range( score_entry.Value, level, on_rival_side ) )
				++count;
		return count;
	}

	/// <summary>
	/// The friendly side is tested first and the sign is dropped: 45 and -45 both give 2, 100 and
	/// -140 both give 5, and 10 or -19 give 0. Callers need the score's sign to tell the two sides
	/// apart.
	/// </summary>
	public int ConvertScoreToLevel( int score ) {
		if( score >= FRIENDLY_LEVEL_5 )
			return 5;
		else if( score >= FRIENDLY_LEVEL_4 )
			return 4;
		else if( score >= FRIENDLY_LEVEL_3 )
			return 3;
		else if( score >= FRIENDLY_LEVEL_2 )
			return 2;
		else if( score >= FRIENDLY_LEVEL_1 )
			return 1;
		else if( score <= ANGER_LEVEL_5 )
			return 5;
		else if( score <= ANGER_LEVEL_4 )
			return 4;
		else if( score <= ANGER_LEVEL_3 )
			return 3;
		else if( score <= ANGER_LEVEL_2 )
			return 2;
		else if( score <= ANGER_LEVEL_1 )
			return 1;
		return 0;
	}

	// Friends count up, rivals count down.
	public int CalcReputation() {
		// Two racers at 100 or above and three at -100 or below give -1; racers in between add
		// nothing.
		int rep_level = 0;

		foreach( var rival_entry in m_relationship_scores ) {
			if( rival_entry.Value >= FRIENDLY_LEVEL_5 )
				++rep_level;
			if( rival_entry.Value <= ANGER_LEVEL_5 )
				--rep_level;
		}

		return rep_level;
	}
	#endregion

	#region Title Functions
	// Used for title calcs; player is considered an implicit parameter here.
	public int CalcFriendScore( List< Persona > personas ) {
		// Unmet personas are registered at 0 and add nothing on this call; the float sum is
		// rounded once at the end.
		float friend_val = 0;
		for( int i = 0; i < personas.Count; ++i ) {
			if( PersonaId.IsPlayerPersonaId( personas[ i ].assetId ) )
				continue;
			if( m_relationship_scores.ContainsKey( personas[ i ].id ) ) {
					friend_val += calc_friend_val( m_relationship_scores[ personas[ i ].id ] );
			}
			else
				add_new_driver( personas[ i ].id, 0 );
		}
		return Mathf.RoundToInt( friend_val );	// Title info requires a non-float value
	}

	// Used on title calcs.
	public bool HasRivalsInList( List< Persona > personas ) {
		// Personas with no entry are never rivals, so an empty or all-new list returns false.
		for( int i = 0; i < personas.Count; ++i )
			if( is_rival( personas[ i ].id ) )
				return true;
		return false;
	}
	#endregion	// Title Functions

	#region Season Start/End Functions
	/// <summary>
	/// Seeds each non-player participant not yet stored with a neutral 0, so the level queries and
	/// save data include them; existing scores carry over between seasons.
	/// </summary>
	public void NotifyStartNewSeason( ISeasonProgress season_progress ) {
		ISPParticipantSeasonInfo[] allParticipants = season_progress.GetAllParticipantSeasonInfo();
		for ( int i = 0; i < allParticipants.Length; i++ ) {
			if( !m_relationship_scores.ContainsKey( allParticipants[ i ].personaId ) && !PersonaId.IsPlayerPersonaId( allParticipants[i].personaId ) )
				add_new_driver( allParticipants[ i ].personaId, 0 );
		}
	}

	/// <summary>
	/// Reads the incident list that ReportIncidents fills, so call this after that session's
	/// report. Teammates with only clean or pleasant packets, or no packets at all, still gain 5.
	/// </summary>
	public void AdjustTeammateRelations( ITeamDisplay team ) {
		if( team == null )
			return;
		for ( int i = 0; i < team.members.Count; i++ ) {
			if( PersonaId.IsPlayerPersonaId( team.members[ i ].id ) )
				continue;
			// Teammates without an incident this session get a small friendship bonus.
			if( m_last_incident_list.FindIndex( ip => ip.personaId == team.members[ i ].id ) < 0 )
				adjust_score( team.members[ i ].id, TEAMMATE_GAIN );
		}
	}
	#endregion	// Season Start Functions

	#region Save, Load
	/// <summary>
	/// Copies the scores into packets inside a private serializable wrapper; the session lists and
	/// the count are not saved.
	/// </summary>
	public object GetRelationManagerSaveData() {
		RivalManagerSaveable save = new RivalManagerSaveable();
		List< RelationshipPacket > packets = new List< RelationshipPacket >();
		foreach( var score_entry in m_relationship_scores )
			packets.Add( new RelationshipPacket( score_entry.Key, score_entry.Value ) );
		save.relationship_scores = packets.ToArray();
		return save;
	}

	[System.Serializable]
	private class RivalManagerSaveable {
		public RelationshipPacket[] relationship_scores;
	}

	/// <summary>
	/// Returns false without changing anything if the data is not from GetRelationManagerSaveData.
	/// Scores already held are replaced by the saved ones.
	/// </summary>
	public bool NotifyRelationManagerLoad( object data ) {
		// The as cast makes any other object, including null, return false before any state
		// changes.
		RivalManagerSaveable load = data as RivalManagerSaveable;
		if( load == null )
			return false;
		// Session state gets fresh list objects rather than being cleared, so lists handed out
		// earlier keep their old contents.
		m_last_incident_count = -1;
		m_had_severe_incident = false;
		m_last_incident_list = new List< IncidentPacket >();
		m_last_pleasantry_list = new List< IncidentPacket >();
		m_recent_rival_list = new List< PersonaId >();
		m_recent_friend_list = new List< PersonaId >();
		// Saved scores replace the current ones and are inserted exactly as stored.
		m_relationship_scores.Clear();
		for( int i = 0; i < load.relationship_scores.Length; ++i )
			m_relationship_scores.Add( load.relationship_scores[ i ].personaId, load.relationship_scores[ i ].relationshipScore );
		return true;
	}
	#endregion	// Save, Load

	#region Member Fields
	// Relationship score (anger or friendship) per racer.
	private Dictionary< PersonaId, int > m_relationship_scores;

	/// <summary>
	/// -1 means there has been no report since construction or load; otherwise it holds the number
	/// of non-pleasant packets in the last report.
	/// </summary>
	private int m_last_incident_count;
	private bool m_had_severe_incident;
	/// <summary>
	/// Session lists filled by ReportIncidents and adjust_score, and returned directly by the
	/// GetRecent getters.
	/// </summary>
	private List< IncidentPacket > m_last_incident_list;
	private List< IncidentPacket > m_last_pleasantry_list;
	private List< PersonaId > m_recent_rival_list;
	private List< PersonaId > m_recent_friend_list;
	#endregion	// Member Fields
}

}
