using System;

namespace DORNEMEX.Types
{
	/// <summary>
	/// Base of the plain C# singletons. Constructing an instance registers it as the Instance;
	/// Destroy runs DestroyImpl and unregisters it.
	/// </summary>
	public abstract class BaseSingleton<T> where T : class
	{
		[Flags]
		public enum BaseSingletonFlags
		{
			NONE = 0,
		}

		protected static T s_instance;

		public static T Instance
		{
			get { return s_instance; }
		}

		public static bool isInstantiated
		{
			get { return s_instance != null; }
		}

		protected BaseSingleton(BaseSingletonFlags flags)
		{
			s_instance = this as T;
		}

		public void Destroy()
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
	/// A singleton that exists once its owner has constructed it.
	/// </summary>
	public abstract class Singleton<T> : BaseSingleton<T> where T : class
	{
		protected Singleton()
		  : base(BaseSingletonFlags.NONE)
		{
		}
	}

	/// <summary>
	/// A singleton that constructs itself the first time Instance is read.
	/// </summary>
	public abstract class LazySingleton<T> : BaseSingleton<T> where T : class
	{
		protected LazySingleton()
		  : base(BaseSingletonFlags.NONE)
		{
		}

		protected LazySingleton(BaseSingletonFlags flags)
		  : base(flags)
		{
		}

		public static new T Instance
		{
			get
			{
				if (s_instance == null)
				{
					Activator.CreateInstance(typeof(T), true);
				}
				return s_instance;
			}
		}
	}

	/// <summary>
	/// A singleton reached through the interface it exposes.
	/// </summary>
	public abstract class InterfaceSingleton<T, I> : BaseSingleton<T> where T : class, I where I : class
	{
		protected InterfaceSingleton()
		  : base(BaseSingletonFlags.NONE)
		{
		}

		public static new I Instance
		{
			get { return s_instance; }
		}

		protected virtual bool IsReadyToBeUsed()
		{
			return true;
		}
	}
}
