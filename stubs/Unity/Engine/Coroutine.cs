// Stand-in for the Unity engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase { Update, FixedUpdate, EndOfFrame }

		readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_root;
		internal string m_method;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		object m_wait;
		bool m_waiting;
		internal bool m_done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_root = routine;
			m_stack.Push(routine);
		}

		internal void Stop()
		{
			m_done = true;
			m_owner.m_coroutines.Remove(this);
		}

		bool Ready(Phase phase)
		{
			if (!m_waiting) return true;
			switch (m_wait)
			{
				case null: return phase == Phase.Update;
				case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
				case WaitForFixedUpdate _: return phase == Phase.FixedUpdate;
				case WaitForSeconds w: return phase == Phase.Update && Time.time >= w.m_until;
				case WaitForSecondsRealtime w: return phase == Phase.Update && Time.realtimeSinceStartup >= w.m_until;
				case Coroutine c: return phase == Phase.Update && c.m_done;
				case AsyncOperation op: return phase == Phase.Update && op.isDone;
				case CustomYieldInstruction cy: return phase == Phase.Update && !cy.keepWaiting;
				default: return phase == Phase.Update;
			}
		}

		/// <summary>Runs the routine until it yields something it must wait on, in the given phase of the frame.</summary>
		internal void Resume(Phase phase)
		{
			if (m_done || !Ready(phase)) return;
			m_waiting = false;
			while (!m_done)
			{
				if (!Object.IsAlive(m_owner) || !m_owner.gameObject.activeInHierarchy) { Stop(); return; }
				IEnumerator top = m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex)
				{
					Debug.LogException(ex);
					Stop();
					return;
				}
				if (m_done) return;
				if (!more)
				{
					m_stack.Pop();
					if (m_stack.Count == 0) { Stop(); return; }
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested) { m_stack.Push(nested); continue; }
				if (current is WaitForSeconds ws) ws.Arm();
				if (current is WaitForSecondsRealtime wr) wr.Arm();
				m_wait = current;
				m_waiting = true;
				if (current is Coroutine c && c.m_done) { m_waiting = false; continue; }
				if (current is AsyncOperation op && op.isDone) { m_waiting = false; continue; }
				return;
			}
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		readonly float m_seconds;
		internal float m_until;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
		internal void Arm() { m_until = Time.time + m_seconds; }
	}

	public class CustomYieldInstruction : IEnumerator
	{
		public virtual bool keepWaiting { get { return false; } }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float m_seconds;
		internal float m_until = -1f;
		public WaitForSecondsRealtime(float time) { m_seconds = time; }
		internal void Arm() { m_until = Time.realtimeSinceStartup + m_seconds; }
		public override bool keepWaiting { get { if (m_until < 0f) Arm(); return Time.realtimeSinceStartup < m_until; } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_predicate;
		public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
		public override bool keepWaiting { get { return !m_predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_predicate;
		public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
		public override bool keepWaiting { get { return m_predicate(); } }
	}

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	/// <summary>An operation that finishes on a later frame; the engine completes it through Complete.</summary>
	public class AsyncOperation : YieldInstruction
	{
		bool m_done;
		Action m_finish;
		public bool isDone { get { return m_done; } }
		/// <summary>
		/// Unity reports a rising value while loading; here it stays 0 (or 0.9 with activation held
		/// back) until Complete, then jumps to 1.
		/// </summary>
		public float progress { get { return m_done ? 1f : (allowSceneActivation ? 0f : 0.9f); } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
		/// <summary>
		/// A handler added after Complete is never called here; Unity calls a handler added to a
		/// finished operation at once.
		/// </summary>
		public event Action<AsyncOperation> completed;

		internal AsyncOperation() { }
		internal AsyncOperation(Action finish) { m_finish = finish; }

		internal void Complete()
		{
			if (m_done) return;
			m_finish?.Invoke();
			m_done = true;
			completed?.Invoke(this);
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_asset;
		public Object asset { get { return m_asset; } }
	}
}
