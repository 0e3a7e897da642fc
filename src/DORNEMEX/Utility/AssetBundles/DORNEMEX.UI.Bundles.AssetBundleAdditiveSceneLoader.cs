using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.SceneManagement;
using DORNEMEX.Types;
using DORNEMEX.UI;
using DORNEMEX.Utility.AssetBundles;
using DORNEMEX.TrackSupport;

namespace DORNEMEX.Utility.AssetBundles
{
    /// <summary>
    /// Loads a scene from an asset bundle additively, and blocks race messages until that load is
    /// done.
    /// </summary>
    public class AssetBundleAdditiveSceneLoader : MonoBehaviour, IMGIRaceMessageRelayRestrictor
	{
        [Serializable]
        public class ABSL_Event : UnityEvent<string, string> {};

        public string sceneBundle;
        public string sceneName;
        public ABSL_Event onFinishedLoading;
        public ABSL_Event onImmediatelyAfterLoadScene;

        [SerializeField]
        // DO NOT EXPOSE THIS WITH A PUBLIC METHOD
        private bool m_keepResident = false;

        // Return true if we are to act as a message relayer
        private bool m_is_loaded = false;
        /// <summary>
        /// False until loading ends, so race messages stay blocked while the scene loads.
        /// </summary>
        private bool is_sane() { return m_is_loaded;  }

        IEnumerator Start()
        {
            Globals.LoadingIndicator.PushLoad("Bundle Loader");

            // Delay restriction release until after LoadingIndicator pause has popped, so we get any attendent
            // virtual methods, but use `is_sane` as a safety to let us exit if the scene is destroyed later
            DORNEMEXRaceMessageRelayer.TryAddRestrictor(this);

            float time_start = Time.realtimeSinceStartup;
            {
                bool need_to_load = true;
                if( m_keepResident && AssetBundleManager.IsBundleLoaded(sceneBundle) )
                {
                    need_to_load = false;
                }

                if( need_to_load )
                {
                    if (AssetBundleManager.IsVerboseToLog())
                    {
                        Cprint.bundleloader("Bundle Scene {0} - Loading Bundle {1} - time {2}", sceneName, sceneBundle,
                            (Time.realtimeSinceStartup - time_start));
                    }
                    yield return AssetBundleManager.LoadBundleAsync(sceneBundle);
                }
            }

            // The bundle has to be loaded before Unity can find a scene that lives in it.
            yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

            // Runs before the bundle is unloaded and before message release, so listeners see a
            // just-loaded scene.
            onImmediatelyAfterLoadScene.Invoke(sceneBundle, sceneName);

            {
                float time_after_load_scene = Time.realtimeSinceStartup;
                float dt = time_after_load_scene - time_start;

                if (AssetBundleManager.IsVerboseToLog())
                {
                    Cprint.bundleloader("Bundle Scene {0} - loaded {1} in {2} sec", sceneName, sceneBundle, dt);
                }
                if (AssetBundleManager.IsVerboseToScreen())
                {
                    Globals.LoadingIndicator.SetLoadingText(sceneBundle + "/" + sceneName + " - Loaded in " + dt);
                }
            }
            // Let LoadSceneAsync call do its cleanup of anything loaded within
            yield return null;

            // Unload bundle, if requested
            if( !m_keepResident )
            {
                AssetBundleManager.UnloadBundle(sceneBundle);
            }

            // Signal DoneLoading
            m_is_loaded = true;

            // Scene can be additively added. Does an asset importer exist that needs to know?
            if( BaseSingleton<AssetBundleObjectImporter>.isInstantiated )
            {
                BaseSingleton<AssetBundleObjectImporter>.Instance.FindExportedObjs();
            }

            Globals.LoadingIndicator.PopLoad("Bundle Loader");

            onFinishedLoading.Invoke(sceneBundle, sceneName);

            IPlatformVsyncPolicy vsync = PlatformProxy.platformFeatures.GetVsyncPolicy();
            // Vsync is told of the track only after everything is loaded; leave_raceday sends the
            // matching NotifyLeaveTrack.
            vsync.NotifyEnterTrack();
		}

        public bool MessagesAreAllowed()
        {
            return is_sane();
        }
	}
}
