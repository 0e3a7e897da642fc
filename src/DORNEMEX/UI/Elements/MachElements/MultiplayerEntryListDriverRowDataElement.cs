/*
 * Represents one row of a multiplayer entry list in one of three states: human driver, AI driver,
 * or blank placeholder. Constructors can create any state, and the three UpdateData overloads
 * switch an existing row between them in place, resetting unused fields to -1 or null. GetInt is
 * position, GetInt2 season points, GetInt3 start position and GetInt4 multiplayer index. GetBool
 * is verified, GetBool2 AI and GetBool3 chatting. Title is the user name, sub heading the lap time
 * and image the car number.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
	//######################################################################################
	public class MultiplayerEntryListDriverRowDataElement : AMachListDataElement
	{
		// members
		private	string	m_id;
		private	int		m_position;
		private	int		m_season_points;
		private	Sprite	m_car_num;
		private	string	m_user_name;
		private	bool	m_user_is_verified;
		private	bool	m_is_ai;
		private	string	m_lap_time;
		private	int		m_start_position;
		private	bool	m_is_chatting;
		/// <summary>
		/// The AI and blank constructors do not assign this, so such rows read 0 from GetInt4 until
		/// an UpdateData overload sets it.
		/// </summary>
		private	int		m_multiplayer_idx;

		//===============================================================
		public MultiplayerEntryListDriverRowDataElement( int position
		                                               , int season_points
		                                               , Sprite  car_num
		                                               , string user_name, bool is_verified
		                                               , string lap_time
		                                               , int start_position
		                                               , int mp_idx
		                                               , string id )
		{
			// The human constructor has no base call with flags, so its enabled, selectable and
			// visible state comes from the base default constructor. Chat starts off until
			// SetChat.
			m_position			= position;
			m_season_points		= season_points;
			m_car_num			= car_num;
			m_user_name			= user_name;
			m_user_is_verified	= is_verified;
			m_is_ai				= false;
			m_lap_time			= lap_time;
			m_start_position	= start_position;
			m_is_chatting		= false;
			m_multiplayer_idx	= mp_idx;
			m_id				= id;
		}

		//===============================================================
		public MultiplayerEntryListDriverRowDataElement( int position
		                                               , Sprite car_num, string user_name
		                                               , string id )
		{
			// The AI row overwrites the base flags directly: enabled, visible, not selectable.
			m_position			= position;
			m_season_points		= -1;
			m_car_num			= car_num;
			m_user_name			= user_name;
			m_user_is_verified	= false;
			m_is_ai				= true;
			m_lap_time			= null;
			m_start_position	= -1;
			m_is_chatting		= false;
			m_id        		= id;
			m_is_enabled			= true;
			m_is_selectable			= false;
			m_is_visible        	= true;
		}

		//===============================================================
		public MultiplayerEntryListDriverRowDataElement( string id, bool is_enabled = false, bool is_selectable = false, bool is_visible = true )
			:base( is_enabled, is_selectable, is_visible )
		{

			// Blank rows use -1 for numbers and null for text, and by default are not enabled, not
			// selectable and visible. They are marked as AI here.
			m_position			= -1;
			m_season_points		= -1;
			m_car_num			= null;
			m_user_name			= null;
			m_user_is_verified	= false;
			m_is_ai				= true;
			m_lap_time			= null;
			m_start_position	= -1;
			m_is_chatting		= false;
			m_id        		= id;
			// Marks the row as padding rather than a real entry.
			m_is_blank_line		= true;
		}

		//===============================================================
		public void SetPosition( int position, string id )
		{
			// Changes only the position and id; all other data stays as it was.
			m_position	= position;
			m_id        = id;
		}

		//===============================================================
		public void SetChat( bool is_chatting )
		{
			// No UpdateData overload touches the chat flag, so chat state survives switching a row
			// between states.
			m_is_chatting = is_chatting;
		}

		//===============================================================
		public void UpdateData( int position, int season_points
		                      , Sprite car_num, string user_name, bool is_verified
		                      , string lap_time, int start_position
		                      , int mp_idx )
		{
			// Turns any row into a human entry: enabled, selectable and no longer blank. The id,
			// visibility and chat flag are left as they were.
			m_position			= position;
			m_season_points		= season_points;
			m_car_num			= car_num;
			m_user_name			= user_name;
			m_user_is_verified	= is_verified;
			m_is_ai				= false;
			m_lap_time			= lap_time;
			m_start_position	= start_position;
			m_multiplayer_idx	= mp_idx;
			m_is_enabled			= true;
			m_is_selectable			= true;
		m_is_blank_line         = false;
		}

		//===============================================================
		public void UpdateData( string id )
		{
			// Turns the row blank and disabled. Unlike the blank constructor, it sets the AI flag
			// to false. Visibility is left unchanged.
			m_position			= -1;
			m_season_points		= -1;
			m_car_num			= null;
			m_user_name			= null;
			m_user_is_verified	= false;
			m_is_ai				= false;
			m_lap_time			= null;
			m_start_position	= -1;
			m_multiplayer_idx	= -1;
			m_id				= id;
			m_is_enabled			= false;
			m_is_selectable			= false;
		m_is_blank_line         = true;
		}

		//===============================================================
		public void UpdateData( int position, Sprite car_num, string user_name )
		{
			// Turns the row into an AI entry that is shown but cannot be selected. The id is kept.
			m_position			= position;
			m_season_points		= -1;
			m_car_num			= car_num;
			m_user_name			= user_name;
			m_user_is_verified	= false;
			m_is_ai				= true;
			m_lap_time			= null;
			m_start_position	= -1;
			m_multiplayer_idx	= -1;
			m_is_enabled			= true;
			m_is_selectable			= false;
            // An AI row updated here is not a blank line.
            m_is_blank_line         = false;
		}

		//===============================================================
		public override string GetId()
		{
			return m_id;
		}

		//===============================================================
		public override Sprite GetImage()
		{
			return m_car_num;
		}

		//===============================================================
		public override string GetTitle()
		{
			return m_user_name;
		}

		//===============================================================
		public override string GetSubHeading()
		{
			return m_lap_time;
		}

		//===============================================================
		public override int GetInt()
		{
			// -1 when the row is blank.
			return m_position;
		}

		//===============================================================
		public override int GetInt2()
		{
			// -1 for AI and blank rows.
			return m_season_points;
		}

		//===============================================================
		public override int GetInt3()
		{
			return m_start_position;
		}

		//===============================================================
		public override int GetInt4()
		{
			return m_multiplayer_idx;
		}

		//===============================================================
		public override bool GetBool()
		{
			return m_user_is_verified;
		}

		//===============================================================
		public override bool GetBool2()
		{
			return m_is_ai;
		}

		//===============================================================
		public override bool GetBool3()
		{
			return m_is_chatting;
		}

	}
}
