using System.Collections.Generic;

namespace DORNEMEX
{
	/// ---------------------------------------------------------------------------
	/// Name: PersonaUtil
	/// Notes: helper structure for performing common operations on persona asset graphics data
	/// ---------------------------------------------------------------------------
	public static class PersonaUtil
	{
		//
		// Returns true if a and b exclusive in character/order as participants
		// 
		public static bool PersonasAreExclusive( IPersona a, IPersona b )
		{
			// Player personas should be able to share stars
			if( PersonaId.IsPlayerPersonaId(a.assetId) || PersonaId.IsPlayerPersonaId(b.assetId) )
				return false;

			// Compares strings, so "7" and "07" do not clash.
			bool res			= ( a.carNumberString == b.carNumberString );
			return res;
		}

		public static bool PersonaIsUnlocked( IPersona p )
		{
			// Every persona counts as unlocked outside game project mode.
			if( !DORNEMEX.Globals.AppManager.AppRunModeIsGameProject() )
			{
				return true;
			}

			// A null or empty key means the persona is always unlocked; only keyed personas query
			// DLC under "Persona".
			if ( p.unlockKey != null && ( p.unlockKey != string.Empty ) )
			{
				return DLCUnlockManager.Instance.IsUnlocked( "Persona", p.unlockKey );
			}
			else
			{
				return true;
			}
		}

		public static List<IPersona> FilterLockedPersonas( List<IPersona> src )
		{
			// src.Count is an upper bound for the result; source order is kept.
			List<IPersona> personas = new List<IPersona>( src.Count );

			foreach( IPersona persona in src )
			{
				if( PersonaIsUnlocked( persona ) )
				{
					personas.Add( persona );
				}
			}

			return personas;
		}

		public static List<IPersona> FilterLockedPersonas( IPersonaList src )
		{
			List<IPersona> personas = new List<IPersona>( src.Count );

			foreach( IPersona persona in src )
			{
				if( PersonaIsUnlocked( persona ) )
				{
					personas.Add( persona );
				}
			}

			return personas;
		}
	}
}
