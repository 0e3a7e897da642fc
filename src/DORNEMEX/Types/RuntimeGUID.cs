using System;

namespace DORNEMEX.Types
{
	/// <summary>
	/// An id unique to this run of the program. Two RuntimeGUIDs are equal only when one was copied
	/// from the other.
	/// </summary>
	public class RuntimeGUID
	{
		private readonly Guid m_guid = Guid.NewGuid();

		public override bool Equals(object obj)
		{
			RuntimeGUID other = obj as RuntimeGUID;
			return !ReferenceEquals(other, null) && other.m_guid == m_guid;
		}

		public override int GetHashCode()
		{
			return m_guid.GetHashCode();
		}

		public override string ToString()
		{
			return m_guid.ToString();
		}

		public static bool operator ==(RuntimeGUID a, RuntimeGUID b)
		{
			return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
		}

		public static bool operator !=(RuntimeGUID a, RuntimeGUID b)
		{
			return !(a == b);
		}
	}
}
