using UnityEngine;

namespace DORNEMEX.Types
{
	/// <summary>
	/// Base of the MonoBehaviour singletons: the component registers in Awake and unregisters in
	/// OnDestroy. Instance is typed as what the singleton exposes.
	/// </summary>
	public abstract class BaseMonoSingleton<TImpl, TExposed> : MonoBehaviour where TImpl : MonoBehaviour, TExposed where TExposed : class
	{
		protected static TImpl s_instance;

		public static TExposed Instance
		{
			get { return s_instance; }
		}

		public static bool isInstantiated
		{
			get { return s_instance != null; }
		}

		protected virtual void Awake()
		{
			s_instance = this as TImpl;
		}

		protected virtual void OnDestroy()
		{
			if (s_instance == this)
			{
				DestroyImpl();
				s_instance = null;
			}
		}

		protected virtual void DestroyImpl()
		{
		}
	}

	/// <summary>
	/// A scene component reached through its own type.
	/// </summary>
	public abstract class MonoSingleton<T> : BaseMonoSingleton<T, T> where T : MonoBehaviour
	{
	}

	/// <summary>
	/// A component that survives scene loads once it has woken.
	/// </summary>
	public abstract class MonoPersistentSingleton<T> : MonoSingleton<T> where T : MonoBehaviour
	{
		protected override void Awake()
		{
			base.Awake();
			MonoPersister.MakePersistent(gameObject);
		}
	}

	/// <summary>
	/// A component that creates its own GameObject the first time Instance is read.
	/// </summary>
	public abstract class MonoLazySingleton<T> : BaseMonoSingleton<T, T> where T : MonoBehaviour
	{
		public static new T Instance
		{
			get
			{
				if (s_instance == null)
				{
					new GameObject(typeof(T).Name, typeof(T));
				}
				return s_instance;
			}
		}

		public static bool IsInstantiated
		{
			get { return s_instance != null; }
		}
	}

	/// <summary>
	/// A lazily created component that survives scene loads.
	/// </summary>
	public abstract class MonoPersistentLazySingleton<T> : MonoLazySingleton<T> where T : MonoBehaviour
	{
		protected override void Awake()
		{
			base.Awake();
			MonoPersister.MakePersistent(gameObject);
		}
	}

	/// <summary>
	/// Keeps objects alive across scene loads.
	/// </summary>
	public static class MonoPersister
	{
		public static void MakePersistent(GameObject go)
		{
			Object.DontDestroyOnLoad(go.transform.root.gameObject);
		}
	}
}
