/*
 * Loads the scenarios of one pack from JSON files on disk and keeps each as a DORNEMEXScenario
 * component with an unlocked flag. LoadPackScenarios creates one GameObject for each file it can
 * read, under the given parent. The IScenarioPack members then index into that loaded list, and
 * UnloadPackScenarios destroys the objects. Pack metadata is read directly from the configuration
 * passed to the constructor.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using DORNEMEX;
using UnityEngine;

/// ---------------------------------------------------------------------------
/// Name:  ScenarioPack
/// Notes: Heavy weight manager class for pack scenarios
/// ---------------------------------------------------------------------------
public class ScenarioPack : IScenarioPack, IIdResourceType<ScenarioPackId>
{
	private ScenarioPackConfiguration m_cfg;
	private List<ScenarioDefinition> m_scenarios;

	//
	//
	//
	public ScenarioPack( ScenarioPackConfiguration config )
	{
		m_scenarios = new List<ScenarioDefinition>();
		m_cfg = config;
	}

	//
	//
	//
	public IEnumerator LoadPackScenarios( Transform parent_xf )
	{
		m_scenarios.Clear();

		for( int i=0; i< m_cfg.scenario_paths.Count; ++i )
		{
			// Example: with asset_bundle_path "Packs" and scenario path "intro", the file read is
			// "Packs" joined by the platform separator to "intro.scenario".
			string temp_string = m_cfg.scenario_paths[ i ] + ".scenario";
			
			string thisPath = m_cfg.asset_bundle_path;
			thisPath = System.IO.Path.Combine( thisPath, temp_string );
			if ( Util.ThisPlatformDoesNotLikeForwardSlashesInPathsForFileLib() )
			{
				thisPath = thisPath.Replace( '/', '\\' );
			}

			string label		= string.Format( "ScenarioPack: Scenario pack {0} at {1} tried loading {2}, but file couldn't be found!", m_cfg.pack_name, m_cfg.asset_bundle_path, thisPath );

			// A missing file is logged and skipped, so later scenarios still load.
			if ( !System.IO.File.Exists( thisPath ) )
			{
				Debug.LogError( label );
				continue;
			}
			string json			= System.IO.File.ReadAllText( thisPath );
			
			DORNEMEXScenario file;
            DORNEMEXScenario.SerializedData sr = JsonConvert.DeserializeObject<DORNEMEXScenario.SerializedData>( json );

			// Files that deserialize to null, or whose data Set rejects, are skipped like missing
			// files. List indexes can therefore differ from scenario_paths indexes.
			if ( sr == null )
			{
				continue;
			
			}

			GameObject go = new GameObject( "qbaz", typeof( DORNEMEXScenario ) );
			go.transform.SetParent( parent_xf );

			ISerializableScenarioObject sso = go.GetComponent<DORNEMEXScenario>();
			if( !sso.Set( sr ) )
			{
				continue;
			}
			
			file = go.GetComponent<DORNEMEXScenario>();

			ScenarioDefinition d = new ScenarioDefinition();
			d.scenario = file;
			// Every scenario that loads starts out unlocked.
			d.unlocked = true;

			m_scenarios.Add( d );
		}

		// The whole load runs before the coroutine's first step returns; nothing yields partway
		// through.
		yield break;
	}

	//
	//
	//
	public IEnumerator UnloadPackScenarios()
	{
		for( int i=0; i< m_scenarios.Count; ++i )
		{
			// Unity defers Object.Destroy to the end of the frame, so these objects still exist
			// when UnloadUnusedAssets is requested.
			MonoBehaviour.Destroy( m_scenarios[i].scenario.gameObject );
		}

		m_scenarios.Clear();
		yield return Resources.UnloadUnusedAssets();
	}

	//
	//
	//
	public int displayOrder
	{
		get
		{
			return m_cfg.display_order;
		}
	}

	//
	//
	//
	public Sprite packIcon
	{
		get
		{
			return m_cfg.icon;
		}
	}

	//
	//
	//
	public string packName
	{
		get
		{
			return m_cfg.pack_name;
		}
	}

	//
	//
	//
	public ScenarioSet scenarioSet
	{
		get
		{
			return m_cfg.set;
		}
	}

	//
	//
	//
	public bool isSponsored
	{
		get
		{
			return m_cfg.is_sponsored;
		}
	}

	//
	//
	//
	public ScenarioPackId id
	{
		get
		{
			return m_cfg.id;
		}
	}

	//
	//
	//
	int IScenarioPack.GetNumberOfScenarios()
	{
		return m_scenarios.Count;
	}

	//
	//
	//
	DORNEMEXScenario IScenarioPack.GetScenario( int idx )
	{
		// idx indexes the loaded list, not the pack's path list, and an out-of-range value throws
		// ArgumentOutOfRangeException.
		return m_scenarios[idx].scenario;
	}

	//
	//
	//
	void IScenarioPack.UnlockScenario( int idx )
	{
		m_scenarios[idx].unlocked = true;
	}

	//
	//
	//
	bool IScenarioPack.IsScenarioUnlocked( int idx )
	{
		return m_scenarios[idx].unlocked;
	}
}
