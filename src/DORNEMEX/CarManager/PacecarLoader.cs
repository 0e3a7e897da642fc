/*
 * Loads the pacecar prefab from an asset bundle inside a coroutine and then creates named copies
 * of it on request. LoadAssets must run to completion, which isDoneLoading reports, before
 * MakeShell is called, because m_shell stays null until the asset request finishes.
 */
using DORNEMEX.Utility.AssetBundles;
using System.Collections;
using UnityEngine;

namespace DORNEMEX.CarManager
{
    public class PacecarLoader
    {
        const string PACECAR_BUNDLE = "pacecar.rab";
        const string PACECAR_PREFAB = "Pacecar_Prefab";

        GameObject m_shell;
        bool m_done_loading = false;

        public PacecarLoader() { }

        public IEnumerator LoadAssets()
        {
            Globals.LoadingIndicator.PushLoad( "Pacecar Loader" );

            yield return AssetBundleManager.LoadBundleAsync( PACECAR_BUNDLE );
            AssetBundleRequest ab_req = AssetBundleManager.GetAssetFromBundleAsync<GameObject>( PACECAR_BUNDLE, PACECAR_PREFAB );
            yield return ab_req;
            m_shell = (GameObject)ab_req.asset;
            // The bundle is unloaded only after the prefab reference has been taken from the
            // finished request.
            AssetBundleManager.UnloadBundle( PACECAR_BUNDLE );

            // The done flag is set before the loading indicator entry is popped, so both change in
            // the same frame.
            m_done_loading = true;
            Globals.LoadingIndicator.PopLoad( "Pacecar Loader" );
        }

        public bool isDoneLoading() { return m_done_loading; }

        public GameObject MakeShell()
        {
            GameObject obj = GameObject.Instantiate( m_shell );
            obj.name = "Pacecar";
            return obj;
        }
    }
}
