/*
 * Coroutine startup that waits until the app manager and the game-state proxy report ready, then
 * registers the serialized loading indicators, installs a black level loading indicator and
 * constructs the UI-side managers. IsInited turns true only after the car appearance manager's
 * setup coroutine completes, so other code can poll it.
 */
using DORNEMEX.Globals;
using DORNEMEX.NG;
using DORNEMEX.Types;
using DORNEMEX.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace DORNEMEX.UI
{
    public class UIInit : MonoBehaviour
    {

        bool m_is_inited = false;

        [SerializeField] LoadingIndicatorDefinition[] m_loadingIndicators;

        IEnumerator Start()
        {
            // Yielding null resumes next frame, so each loop polls once per frame until ready.
            while (!AppManager.IsInited())
            {
                yield return null;
            }
            while (!DORNEMEX.GameState.GSProxy.IsInited())
            {
                yield return null;
            }

            // The factory must exist before indicators are added, and they are added before one is
            // created from it.
            new LoadingIndicatorFactory();
            for (int i = 0; i < m_loadingIndicators.Length; ++i)
            {
                LoadingIndicatorFactory.AddLoadingIndicator(m_loadingIndicators[i]);
            }

            LoadingIndicator.SetLoadingIndicator(LoadingIndicatorFactory.CreateLoadingIndicator<LevelLoadingIndicator>(LoadingIndicatorFactory.IndicatorType.BLACK));

            new UISuspender();
                        
            new DORNEMEX.Utility.AssetBundles.AssetBundleObjectImporter();
            
            new NewsfeedManager(new WebAPI.BrowseServiceAPI(NGUtil.GetBaseURL(), null));
            new UISceneManager();
            new UIScreenHistory();
            new TrackLoadingScreenProvider();

            new DORNEMEX.UI.MachUI.MachUIWindowManager();
            new CarAppearanceManager();
            new ScenarioWarehouse();
            new DLCUnlockManager();

            // Reads the instance constructed above; m_is_inited stays false until this setup
            // finishes.
            yield return BaseSingleton<CarAppearanceManager>.Instance.SetupManager();
            m_is_inited = true;
        }

        public bool IsInited()
        {
            return m_is_inited;
        }
    }
}
