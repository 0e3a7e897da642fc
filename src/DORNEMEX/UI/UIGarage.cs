/*
 * Static helpers that load the scene named Garage additively, set its lighting and hide its garage
 * parts, unload it, and find its UIGarageScene component. The load and unload methods are
 * coroutines and do nothing until a coroutine runner steps them.
 */
using DORNEMEX;
using DORNEMEX.UI;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DORNEMEX.UI
{
    public static class UIGarage
    {
        const string GARAGE_SCENE = "Garage";
        
        static public IEnumerator LoadGarageScene()
        {
            // Waits for the load to finish, since GetGarageUIScript returns null until the scene
            // is valid and loaded.
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(GARAGE_SCENE, LoadSceneMode.Additive);
            SetGarageLighting();
            UIGarageScene garage_scene = GetGarageUIScript();
            // Starts hidden, which also turns lights off and releases the reflection texture.
            garage_scene.ToggleGarage(false);
        }

        static public IEnumerator UnloadGarageScene()
        {
            yield return SceneManager.UnloadSceneAsync(GARAGE_SCENE);
        }

        static public void SetGarageLighting()
        {
            RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
            // Flat ambient of 140/255, about 0.55, in each channel.
            RenderSettings.ambientLight = new Color(140 / 255.0f, 140 / 255.0f, 140 / 255.0f, 1.0f);
        }

        static public UIGarageScene GetGarageUIScript()
        {
            Scene garage_scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(GARAGE_SCENE);
            if (!garage_scene.IsValid() || !garage_scene.isLoaded)
            {
                return null;
            }
            GameObject[] objs = garage_scene.GetRootGameObjects();
            // Returns the first UIGarageScene found under the root objects, searched in root
            // order, or null.
            for (int i = 0; i < objs.Length; ++i)
            {
                UIGarageScene script = objs[i].GetComponentInChildren<UIGarageScene>();
                if (script != null)
                {
                    return script;
                }
            }
            return null;
        }
    }
}
