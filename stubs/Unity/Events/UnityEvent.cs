// Stand-in for Unity's event classes (UnityEngine.Events.UnityEvent*): listeners added in code are
// called in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> m_listeners = new List<Delegate>();
		public void RemoveAllListeners() { m_listeners.Clear(); }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { m_listeners.Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { m_listeners.Remove(call); }
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> d in m_listeners.ToArray()) d(arg0, arg1); }
	}
}
