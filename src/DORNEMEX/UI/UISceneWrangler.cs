using DORNEMEX.Types;
using DORNEMEX.UI.Attach;
using UnityEngine;

namespace DORNEMEX.UI
{
    /// <summary>
    /// Hides and shows the front-end UI scene around races, through UISceneManager, and switches
    /// the UI objects that only the non-career menus show (the career office has its own
    /// backdrop).
    /// </summary>
    public class UISceneWrangler : MonoLazySingleton<UISceneWrangler>
    {
        [SerializeField]
        GameObject[] m_non_career_ui_objects = new GameObject[0];

        private UISceneManager.SceneHandle m_ui_scene;

        /// <summary>
        /// The UI scene is the hierarchy holding the window manager's attach points; it is
        /// registered with UISceneManager the first time it is needed.
        /// </summary>
        private UISceneManager.SceneHandle get_ui_scene()
        {
            if (m_ui_scene == null && BaseMonoSingleton<UI_Attach, UI_Attach>.isInstantiated)
            {
                GameObject root = BaseMonoSingleton<UI_Attach, UI_Attach>.Instance.transform.root.gameObject;
                m_ui_scene = UISceneManager.Instance.AddScene(root.scene.name, root);
            }
            return m_ui_scene;
        }

        public void DisableScene()
        {
            UISceneManager.SceneHandle h = get_ui_scene();
            if (h != null)
            {
                UISceneManager.Instance.DisableScene(h);
            }
        }

        public void EnableScene()
        {
            UISceneManager.SceneHandle h = get_ui_scene();
            if (h != null)
            {
                UISceneManager.Instance.EnableScene(h);
            }
        }

        public void TurnOnNonCareerUIObjects()
        {
            set_non_career_ui_objects(true);
        }

        public void TurnOffNonCareerUIObjects()
        {
            set_non_career_ui_objects(false);
        }

        private void set_non_career_ui_objects(bool on)
        {
            for (int i = 0; i < m_non_career_ui_objects.Length; i++)
            {
                if (m_non_career_ui_objects[i] != null)
                {
                    m_non_career_ui_objects[i].SetActive(on);
                }
            }
        }
    }
}
