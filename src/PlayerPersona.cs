using UnityEngine;

/// ---------------------------------------------------------------------------
/// Name: PlayerPersona
/// Notes: special wrapper class for clients that desire an object that represents
///        a human player and not an AI.  this was written because characters for
///        players can be customized heavily at the GSDK level, which broadens the
///        amount of elements the base persona has.  This allows clients to grab
///        IPersona interface compatible objects for just the core information, and
///        also serves as a proxy for more specialized player properties.
/// ---------------------------------------------------------------------------
public class PlayerPersona : IPersona, IIdResourceType<PersonaId>
{
	public struct PlayerPersonaConfig
	{
		public IPersona base_persona;
		public int player_idx;
		public string handle;
		public bool is_verified_player;
	}

	private PersonaId m_id;
	private PlayerPersonaConfig m_cfg;
	
	//
	//
	//
	public PlayerPersona( PersonaId id, int player_idx, IPersona base_persona )
	{
		init( id, make_player_config( player_idx, base_persona ) );
	}

	//
	//
	//
	public PlayerPersona( PersonaId id, PlayerPersonaConfig config )
	{
		init( id, config );
	}
	
	//
	//
	//
	static PlayerPersonaConfig make_player_config( int player_idx, IPersona base_persona )
	{
		// A null handle makes driverName fall back to the name of player_idx, looked up on every
		// read.
		PlayerPersonaConfig cfg;
		cfg.base_persona			= base_persona;
		cfg.handle					= null;
		cfg.player_idx				= player_idx;
		cfg.is_verified_player		= false;

		return cfg;
	}

	//
	//
	//
	void init( PersonaId id, PlayerPersonaConfig cfg )
	{
		m_id		= id;
		m_cfg		= cfg;
	}

	//
	//
	//
	string safe_get_handle()
	{
		if ( m_cfg.handle != null )
		{
			return m_cfg.handle;
		}

		return DORNEMEX.GameState.GSProxy.GetPlayerName( m_cfg.player_idx );
	}

	//
	//
	//
	public PersonaId id
	{
		get
		{
			return m_id;
		}
	}
	
	//
	//
	//
	public string driverName
	{
		get
		{
			return safe_get_handle();
		}
	}
	
	//
	//
	//
	public string firstName
	{
		get
		{
			// Empty first name and handle as last name, so a display built from both parts shows
			// only the handle.
			return string.Empty;
		}
	}
	
	//
	//
	//
	public string lastName
	{
		get
		{
			return safe_get_handle();
		}
	}
	
	//
	//
	//
	public string unlockKey
	{
		get
		{
			// Null key makes PersonaIsUnlocked always return true for player personas.
			return null;
		}
	}

	//
	//
	//
	public string homeTown
	{
		get
		{
			// This and the following traits come from base_persona, so a null base_persona throws
			// on each read.
			return m_cfg.base_persona.homeTown;
		}
	}
	
	//
	//
	//
	public string twitterHandle
	{
		get
		{
			return m_cfg.base_persona.twitterHandle;
		}
	}
	
	//
	//
	//
	public int carNumber
	{
		get
		{
			return m_cfg.base_persona.carNumber;
		}
	}
	
	//
	//
	//
	public string carNumberString
	{
		get
		{
			return m_cfg.base_persona.carNumberString;
		}
	}
	
	//
	//
	//
	public string starDriverAssetName
	{
		get
		{
			return m_cfg.base_persona.starDriverAssetName;
		}
	}
	
	//
	//
	//
	public TextAsset characterPreset
	{
		get
		{
			return m_cfg.base_persona.characterPreset;
		}
	}
	
	//
	//
	//
	public AISkill aiSkill
	{
		get
		{
			return m_cfg.base_persona.aiSkill;
		}
	}
	
	//
	//
	//
	public PersonaId assetId
	{
		get
		{
			// Returns the base persona's id, not m_id, so art lookups and exclusivity checks treat
			// the player as the base persona.
			return m_cfg.base_persona.id;
		}
	}

	//
	//
	//
	public bool isVerifiedPlayer
	{
		get
		{
			return m_cfg.is_verified_player;
		}
	}
}
