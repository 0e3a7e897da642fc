/*
 * Loads and holds the headshot, team logo and car number sprites for personas so UI code can fetch
 * them by persona. Setup reads a master map from an asset bundle and groups its entries by league.
 * LoadAssetsForLeague then opens each entry's bundle, reads the three sprites into a container
 * keyed by persona id, and releases the bundle, and UnloadAssets destroys those sprites and
 * empties the table. The Get methods read that table. Player-type ids instead get generated or
 * UI-provided images, and outside the game-project run mode a track-side warehouse supplies every
 * image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.Utility.AssetBundles;

//
//	ACHTUNG ACHTUNG ACHTUNG
//
//	ONLY USE THIS CODDE WITH GREAT CAUTION.  IF YOU RUN THE WRONG COMMANDS IN THE WRONG ORDER, THE GAME WILL
//	CRASH
//
//
//

/// ---------------------------------------------------------------------------
/// Name:  PersonaAssetWarehouse
/// Notes: Class for tracking/loading in all possible persona graphic assets
/// ---------------------------------------------------------------------------
public class PersonaAssetWarehouse : DORNEMEX.Types.Singleton<PersonaAssetWarehouse>
{
	private const string MASTER_MAP_ASSET	= "MasterPersonaAssetMap.asset";
	private const string PERSONA_BUNDLE_FOLDER = "PersonaAssets/";
	private const string MASTER_MAP_BUNDLE = PERSONA_BUNDLE_FOLDER + "MasterPersonaAssetMap.rab";

	/// <summary>
	/// LoadAssetsForLeague fills this and UnloadAssets empties it. Looking up an id whose league
	/// was never loaded throws KeyNotFoundException.
	/// </summary>
	private Dictionary<PersonaId, PersonaAssetContainer>				m_loaded_assets		= new Dictionary<PersonaId, PersonaAssetContainer>();
	/// <summary>
	/// Built by Setup: each league maps to the master map entries tagged with it, kept in map
	/// order.
	/// </summary>
	private Dictionary<LeagueType, List<PersonaAssetWarehouseInfo> >	m_warehouse			= new Dictionary<LeagueType, List<PersonaAssetWarehouseInfo>>();

	//
	//
	//
	public PersonaAssetWarehouse()
	{
	}

	//
	//
	//
	T get_abr_value<T>( AssetBundleRequest abr ) where T : class
	{
		// Gives null when the loaded asset is missing or is not a T, so a container can hold null
		// sprites.
		return abr.asset as T;
	}

	//
	//
	//
	IEnumerator instantiate_track_prefab( )
	{
		string name = "TrackPersonaAssetWarehouse";

		var req = DORNEMEXResources.LoadAsyncGameYearAgnostic( name );
		yield return req;

		UnityEngine.Object prefab = req.asset;

		// A missing prefab is only logged, and Setup still finishes.
		if( prefab == null )
		{
			DORNEMEX.Debug.Log.LogReportFormat( "AppManager: {0} is null", name );
		}
		else
		{
			GameObject instance		= GameObject.Instantiate( prefab ) as GameObject;
			instance.transform.SetParent( DORNEMEX.Globals.AppManager.GetAppManagerGameObject().transform );
		}
	}

	//
	//
	//
	public static IEnumerator Setup()
	{
		// In this mode no bundles are read and m_warehouse stays empty; only the track prefab is
		// created.
		if( !DORNEMEX.Globals.AppManager.AppRunModeIsGameProject() )
		{
			yield return Instance.instantiate_track_prefab();
			yield break;
		}

		// get master map of all possible persona assets across all leagues
		yield return AssetBundleManager.LoadBundleAsync( MASTER_MAP_BUNDLE );

		// The asset is requested only after the bundle load has finished yielding, because it is
		// read from that bundle.
		AssetBundleRequest abr = AssetBundleManager.GetAssetFromBundleAsync<MasterPersonaAssetMap>( MASTER_MAP_BUNDLE, MASTER_MAP_ASSET );
		yield return abr;
		MasterPersonaAssetMap map = abr.asset as MasterPersonaAssetMap;

		// put the requests into a table that is segregated by league type
		for( int i=0; i<map.map.Count; ++i )
		{
			if( !Instance.m_warehouse.ContainsKey( map.map[i].league ) )
			{
				Instance.m_warehouse.Add( map.map[i].league, new List<PersonaAssetWarehouseInfo>() );
			}

			Instance.m_warehouse[map.map[i].league].Add( map.map[i] );
		}

		// Once its entries are copied into m_warehouse the map is no longer read, so its bundle is
		// released and unused assets are purged.
		AssetBundleManager.UnloadBundle( MASTER_MAP_BUNDLE );
		yield return Resources.UnloadUnusedAssets();
	}

	//
	//
	//
	public static IEnumerator LoadAssetsForLeague( LeagueType league )
	{
		// Matches the early exit in Setup: in this mode there is no warehouse data to load.
		if( !DORNEMEX.Globals.AppManager.AppRunModeIsGameProject() )
		{
			yield break;
		}

		// Setup must have run and the league must appear in the master map, or the indexer throws
		// KeyNotFoundException.
		for( int i=0; i<Instance.m_warehouse[league].Count; ++i )
		{
			// load the bundle if necessary
			string bundle_name = PERSONA_BUNDLE_FOLDER + Instance.m_warehouse[league][i].bundleName;

			// Each entry's bundle is loaded, read for three sprites in turn, and released before
			// the next entry, so at most one persona bundle is open at a time.
			yield return AssetBundleManager.LoadBundleAsync( bundle_name );

			AssetBundleRequest abr = null;

			// load headshot
			abr = AssetBundleManager.GetAssetFromBundleAsync<Sprite>( bundle_name, Instance.m_warehouse[league][i].headshotName );
			yield return abr;

			Sprite headshot				= Instance.get_abr_value<Sprite>( abr );
            
			// load team logo
			abr = AssetBundleManager.GetAssetFromBundleAsync<Sprite>( bundle_name, Instance.m_warehouse[league][i].teamLogoName );
			yield return abr;

			Sprite team_logo			= Instance.get_abr_value<Sprite>( abr );
            
			// load car number
			abr = AssetBundleManager.GetAssetFromBundleAsync<Sprite>( bundle_name, Instance.m_warehouse[league][i].carNumberName );
			yield return abr;

			Sprite car_number			= Instance.get_abr_value<Sprite>( abr );
            
			// create container and store into table
			Instance.m_loaded_assets.Add( Instance.m_warehouse[league][i].id, new PersonaAssetContainer( headshot, team_logo, car_number ) );
	
			// unload the bundle (its no longer needed)
			AssetBundleManager.UnloadBundle( bundle_name );
		}

		yield return Resources.UnloadUnusedAssets();
	}

	//
	//
	//
	public static IEnumerator UnloadAssets()
	{
		var vals = Instance.m_loaded_assets.Values;

		foreach( var a in vals )
		{
			// Each container destroys its three sprite assets, so any sprite references handed out
			// earlier point to destroyed objects.
			a.Unload();
		}

		Instance.m_loaded_assets.Clear();
		yield return Resources.UnloadUnusedAssets();
	}

	//
	//
	//
	public static Sprite GetHeadshot( IPersona persona )
	{
		PersonaId personaId		= persona.assetId;

		if ( !DORNEMEX.Globals.AppManager.AppRunModeIsGameProject() )
		{
			return TrackPersonaAssetWarehouse.GetPersonaHeadshot();
		}

		// Custom and career player ids have no warehouse entry, so their headshot comes from the
		// career character snapshot.
		if ( personaId == PersonaId.CUSTOM_PLAYER_ID || personaId == PersonaId.CAREER_PERSONA_ID )
		{
			Sprite headshot		= DORNEMEX.GameState.CareerCharacterState.GetCharacterSnapshot();

			// When there is no snapshot, the UI's stock custom headshot is used.
			if( headshot == null)
			{
				headshot		= DORNEMEX.UI.UIAssetWarehouse.GetCustomHeadshot();
			}

			return headshot;
		}
		else
		{
			return Instance.m_loaded_assets[personaId].headshot;
		}
	}

	//
	//
	//
	public static Sprite GetTeamLogo( IPersona persona )
	{
		PersonaId personaId		= persona.assetId;

		if ( !DORNEMEX.Globals.AppManager.AppRunModeIsGameProject() )
		{
			return TrackPersonaAssetWarehouse.GetPersonaTeamLogo();
		}

		// no team logo for the career persona, as this code willll break because its not a part of the warehouse, and there's no reason
		// to support it, since the career personality can never race
		if ( personaId == PersonaId.CAREER_PERSONA_ID  )
		{
			return null;
		}
		else if ( personaId == PersonaId.CUSTOM_PLAYER_ID )
		{
			return DORNEMEX.UI.UIAssetWarehouse.GetCustomTeamLogo();
		}
		else
		{
			return Instance.m_loaded_assets[personaId].team_logo;
		}
	}

	//
	// Get one of the generated car number for custom players
	//
	static Sprite get_custom_car_number_image()
	{
		// The image depends on the current league: that league's paint kit definition gives a car
		// number id, and the small texture of that entry in the career car number list is
		// returned.
		LeagueType leagueType = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
		DORNEMEX.UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder.PaintKitDefinition paintKitDefinition = DORNEMEX.GameState.GSProxy.playerState.GetPaintKitDefinition( leagueType );
		ICareerCarNumberInfo cni = ( (IDataList<ICareerCarNumberInfo, CareerCarNumberId>) DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider().careerCarNumberList ).GetById( paintKitDefinition.car_number );
		return cni.numSmallTexture;
	}

	//
	//
	//
	public static Sprite GetCarNumberImage( IPersona persona )
	{
		PersonaId personaId = persona.assetId;

		if ( !DORNEMEX.Globals.AppManager.AppRunModeIsGameProject() )
		{
			return TrackPersonaAssetWarehouse.GetPersonaCarNumber();
		}

		// Return the generated car number image for custom players
		if ( personaId == PersonaId.CAREER_PERSONA_ID || personaId == PersonaId.CUSTOM_PLAYER_ID )
		{
			return get_custom_car_number_image();
		}
		else
		{
			return GetCarNumberImageByPersonaId( personaId );
		}
	}

	public static Sprite GetCarNumberImageByPersonaId( PersonaId id )
	{
		// This path also handles the multiplayer custom id, while the career id falls through to
		// the table lookup.
		if( id == PersonaId.CUSTOM_PLAYER_ID )
		{
			return get_custom_car_number_image();
		}
		else if (id == PersonaId.MULTIPLAYER_CUSTOM_PLAYER_ID)
		{
			return DORNEMEX.UI.UIAssetWarehouse.GetGenericCarNumberIcon();
		}
		else
		{
			return Instance.m_loaded_assets[id].car_number;
		}
	}

	/// <summary>
	/// Reads only the loaded table, with no run-mode check and no special case for player ids.
	/// </summary>
	public static Sprite GetHeadshotImageByPersonaId( PersonaId id )
	{
		return Instance.m_loaded_assets[id].headshot;
	}

	/// ---------------------------------------------------------------------------
	/// Name: PersonaAssetContainer
	/// Notes: helper class for keeping track of individual persona's loaded asset graphics
	/// ---------------------------------------------------------------------------
	class PersonaAssetContainer
	{
		/// <summary>
		/// Set once in the constructor. Any of the three can be null if the bundle lacked that
		/// sprite.
		/// </summary>
		private readonly Sprite m_headshot;
		private readonly Sprite m_team_logo;
		private readonly Sprite m_car_number;

		//
		//
		//
		public PersonaAssetContainer( Sprite _headshot, Sprite _team_logo, Sprite _car_number )
		{
			m_headshot		= _headshot;
			m_team_logo		= _team_logo;
			m_car_number	= _car_number;
		}

		//
		//
		//
		void unload_obj( UnityEngine.Object o )
		{
			// Passing true for allowDestroyingAssets lets DestroyImmediate destroy the sprites
			// even though they are assets and not scene objects.
			UnityEngine.Object.DestroyImmediate( o, true );
		}

		//
		//
		//
		public Sprite headshot
		{
			get
			{
				return m_headshot;
			}
		}
		
		//
		//
		//
		public Sprite team_logo
		{
			get
			{
				return m_team_logo;
			}
		}

		//
		//
		//
		public Sprite car_number
		{
			get
			{
				return m_car_number;
			}
		}

		//
		//
		//
		public void Unload()
		{
			unload_obj( m_headshot );
			unload_obj( m_team_logo );
			unload_obj( m_car_number );
		}
	}
}
