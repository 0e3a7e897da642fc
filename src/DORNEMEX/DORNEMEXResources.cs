/*
 * Builds resource names that carry a game-year suffix and loads them asynchronously through
 * Unity's Resources API. All three async loaders go through LoadAsyncForGameYear: one takes an
 * explicit year, one uses the AGNOSTIC year, and one uses the year currently reported by the
 * GameYearManager singleton. A separate coroutine loads a scene additively, passes its root
 * objects to MonoPersister and then unloads the scene.
 */
using System.Collections;
using DORNEMEX.Debug;
using DORNEMEX.Types;
using DORNEMEX.GameState;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DORNEMEX {
    public static class DORNEMEXResources {
        public static string GetResourceNameForGameYear( string res_name, GameYearManager.GameYear y ) {
            string year_suffix = GameYearManager.GetYearResourceSuffix( y );
            // The suffix is appended directly with no separator, so a name of "Car" becomes "Car"
            // followed by whatever GetYearResourceSuffix returns for y.
            string resource_name_with_year = string.Format("{0}{1}", res_name, year_suffix );

            return resource_name_with_year;
        }

        public static ResourceRequest LoadAsyncForGameYear( string res_name, GameYearManager.GameYear y ) {
            string resource_name_with_year = DORNEMEXResources.GetResourceNameForGameYear( res_name, y );

            return Resources.LoadAsync(resource_name_with_year);
        }

        public static ResourceRequest LoadAsyncGameYearAgnostic( string res_name ) {
            return LoadAsyncForGameYear ( res_name, GameYearManager.GameYear.AGNOSTIC );
        }

        public static ResourceRequest LoadAsync ( string res_name ) {
            return LoadAsyncForGameYear ( res_name, LazySingleton<GameYearManager>.Instance.GetCurrentYear() );
        }

        /// <summary>
        /// Each root object is handed to MonoPersister.MakePersistent while the scene is still
        /// loaded; only after that is the scene unloaded. Callers must run this as a coroutine and
        /// wait for it to finish.
        /// </summary>
        public static IEnumerator LoadAsyncResourcesFromScene ( string scene ) {

            yield return SceneManager.LoadSceneAsync ( scene, LoadSceneMode.Additive );

            var sceneRef = SceneManager.GetSceneByName ( scene );
            foreach ( GameObject go in sceneRef.GetRootGameObjects () ) {
                MonoPersister.MakePersistent( go );
            }

            yield return SceneManager.UnloadSceneAsync ( sceneRef );
        }

    }
}
