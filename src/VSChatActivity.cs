/*
 * Shows which network players are talking in voice chat, using as many rows as there are
 * VoiceChatRow0, VoiceChatRow1 and so on children. Awake takes a one-time snapshot of the
 * connection's users. Update stays idle when no net game model or connection existed at that
 * point. Each frame it reads per-user activity flags, updates an ordered talker list on each
 * user's start or stop, and redraws the rows only when that list changed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using TMPro;
using DORNEMEX;
using DORNEMEX.GameState;
using System;

public class VSChatActivity : MonoBehaviour
{
	private class UserInfo
	{
		// This is the same ID used by the CryptoDLL
		public int mpidx;
		/// <summary>
		/// Per-user state kept from the Awake snapshot; was_talking stores last frame's state so
		/// update_talkers reacts only to changes.
		/// </summary>
		public string name;
		public bool is_verified;
		public bool was_talking;

		public UserInfo( INetUser u )
		{
			mpidx = u.mpIdx;
			name = u.name;
			is_verified = u.isVerifiedUser;
			was_talking = false;
		}
	}

	private class DisplayRow
	{
		GameObject m_row;
		TextMeshProUGUI m_text;
		UserInfo owner;

		public DisplayRow( GameObject row )
		{
			m_row = row;
			m_text = VSUtil.FindChildComponent<TextMeshProUGUI>( m_row, "Text" );
			owner = null;
			m_row.SetActive( false );
		}

		/// <summary>
		/// Skips work when the same user is set again. A null user hides the row; any other user
		/// shows the row with that user's name.
		/// </summary>
		public void Set( UserInfo u )
		{
			if ( u == owner )
				return;

			owner = u;
			if ( owner == null )
			{
				m_row.SetActive( false );
				return;
			}

			m_text.text = owner.name;
			m_row.SetActive( true );
		}
	}

	CryptoDLL.ChatActivity m_activity;
	List<DisplayRow> m_display;
	List<UserInfo> m_user;
	List<UserInfo> m_talker;

	static bool should_be_enabled_on_this_platform()
	{
		// We may deviate by platform later.
		return true;
	}

	/// <summary>
	/// Probes names upward from VoiceChatRow0 and stops at the first missing one, so a gap in the
	/// numbering hides every row after it.
	/// </summary>
	static List<DisplayRow> init_display_rows( GameObject parent )
	{
		List<DisplayRow> d = new List<DisplayRow>();
		int i = 0;
		for ( ;; )
		{
			var name = string.Format( "VoiceChatRow{0}", i );
			var row = VSUtil.FindOptionalChildComponent<Transform>( parent, name );
			if ( row == null)
				break;

			d.Add( new DisplayRow( row.gameObject ) );
			i++;
		}
		return d;
	}

	/// <summary>
	/// Returns null when the platform check fails or there is no net game model or connection;
	/// should_be_active treats null as inactive for the object's lifetime.
	/// </summary>
	static List<UserInfo> init_user_info()
	{
		if (!should_be_enabled_on_this_platform())
			return null;
		
		var gsm = DORNEMEX.GameState.GSProxy.gameState.GetNetGameModel();
		if ( gsm == null )
			return null;

		var conn = gsm.Connection();
		if ( conn == null )
			return null;

		var users = conn.GetUsers();
		var info = new List<UserInfo>( users.Count );
		for ( int i = 0; i < users.Count; i++ )
		{
			info.Add( new UserInfo( users[i] ) );
		}
		return info;
	}

	bool should_be_active()
	{
		return m_user != null;
	}

	void add_talker( UserInfo u )
	{
		m_talker.Add( u );
	}

	/// <summary>
	/// Matches on mpidx and removes only the first entry found.
	/// </summary>
	void remove_talker( UserInfo u )
	{
		for ( int i = 0; i < m_talker.Count; i++ )
		{
			if ( m_talker[i].mpidx != u.mpidx )
				continue;
			m_talker.RemoveAt( i );
			break;
		}
	}

	/// <summary>
	/// Indexes the activity array by each user's mpidx and reports whether anyone started or
	/// stopped talking. New talkers go to the end of m_talker.
	/// </summary>
	bool update_talkers()
	{
		bool chg = false;
		for ( int i = 0; i < m_user.Count; i++ )
		{
			var u = m_user[i];
			var isTalking = ( m_activity.activity[u.mpidx] != 0 );
			if ( u.was_talking == isTalking )
				continue;
			u.was_talking = isTalking;
			if ( isTalking )
				add_talker( u );
			else
				remove_talker( u );
			chg = true;
		}
		return chg;
	}

	/// <summary>
	/// Reads from the end of m_talker, so row 0 shows the most recent talker. For example, with
	/// talkers A, B and C and two rows, row 0 gets C, row 1 gets B, and A is not shown.
	/// </summary>
	UserInfo get_talker( int idx )
	{
		if ( idx >= m_talker.Count )
			return null;
		return m_talker[m_talker.Count - 1 - idx];
	}

	void update_display_rows()
	{
		for ( int i = 0; i < m_display.Count; i++ )
		{
			m_display[i].Set( get_talker( i ) );
		}
	}

	/// <summary>
	/// If the activity read fails, every flag is cleared, so on the next update_talkers anyone
	/// marked as talking is removed.
	/// </summary>
	void update_chat_activity()
	{
		if ( !CryptoDLL.GetChatActivity( m_activity ) )
		{
			// No-op for people that aren't connected via voice chat services.
			for ( int i = 0; i < m_activity.activity.Length; i++ )
			{
				m_activity.activity[i] = 0;
			}
		}
	}

	void update_chat_display()
	{
		update_chat_activity();
		if ( update_talkers() )
			update_display_rows();
	}

	void Awake()
	{
		m_activity = new CryptoDLL.ChatActivity();
		m_display = init_display_rows( this.gameObject );
		m_talker = new List<UserInfo>();
		m_user = init_user_info();
		update_display_rows(); 
	}

	void Update()
	{
		if ( !should_be_active() )
			return;

		update_chat_display();
	}
}
