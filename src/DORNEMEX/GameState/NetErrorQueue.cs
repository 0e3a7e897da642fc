/*
 * Holds pending network errors in first-in, first-out order, skipping any already queued, and
 * exposes the most recently constructed queue through a static accessor. Callers check for an
 * error, peek at the front one, then consume it.
 */
using System.Collections.Generic;

namespace DORNEMEX.GameState
{
	class SimpleNetError : INetError, System.IEquatable<INetError>
	{
		public SimpleNetError( string m )
		{
			m_msg = m;
		}

		public NetErrorType Type()
		{
			return NetErrorType.SomeKindOfError;
		}

		public bool UserShouldTryLoggingInAgain()
		{
			return false;
		}

		public bool UserShouldGetBouncedToMainMenu()
		{
			return false;
		}
		public string Message()
		{
			return m_msg;
		}

		public bool Equals(INetError e)
		{
			return e.Message() == this.Message();
		}

		string m_msg;
	}

	class NetErrorQueue
	{
		public NetErrorQueue()
		{
			m_q = new Queue<INetError>();
			// Each construction replaces the shared instance, and Global returns null until one
			// exists.
			g_global = this;
		}

		static public NetErrorQueue Global()
		{
			return g_global;
		}

		public void Add( INetError n )
		{
			if (!m_q.Contains(n))
				m_q.Enqueue( n );
		}

		public bool  HasError()
		{
			return m_q.Count > 0;
		}

		/// <summary>
		/// Returns null when empty instead of letting Queue.Peek throw.
		/// </summary>
		public INetError PeekError()
		{
			if (!this.HasError())
				return null;

			return m_q.Peek();
		}

		public void ConsumeError()
		{
			if (this.HasError())
				m_q.Dequeue();
		}

		public void Clear()
		{
			m_q.Clear();
		}

		Queue<INetError> m_q;
		static NetErrorQueue g_global;
	}
}
