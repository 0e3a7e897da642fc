/*
 * Keeps a list of named GameObjects and hands out opaque SceneHandle objects that wrap each
 * registered entry. Enable, disable and active checks take a handle, unwrap it back to its entry,
 * and set or read that GameObject's own active flag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.UI
{
    public class UISceneManager : DORNEMEX.Types.Singleton<UISceneManager>
    {
        private class SceneNode
        {
            public string           name;
            public GameObject       go;
        }

        public class SceneHandle
        {
            private readonly object _n;

            public SceneHandle(object n)
            {
                _n = n;
            }

            public object n
            {
                get { return _n; }
            }
        }

        private List<SceneNode> m_scenes = new List<SceneNode>();

        [System.Diagnostics.Conditional("VERBOSE")]
        void verbose_log(string msg)
        {
        }

        SceneNode get_node(SceneHandle h)
        {
            // The SceneHandle constructor is public, so a handle wrapping anything but an entry
            // from AddScene makes this cast throw InvalidCastException.
            SceneNode n = (SceneNode) h.n;
            return n;
        }

        public SceneHandle AddScene(string name, GameObject go)
        {
            SceneNode node = new SceneNode();
            node.name = name;
            node.go = go;

            // No duplicate check: each call adds a new entry, even for a name already present.
            m_scenes.Add(node);

            return new SceneHandle(node);
        }

        public void DisableScene(SceneHandle h)
        {
            SceneNode node = get_node(h);

            node.go.SetActive(false);
        }

        public void EnableScene(SceneHandle h)
        {
            SceneNode node = get_node(h);

            node.go.SetActive(true);
        }

        public bool IsSceneActive(SceneHandle h)
        {
            SceneNode node = get_node(h);

            return node.go.activeSelf;
        }
    }
}
