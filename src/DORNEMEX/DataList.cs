/*
 * Read-only wrapper that forwards count, indexing and enumeration to a resource list and shows
 * each item as its exposed interface type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DORNEMEX
{
	public class DataList< TResourceList, TBase, TExposed > : IEnumerable
		where TResourceList : ResourceList< TBase, TExposed >
		where TBase : TExposed
	{
		protected TResourceList m_rl;

		public DataList( TResourceList rl )
		{
			m_rl = rl;
		}

		public virtual int Count
		{
			get { return m_rl.Count; }
		}

		public virtual TExposed this[ int i ]
		{
			get { return m_rl[ i ]; }
		}

		public virtual IEnumerator GetEnumerator()
		{
			return m_rl.GetEnumerator();
		}
	}
}
