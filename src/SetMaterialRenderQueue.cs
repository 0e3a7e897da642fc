/*
 * On wake, sets the render queue of materials on every MeshRenderer in this object's hierarchy,
 * optionally only for materials whose current queue lies strictly between two bounds.
 */
using UnityEngine;
using System;

class SetMaterialRenderQueue : MonoBehaviour
{
	[SerializeField] private int m_renderqueue = 0;
	[SerializeField] private int m_only_if_greater_than = 0;
	[SerializeField] private int m_only_if_less_than = 0;

	static private void Descend(GameObject go, Action<GameObject> f)
	{
		f(go);
		for (int i = 0; i < go.transform.childCount; ++i)
		{
			Descend(go.transform.GetChild(i).gameObject, f);
		}
	}
	void Awake()
	{
		int cnt = 0;
		Descend(gameObject, (g) =>
		{
			var r = g.GetComponent<MeshRenderer>();
			if (r == null)
				return;
			var mm = r.materials;

			for (int i = 0; i < mm.Length; ++i)
			{
				// A bound of zero or less disables its check; with bounds 2000 and 3000, only
				// queues 2001 to 2999 change.
				if (m_only_if_less_than > 0 && mm[i].renderQueue >= m_only_if_less_than)
					continue;
				if (m_only_if_greater_than > 0 && mm[i].renderQueue <= m_only_if_greater_than)
					continue;
				mm[i].renderQueue = m_renderqueue;
				++cnt;
			}
			r.materials = mm;
		});
	}
}
