/*
 * Persona list for championship play in which the chosen player drivers come first, each wrapped
 * as a PlayerPersona with a custom persona id. All remaining league personas follow in their
 * league order. Each call to UpdatePlayerSelection rebuilds the whole list from the league data
 * and replaces the stored one.
 */
using DORNEMEX;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.GameState;

public class ChampionshipPersonaList : SimplePersonaList
{
	/// <summary>
	/// Leaves the list unset, so UpdatePlayerSelection has to be called before the list is read.
	/// </summary>
	public ChampionshipPersonaList() : base( null ) {}

	public ChampionshipPersonaList( PersonaId base_persona_id ) : base( null )
	{
		UpdatePlayerSelection( new PersonaId[] { base_persona_id } );
	}

	/// <summary>
	/// Linear search giving the first index of id in l, or -1 when it is absent.
	/// </summary>
	private static int find_persona_id( PersonaId[] l, PersonaId id )
	{
		for( int i = 0; i < l.Length; ++i )
		{
			if( l[ i ] == id ) return i;
		}

		return -1;
	}

	/// <summary>
	/// Example: base ids [X] and league personas [A, X, B] give [PlayerPersona(custom id 0,
	/// wrapping X), A, B]. A base id equal to CUSTOM_PLAYER_ID wraps a new CustomPlayerPersona,
	/// which reads the driver state at that moment.
	/// </summary>
	private static void update_persona_list( List< IPersona > dst, PersonaId[] base_persona_id )
	{
		dst.Clear();

		var pl = GameDataManager.GetLeagueData().personaList;
		for( int i = 0; i < base_persona_id.Length; ++i )
		{
			PersonaId pid = base_persona_id[ i ];

			IPersona original_persona;
			if( pid == PersonaId.CUSTOM_PLAYER_ID )
			{
				original_persona = new CustomPlayerPersona();
			}
			else
			{
				original_persona = pl.GetById( pid );
			}
			dst.Add( new PlayerPersona( GetPlayerPersonaId( i ), i, original_persona ) );
		}

		// Now add the *other* personae in the original order.
		//
		for( int i = 0; i < pl.Count; ++i )
		{
			IPersona o = pl[ i ];

			int id = find_persona_id( base_persona_id, o.id );
			if( id != -1 ) continue;

			dst.Add( o );
		}
	}

	private static List< IPersona > make_persona_list( PersonaId[] base_persona_ids )
	{
		List< IPersona > retval = new List< IPersona >();

		update_persona_list( retval, base_persona_ids );

		return retval;
	}

	// Only the player driver base IDs may be replaced.
	//
	public void UpdatePlayerSelection( PersonaId[] base_persona_ids )
	{
		SetList( make_persona_list( base_persona_ids ) );
	}

	private void on_league_change( PersonaId[] base_persona_ids )
	{
		SetList( make_persona_list( base_persona_ids ) );
	}

	/// <summary>
	/// player_idx must be a valid index into PersonaId.CustomPersonaIds.
	/// </summary>
	public static PersonaId GetPlayerPersonaId( int player_idx )
	{
		return PersonaId.CustomPersonaIds[ player_idx ];
	}
}
