// Stand-in for the Unity engine: scenes and SceneManager. There are no scene files: a loaded scene
// holds what the SceneContents hook puts in it (nothing by default), and objects made while it is
// the active scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }
	public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

	public struct Scene : IEquatable<Scene>
	{
		internal int m_handle;
		public int handle { get { return m_handle; } }
		internal SceneManager.SceneData Data { get { return SceneManager.Get(m_handle); } }
		public string name { get { return Data?.name; } }
		public string path { get { return Data == null ? null : "Assets/Scenes/" + Data.name + ".unity"; } }
		public bool isLoaded { get { return Data != null && Data.loaded; } }
		/// <summary>
		/// Always -1, as Unity gives for a scene that is not in the build settings; in this stub no
		/// scene ever is.
		/// </summary>
		public int buildIndex { get { return -1; } }
		public int rootCount { get { return GetRootGameObjects().Length; } }
		public bool IsValid() { return Data != null; }
		public GameObject[] GetRootGameObjects()
		{
			int h = m_handle;
			return GameObject.AllLive().Where(g => g.transform.parent == null && g.m_scene.m_handle == h).ToArray();
		}
		public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(GetRootGameObjects()); }
		public static bool operator ==(Scene a, Scene b) { return a.m_handle == b.m_handle; }
		public static bool operator !=(Scene a, Scene b) { return a.m_handle != b.m_handle; }
		public bool Equals(Scene o) { return m_handle == o.m_handle; }
		public override bool Equals(object o) { return o is Scene s && Equals(s); }
		public override int GetHashCode() { return m_handle; }
	}

	public static class SceneManager
	{
		internal class SceneData { public string name; public bool loaded; }

		static readonly Dictionary<int, SceneData> s_scenes = new Dictionary<int, SceneData>();
		static readonly List<Action> s_pending = new List<Action>();
		static int s_next_handle = 1;
		static int s_active;

		public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
		public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

		/// <summary>Fills a scene as it loads, by name. The engine's stand-in leaves it empty; a host may set this.</summary>
		public static Action<Scene> SceneContents;

		internal static SceneData Get(int handle) { return s_scenes.TryGetValue(handle, out SceneData d) ? d : null; }

		static SceneManager()
		{
			s_scenes[-1] = new SceneData { name = "DontDestroyOnLoad", loaded = true };
		}
		internal static Scene DontDestroyScene { get { return new Scene { m_handle = -1 }; } }

		public static int sceneCount { get { return s_scenes.Count(kv => kv.Key > 0 && kv.Value.loaded); } }
		public static int sceneCountInBuildSettings { get { return 0; } }
		public static Scene GetActiveScene()
		{
			if (s_active == 0) s_active = Create("Untitled").m_handle;
			return new Scene { m_handle = s_active };
		}
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			Scene old = GetActiveScene();
			s_active = scene.m_handle;
			activeSceneChanged?.Invoke(old, scene);
			return true;
		}
		public static Scene GetSceneAt(int index) { return new Scene { m_handle = s_scenes.Where(kv => kv.Key > 0 && kv.Value.loaded).ElementAt(index).Key }; }
		public static Scene GetSceneByName(string name) { return new Scene { m_handle = s_scenes.Where(kv => kv.Key > 0 && kv.Value.loaded && kv.Value.name == name).Select(kv => kv.Key).FirstOrDefault() }; }
		public static Scene GetSceneByPath(string scenePath) { return GetSceneByName(System.IO.Path.GetFileNameWithoutExtension(scenePath)); }
		public static Scene CreateScene(string sceneName) { Scene s = Create(sceneName); s.Data.loaded = true; return s; }
		/// <summary>
		/// Moves the root of the given object's hierarchy; Unity accepts only a root object here
		/// and rejects any other.
		/// </summary>
		public static void MoveGameObjectToScene(GameObject go, Scene scene) { go.transform.root.gameObject.m_scene = scene; }

		static Scene Create(string name)
		{
			int h = s_next_handle++;
			s_scenes[h] = new SceneData { name = name, loaded = true };
			return new Scene { m_handle = h };
		}

		static void DoLoad(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
				foreach (int h in s_scenes.Keys.Where(k => k > 0 && s_scenes[k].loaded).ToList()) Unload(new Scene { m_handle = h });
			Scene scene = Create(name);
			int previous = s_active;
			if (mode == LoadSceneMode.Single || s_active == 0 || Get(s_active) == null || !Get(s_active).loaded) s_active = scene.m_handle;
			int keep = s_active;
			s_active = scene.m_handle;
			SceneContents?.Invoke(scene);
			s_active = keep;
			if (mode == LoadSceneMode.Single) Time.LevelLoaded();
			if (previous != s_active && previous != 0) activeSceneChanged?.Invoke(new Scene { m_handle = previous }, scene);
			sceneLoaded?.Invoke(scene, mode);
		}

		static void Unload(Scene scene)
		{
			SceneData d = scene.Data;
			if (d == null || !d.loaded) return;
			foreach (GameObject go in scene.GetRootGameObjects()) go.DestroyNow();
			d.loaded = false;
			if (s_active == scene.m_handle) s_active = s_scenes.Where(kv => kv.Key > 0 && kv.Value.loaded).Select(kv => kv.Key).FirstOrDefault();
			sceneUnloaded?.Invoke(scene);
		}

		/// <summary>Loads the scene at the end of this frame, as the engine does.</summary>
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { s_pending.Add(() => DoLoad(sceneName, mode)); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = new AsyncOperation(() => DoLoad(sceneName, mode));
			Waiting.Add(op);
			return op;
		}
		static readonly List<AsyncOperation> Waiting = new List<AsyncOperation>();

		public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
		public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options = UnloadSceneOptions.None)
		{
			if (!scene.isLoaded) return null;
			AsyncOperation op = new AsyncOperation(() => Unload(scene));
			s_pending.Add(op.Complete);
			return op;
		}
		/// <summary>
		/// Unloads nothing and returns null, since no scene has a build index in this stub.
		/// </summary>
		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return null; }
		[Obsolete] public static bool UnloadScene(string sceneName) { Unload(GetSceneByName(sceneName)); return true; }

		internal static void ProcessPendingLoads()
		{
			foreach (AsyncOperation op in Waiting.ToList())
				if (op.allowSceneActivation) { Waiting.Remove(op); op.Complete(); }
			List<Action> now = s_pending.ToList();
			s_pending.Clear();
			foreach (Action a in now) a();
		}
	}
}
