/*
 * Describes one lobby in the multiplayer lobby list and serves its values through the base class's
 * generic numbered getters. The full constructor fills a real lobby. The flag-only constructor
 * makes a blank placeholder with the id "BlankLobby", null text and images, -1 numbers, every bool
 * false except regular-lobby, and NO_FLAGS.
 */
using UnityEngine;
using DORNEMEX.UI.Screens.Common_PaintKit;

namespace DORNEMEX.UI.Elements.MachElements
{
	//######################################################################################
	public class MultiplayerLobbyListRowDataElement : AMachListDataElement
	{
		// members
		private	string	m_id;
		private Sprite	m_series_logo;
		private	Sprite	m_tournament_class;
		private	string	m_type;
		private	string	m_race_status;
		private	string	m_category;
		private	string	m_current_track;
		private	string	m_length;
		private	int		m_wear_factor;
		private	int		m_current_player_count;
		private	int		m_max_player_count;
		private	string	m_host_name;
		private	bool	m_host_is_verified;
		private bool 	m_has_chat;
		private bool 	m_has_ai;
		private bool 	m_is_advanced;
		private	bool	m_allows_custom;
		private	bool	m_has_damage;
		private	bool	m_is_locked;
		private	bool	m_has_stages;
		/// <summary>
		/// Exposed only as an int, through GetInt5.
		/// </summary>
		private	TrackSettingsConfig.FlagSettingsType	m_flags;
		private	bool	m_is_regular_lobby;
		/// <summary>
		/// Read through GetBool10.
		/// </summary>
		private	bool	m_competition_is_locked;

		//===============================================================
		public MultiplayerLobbyListRowDataElement( Sprite series_logo
		                                         , Sprite tournament_class
		                                         , string lobby_type, bool is_regular, bool is_competition_locked
		                                         , string race_status, string lobby_category
		                                         , string current_track, string race_length, int wear_factor
		                                         , int current_player_count, int max_player_count
		                                         , string host_name, bool host_is_verified
		                                         , bool has_chat, bool has_ai
		                                         , bool is_advanced, bool allows_custom
		                                         , bool has_damage, bool is_locked
		                                         , TrackSettingsConfig.FlagSettingsType flags
		                                         , bool has_stages
		                                         , string id)
		{
			// The full constructor has no base call with flags, so the row uses the base class's
			// default enabled, selectable and visible state.
			m_series_logo			= series_logo;
			m_tournament_class		= tournament_class;
			m_type					= lobby_type;
			m_is_regular_lobby		= is_regular;
			m_race_status			= race_status;
			m_category				= lobby_category;
			m_current_track			= current_track;
			m_length				= race_length;
			m_wear_factor			= wear_factor;
			m_current_player_count	= current_player_count;
			m_max_player_count		= max_player_count;
			m_host_name				= host_name;
			m_host_is_verified		= host_is_verified;
			m_has_ai				= has_ai;
			m_has_chat				= has_chat;
			m_allows_custom			= allows_custom;
			m_flags					= flags;
			m_has_stages			= has_stages;
			m_is_advanced			= is_advanced;
			m_has_damage			= has_damage;
			m_is_locked 			= is_locked;
			m_competition_is_locked	= is_competition_locked;
			m_id                    = id;
		}

		//===============================================================
		public MultiplayerLobbyListRowDataElement( bool is_enabled = false, bool is_selectable = false, bool is_visible = true )
			:base( is_enabled, is_selectable, is_visible )
		{
			m_series_logo			= null;
			m_tournament_class		= null;
			m_type					= null;
			m_race_status			= null;
			m_category				= null;
			m_current_track			= null;
			m_length				= null;
			// -1 marks every number as absent on a blank row.
			m_wear_factor			= -1;
			m_current_player_count	= -1;
			m_max_player_count		= -1;
			m_host_name				= null;
			m_host_is_verified		= false;
			m_has_ai				= false;
			m_has_chat				= false;
			m_allows_custom			= false;
			m_has_damage			= false;
			m_flags					= TrackSettingsConfig.FlagSettingsType.NO_FLAGS;
			m_has_stages			= false;
			m_is_advanced			= false;
			m_is_locked 			= false;
			// A blank row still reports itself as a regular lobby that is not competition-locked.
			m_is_regular_lobby		= true;
			m_competition_is_locked	= false;
			// Every blank row gets this same id, so blank rows cannot be told apart by id.
			m_id                    = "BlankLobby";
		}

		//===============================================================
		public override string GetId()
		{
			return m_id;
		}

		//===============================================================
		public override Sprite GetImage()
		{
			return m_series_logo;
		}

		//===============================================================
		public override Sprite GetImage2()
		{
			return m_tournament_class;
		}

		//===============================================================
		public override string GetTitle()
		{
			return m_type;
		}

		//===============================================================
		public override string GetSubHeading()
		{
			return m_race_status;
		}

		//===============================================================
		public override string GetLabel()
		{
			return m_category;
		}

		//===============================================================
		public override string GetLabel2()
		{
			return m_current_track;
		}

		//===============================================================
		public override string GetLabel3()
		{
			return m_length;
		}

		//===============================================================
		public override int GetInt2()
		{
			// Position-to-value map for the numbers: GetInt2 wear factor, GetInt3 current players,
			// GetInt4 maximum players, GetInt5 flags. GetInt is not overridden here.
			return m_wear_factor;
		}

		//===============================================================
		public override int GetInt3()
		{
			// Together with GetInt4 this gives, for example, 3 of 8 players; both are -1 on a
			// blank row.
			return m_current_player_count;
		}

		//===============================================================
		public override int GetInt4()
		{
			return m_max_player_count;
		}

		//===============================================================
		public override int GetInt5()
		{
			// Returns the enum's underlying integer value.
			return (int)m_flags;
		}

		//===============================================================
		public override string GetLabel4()
		{
			// The host name sits in the fourth label slot; title, sub heading and labels 1 to 3
			// hold type, status, category, track and length.
			return m_host_name;
		}

		//===============================================================
		public override bool GetBool()
		{
			// Bool slots: 1 host verified, 2 chat, 3 AI, 4 advanced, 5 custom allowed, 7 stages, 8
			// locked, 9 regular lobby, 10 competition locked, 11 damage.
			return m_host_is_verified;
		}

		//===============================================================
		public override bool GetBool2()
		{
			return m_has_chat;
		}

		//===============================================================
		public override bool GetBool3()
		{
			return m_has_ai;
		}

		//===============================================================
		public override bool GetBool4()
		{
			return m_is_advanced;
		}

		//===============================================================
		public override bool GetBool5()
		{
			return m_allows_custom;
		}

		//===============================================================
		public override bool GetBool7()
		{
			return m_has_stages;
		}

		//===============================================================
		public override bool GetBool8()
		{
			return m_is_locked;
		}

		//===============================================================
		public override bool GetBool9()
		{
			return m_is_regular_lobby;
		}

		//===============================================================
		public override bool GetBool10()
		{
			return m_competition_is_locked;
		}

		//===============================================================
		public override bool GetBool11()
		{
			// Damage is served from the eleventh bool slot, not next to the other race options.
			return m_has_damage;
		}

	}
}
