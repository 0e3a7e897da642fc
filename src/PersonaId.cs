/*
 * String-backed persona identifiers. It defines fixed ids for player slots and an invalid marker,
 * plus forty numbered custom persona ids, and its static helpers classify an id by comparing it
 * against these.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class PersonaId : BaseIdType<string, PersonaId>
{
	public static readonly PersonaId CUSTOM_PLAYER_ID = new PersonaId("CUSTOM_PLAYER_PERSONA");
    public static readonly PersonaId MULTIPLAYER_CUSTOM_PLAYER_ID = new PersonaId("MULTIPLAYER_CUSTOM_PLAYER_PERSONA");
	public static readonly PersonaId CAREER_PERSONA_ID = new PersonaId("CAREER_PERSONA");
	public static readonly PersonaId INVALID_PERSONA_ID = new PersonaId("INVALID");
	public static readonly List<PersonaId> CustomPersonaIds = new List<PersonaId> ( 40 );

	static PersonaId()
	{
		// Capacity is exactly 40 here, so the loop creates PERSONA_ID_000 through PERSONA_ID_039.
		// The 000 format pads numbers, for example 7 becomes PERSONA_ID_007.
		for ( int i = 0; i < CustomPersonaIds.Capacity; ++i )
		{
			CustomPersonaIds.Add( new PersonaId( string.Format( "PERSONA_ID_{0:000}", i ) ) );
		}
	}

	public PersonaId()
	{
	}

	private PersonaId( string val ) : base( val )
	{
	}

	public static bool IsValid( PersonaId p )
	{
		return ( ( p != null ) && ( p != INVALID_PERSONA_ID ) );
	}

	public static bool IsCustomPersonaId ( PersonaId p)
	{
		if (p == MULTIPLAYER_CUSTOM_PLAYER_ID)
		{
			return true;
		}
		if ( p == CUSTOM_PLAYER_ID )
			return true;
		for (int i = 0; i < CustomPersonaIds.Count; ++i )
		{
			if ( CustomPersonaIds[i] == p )
				return true;
		}
		return false;
	}

	/// <summary>
	/// The career id counts as a player id but not as a custom one.
	/// </summary>
	public static bool IsPlayerPersonaId ( PersonaId p )
	{
		if ( p == CAREER_PERSONA_ID )
			return true;
		else
			return IsCustomPersonaId( p );
	}
}
