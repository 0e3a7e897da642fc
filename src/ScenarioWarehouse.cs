/*
 * Loads challenge scenario packs from AssetBundles into a list held by the singleton and serves
 * them by index. The LoadAllScenarios coroutine first loads the built-in free packs, each possibly
 * led by a marketing scenario from StreamingAssets. It then loads each challenges DLC bundle whose
 * pack id is not yet present, building a ScenarioPack from every bundle's ScenarioPackInfo.
 * UnloadAllScenarios tears the packs down, and LoadDLC rebuilds the list only when packs were
 * already loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX;
using DORNEMEX.Game;
using System.Linq;
using DORNEMEX.Utility.AssetBundles;
using System.IO;
using DORNEMEX.Types;


public class ScenarioWarehouse : Singleton<ScenarioWarehouse>, IDLCLoadable {

    const string DEFAULT_SCENARIO_PATH = "Scenarios/";
    const string SCENARIO_PACK_ASSET = "ScenarioPackInfo";
    const string PARENT_GAMEOBJECT = "Scenarios";

    List<ScenarioPack> m_packs;
    /// <summary>
    /// Set by LoadAllScenarios when the marketing scenario file is found; nothing in this class
    /// resets it.
    /// </summary>
    bool m_marketing_scenario_exists;   // The Marketing scenario loads from streaming assets, not AssetBundles

    /// <summary>
    /// This pack is tagged Standard; the others in the list are FreeUpdate.
    /// </summary>
    static string scenario_pack_with_challenges = DEFAULT_SCENARIO_PATH + "DORNEMEXDefaultScenarioPack.rab"; 
    /// <summary>
    /// Index 0 must stay the default pack: the load gate checks it first, and it becomes the first
    /// pack in the list that GetDefaultPack reads.
    /// </summary>
    static string[] free_scenario_packs = new string[] {
        scenario_pack_with_challenges,
        DEFAULT_SCENARIO_PATH + "challenge_septfree.rab",
        DEFAULT_SCENARIO_PATH + "challenge_octofree.rab",
        DEFAULT_SCENARIO_PATH + "challenge_novefree.rab",
        DEFAULT_SCENARIO_PATH + "challenge_decefree.rab",
	};

	/// <summary>
	/// Registers with DLCManager so LoadDLC can be called on it; no packs are loaded until
	/// LoadAllScenarios runs.
	/// </summary>
	public ScenarioWarehouse() {
        m_packs = new List<ScenarioPack>();
        DLCManager.AddDLCLoadable( this );
    }

    public static IEnumerator LoadAllScenarios() {
        // Reuses an existing Scenarios object, or creates one that is made persistent and
        // deactivated; its transform is passed to every pack load.
        GameObject parent_go = GameObject.Find(PARENT_GAMEOBJECT);
        if (parent_go == null) {
            parent_go = new GameObject(PARENT_GAMEOBJECT);
            DORNEMEX.Types.MonoPersister.MakePersistent( parent_go );
            parent_go.SetActive( false );
        }
        Transform parent_xf = parent_go.transform;

        // Only load the free packs if the one bundle we *should* have still exists...
        if (AssetBundleManager.AssetBundleExists( free_scenario_packs[ 0 ] ))
        {
            for ( int pack_num = 0; pack_num < free_scenario_packs.Length; ++pack_num )
            {
                if ( AssetBundleManager.AssetBundleExists( free_scenario_packs[ pack_num ] ) )
                {
                    // The bundle is loaded, its ScenarioPackInfo read and its scenarios loaded
                    // before the bundle is unloaded; each yield waits for the previous step.
                    yield return AssetBundleManager.LoadBundleAsync( free_scenario_packs[ pack_num ] );
                    AssetBundleRequest abr = AssetBundleManager.GetAssetFromBundleAsync<ScenarioPackInfo>( free_scenario_packs[ pack_num ], SCENARIO_PACK_ASSET );
                    yield return abr;

                    ScenarioPackInfo pack_info = abr.asset as ScenarioPackInfo;

                    // ScenarioPack Loading: look for our Marketing scenario. 
                    // It has to be loaded from StreamingAssets, and is put at the front of the pack.
                    string marketing_scenario_path = Path.Combine( Path.Combine( PlatformStreamingAssetsHelper.GetPath( PlatformStreamingAssetsHelper.Location.Common ), PARENT_GAMEOBJECT ), "MarketingScenario" );
                    // The file is checked with its .scenario extension but inserted without it.
                    // The check runs for every free pack loaded, so each one gets the scenario at
                    // index 0.
                    if ( File.Exists( marketing_scenario_path + ".scenario" ) )
                    {
                        pack_info.scenarioPaths.Insert( 0, marketing_scenario_path);
                        Instance.m_marketing_scenario_exists = true;
                    }

                    ScenarioPackConfiguration free_pack_config = new ScenarioPackConfiguration();
                    free_pack_config.id = pack_info.id;
                    free_pack_config.asset_bundle_path = Path.Combine( PlatformStreamingAssetsHelper.GetPath( PlatformStreamingAssetsHelper.Location.Common ), PARENT_GAMEOBJECT );
                    free_pack_config.display_order = pack_info.displayOrder;
                    free_pack_config.icon = pack_info.icon;
                    free_pack_config.pack_name = pack_info.packName;
                    // Only the default pack, matched by exact path string, is Standard; the rest
                    // are FreeUpdate.
                    free_pack_config.set = free_scenario_packs[ pack_num ] == scenario_pack_with_challenges ? ScenarioSet.Standard : ScenarioSet.FreeUpdate;
                    free_pack_config.is_sponsored = pack_info.isSponsored;
                    free_pack_config.scenario_paths = pack_info.scenarioPaths;

                    ScenarioPack free_pack = new ScenarioPack( free_pack_config );
                    yield return free_pack.LoadPackScenarios( parent_xf );
                    
                    Instance.m_packs.Add( free_pack );

                    AssetBundleManager.UnloadBundle( free_scenario_packs[ pack_num ] );
                }
            }
        }

        DLCManager.AssetBundleData[] bundles = DLCManager.GetAllAssetBundleData( DLCType.CHALLENGES );
        for ( int i = 0; i < bundles.Length; ++i )
        {
            yield return AssetBundleManager.LoadBundleAsyncExplicitPath( bundles[ i ].bundle , bundles[i].path);
            AssetBundleRequest abr = AssetBundleManager.GetAssetFromBundleAsync<ScenarioPackInfo>( bundles[ i ].bundle, SCENARIO_PACK_ASSET );
            yield return abr;

            ScenarioPackInfo pack_info = abr.asset as ScenarioPackInfo;

            // If this pack already exists... skip the generation process.
            if ( Instance.m_packs.FindIndex( x => x.id == pack_info.id ) != -1 )
                continue;

            ScenarioPackConfiguration config = new ScenarioPackConfiguration();
            config.id = pack_info.id;
            config.asset_bundle_path = bundles[i].path;
            config.display_order = pack_info.displayOrder;
            config.icon = pack_info.icon;
            config.pack_name = pack_info.packName;
            config.set = ScenarioSet.DLC;
            config.is_sponsored = pack_info.isSponsored;
            config.scenario_paths = pack_info.scenarioPaths;

            ScenarioPack pack = new ScenarioPack( config );
            yield return pack.LoadPackScenarios( parent_xf );
            Instance.m_packs.Add( pack );

            AssetBundleManager.UnloadBundle( bundles[ i ].bundle );
        }
        // Releases assets left unreferenced once the bundles are unloaded.
        yield return Resources.UnloadUnusedAssets();
    }

    public static IEnumerator UnloadAllScenarios() {
        // Each pack's unload is awaited in order before the list is emptied.
        for ( int i = 0; i < Instance.m_packs.Count; ++i )
            yield return Instance.m_packs[ i ].UnloadPackScenarios();
        Instance.m_packs.Clear();
        yield return Resources.UnloadUnusedAssets();
    }

    // IDLCLoadable
    public IEnumerator LoadDLC()
    {
        // Does nothing before the first load, since LoadAllScenarios will pick up the DLC then.
        // Otherwise the list is emptied and fully reloaded, free packs included.
        if ( m_packs.Count > 0 )
        {
            m_packs.Clear();
            yield return Resources.UnloadUnusedAssets();
            yield return LoadAllScenarios();
        }
    }

    public static int GetNumScenarioPacks() {
        return Instance.m_packs.Count;
    }

    public static IScenarioPack GetScenarioPack( int idx ) {
        return Instance.m_packs[ idx ];
    }

    /// <summary>
    /// Returns the first pack added, which is the default free pack whenever its bundle exists;
    /// with no packs, the List indexer throws ArgumentOutOfRangeException.
    /// </summary>
    public static IScenarioPack GetDefaultPack() {
        return Instance.m_packs[ 0 ];
    }

    public static bool MarketingScenarioExists()
    {
        // Reads the flag only when isInstantiated is true; otherwise it returns false.
        return isInstantiated && Instance.m_marketing_scenario_exists;
    }
}
