/*
 * Base for ScriptableObject-backed lists. OnEnable builds a read-only view of the serialized items
 * cast to TExposed, and Count, the indexer, enumeration and transform_list all read that view
 * rather than m_list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX
{
	public abstract class ResourceList<TBase, TExposed> : ScriptableObject, IEnumerable where TBase : TExposed
	{
		protected delegate void TransformFn(IList<TExposed> list);

		[SerializeField]
		private List<TBase> m_list;
		private IList<TExposed> m_exp_list;

		protected ResourceList()
		{
		}

		protected virtual void OnEnable()
		{
			if (m_list != null)
			{
				// ConvertAll makes a new list, so later edits to m_list only show after OnEnable
				// runs again.
				m_exp_list = m_list.ConvertAll(x => (TExposed)x).AsReadOnly();
			}
		}

		protected void transform_list(TransformFn transform_fn)
		{
			transform_fn(m_exp_list);
		}
		
		public int Count
		{
			get
			{
				return m_exp_list.Count;
			}
		}
		
		public TExposed this[int i]
		{
			get
			{
				return m_exp_list[i];
			}
		}
	
		public IEnumerator GetEnumerator()
		{
			return m_exp_list.GetEnumerator();
		}
	}
}
