/*
 * Keeps pit stall placements for a track and draws pitbox meshes every frame. DORNEMEXPitStalls, a
 * Unity component, stores its stalls in its own local space. It hands out world-space clones and
 * converts back to local space on each add or move. Each stall's preference_order ranks it, and
 * one reserved value marks the pace car. DORNEMEXPitboxDrawer holds pitbox graphics with the world
 * matrices given to AddPitbox, and on each Draw it picks a level of detail per box from the camera
 * distance; SetPitboxGraphicalObjectCreator must be called before Clear releases any boxes.
 */
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX.TrackSupport;
using DORNEMEX.Globals;
using DORNEMEX.Pitboxes;
using DORNEMEX.Types;
using NHostData;

namespace DORNEMEX.Pitboxes
{
	public class DORNEMEXPitboxDrawer {
		//Adjust these as you see fit.
		const float SWITCH_DIST_H = 50.0f * 20.0f;
		const float SWITCH_DIST_M = 50.0f * 20.0f * 12.0f;

		/// <summary>
		/// One placed pitbox: its graphics and the world matrix it is drawn with.
		/// </summary>
		private class GfxPitbox
		{
			Matrix4x4 m_matrix;
			PitboxGraphics m_gfx;

			public GfxPitbox(PitboxGraphics gfx, Matrix4x4 m)
			{
				m_gfx = gfx;
				m_matrix = m;
			}

			public void Draw(int layer, DETAIL detail = DETAIL.HIGH)
			{
				// The DETAIL value indexes the LOD chain directly, so the chain needs an entry for
				// every DETAIL passed in; materials are matched to submeshes by index.
				Mesh mesh = m_gfx.lod_chain[(int)detail].mesh;
				Material[] mats = m_gfx.lod_chain[(int)detail].mats;
				for (int j = 0; j < mesh.subMeshCount; j++)
					Graphics.DrawMesh(mesh, m_matrix, mats[j], layer, null, j);
			}

			public Vector3 GetPos()
			{
				// Column 3 of the matrix holds its translation, which is the box's world position.
				return (Vector3)m_matrix.GetColumn(3);
			}

			public PitboxGraphics GetGFX()
			{
				return m_gfx;
			}
		}

		IPitboxGraphicalObjectCreator m_goc = null;
		/// <summary>
		/// -1 means no layer has been resolved yet; get_drawing_layer keeps retrying until the
		/// lookup succeeds.
		/// </summary>
		int m_layer = -1;
		List<GfxPitbox> m_boxes = new List<GfxPitbox>(40);

		void get_drawing_layer()
		{
			//NOTE: this happens quite late.
			//  It shouldn't matter because the addpitbox will be steady and only happen at start
			//  and the draw happens after start, but the function pays to retry because it hopes to happen
			//  in editor or in game soon-ish to get a layer
			if (m_layer < 0)
			{
				// NameToLayer returns -1 when no such layer is defined, which leaves m_layer
				// negative so the lookup is tried again on the next Draw.
				m_layer = LayerMask.NameToLayer("Terrain");
			}
		}

		DETAIL get_detail_at_distance_sqr(float sqr_dst)
		{
			// Example: a box 20 units away gives 400, so HIGH; 50 units gives 2500, so MED; 200
			// units gives 40000, so LOW.
			if (sqr_dst <= SWITCH_DIST_H)
			{
				return DETAIL.HIGH;
			}
			else if (sqr_dst <= SWITCH_DIST_M)
			{
				return DETAIL.MED;
			}
			else
			{
				return DETAIL.LOW;
			}
		}

		public void SetPitboxGraphicalObjectCreator(IPitboxGraphicalObjectCreator goc)
		{
			m_goc = goc;
		}

		//called by someone who wants to draw every frame
		public void Draw()
		{
			get_drawing_layer();
			// With one viewport, detail follows the distance from camera 0; with any other count,
			// every box is drawn at LOW with no distance check.
			if (DORNEMEXGameMaster.GetGlobal().GetCurrentViewportCount() == 1)
			{
				Camera c = RaceCameras.RaceCameraPackage.Instance.GetCamera(0);
				for (int i = 0; i < m_boxes.Count; i++) {
					float sqr_dst = (m_boxes[i].GetPos() - c.transform.position).sqrMagnitude;
					m_boxes[i].Draw(m_layer, get_detail_at_distance_sqr(sqr_dst));
				}
			}
			else
			{
				for (int i = 0; i < m_boxes.Count; i++)
					m_boxes[i].Draw(m_layer, DETAIL.LOW);
			}
		}

		public void Clear()
		{
			// Graphics are handed back through the creator set by SetPitboxGraphicalObjectCreator,
			// so it must be set whenever boxes are stored.
			for (int i = 0; i < m_boxes.Count; i++)
				m_goc.ReleasePitboxGraphics(m_boxes[i].GetGFX());
			m_boxes.Clear();
		}

		//called by someone telling us we should be remembering this thingy, in world space assumed
		public void AddPitbox(PitboxGraphics gfx, Matrix4x4 matrix)
		{
			// A null graphics object is dropped silently, so every stored box can be drawn without
			// null checks.
			if (gfx == null)
			{
				return;
			}

			GfxPitbox b = new GfxPitbox(gfx, matrix);
			m_boxes.Add(b);
		}
	}
}

public class DORNEMEXPitStalls : MonoBehaviour
{
	/// <summary>
	/// The preference_order value that marks the pace car stall; it sits far above ordinary orders,
	/// so the pace car sorts last.
	/// </summary>
	public const int PACECAR_SENTINEL = 1000000;
	public const int UNKNOWN_SENTINEL = 0;

	//this might be dumb, but was easier to edit in editor than a top level struct comprehensible by Serializable
	[System.Serializable]
	public class PitStall
	{
		public Vector3 position;
		public Vector3 forward;
		
		/// <summary>
		/// Rank among stalls, with lower values first; it is UNKNOWN_SENTINEL (0) at construction
		/// and PACECAR_SENTINEL for the pace car.
		/// </summary>
		public int preference_order;
		public GameObject pitwall_banner;

		public PitStall() { preference_order = UNKNOWN_SENTINEL; }

		public bool IsPaceCar()
		{
			return preference_order == PACECAR_SENTINEL;
		}

		public void ClearPaceCar(int new_pref_order)
		{
			preference_order = new_pref_order;
		}

		public void SetPaceCar()
		{
			preference_order = PACECAR_SENTINEL;
		}

		public GameObject GetPitWallBanner()
		{
			return pitwall_banner;
		}

		public void SetPitWallBanner(GameObject g)
		{
			pitwall_banner = g;
		}

		/// <summary>
		/// Position is moved as a point and forward as a vector, so the transform's translation
		/// affects only position, while rotation and scale affect both.
		/// </summary>
		public void XFormToLocal(Transform t)
		{
			position = t.InverseTransformPoint(position);
			forward = t.InverseTransformVector(forward);
		}

		public void XFormToWorld(Transform t)
		{
			position = t.TransformPoint(position);
			forward = t.TransformVector(forward);
		}

		/// <summary>
		/// The banner reference is shared with the copy rather than duplicated; the Vector3 fields
		/// are structs and are copied.
		/// </summary>
		public PitStall Clone()
		{
			return new PitStall() {
				position = this.position,
				forward = this.forward,
				preference_order = this.preference_order,
				pitwall_banner = this.pitwall_banner
			};
		}
	}

	/// <summary>
	/// Held in this component's local space; callers only ever receive world-space clones.
	/// </summary>
	[SerializeField] private List<PitStall> m_l = null;
	
	public static int sort_pitstalls_ascending_by_preference(PitStall a, PitStall b)
	{
		// A subtraction comparator, where a negative result puts a first. Example: 3 against
		// 1000000 (the pace car) gives a negative, so the pace car lands after the ordinary
		// stalls.
		return a.preference_order - b.preference_order;
	}

	private void maybe_create_list()
	{
		if (m_l == null)
		{
			const int MAX_PITSTALL = 43;
			m_l = new List<PitStall>( MAX_PITSTALL );
		}
	}

	/// <summary>
	/// Returns one past the highest non-pace-car order, or 0 if there is none. Example: orders 0, 4
	/// and PACECAR give 5.
	/// </summary>
	private int find_available_preference_order()
	{
		int biggest_order_in_use = 0;
		for (int i = 0; i < m_l.Count; ++i)
		{
			if (m_l[i].IsPaceCar()) { continue; }
			if (m_l[i].preference_order >= biggest_order_in_use)
				biggest_order_in_use = m_l[i].preference_order + 1;
		}
		return biggest_order_in_use;
	}

	/// <summary>
	/// True only if two stalls share an order value; gaps are not flagged. Every pair is compared,
	/// the pace car included.
	/// </summary>
	private bool are_preference_orders_bogus()
	{
		for (int i = 0; i < m_l.Count; ++i)
		{
			int order_i = m_l[i].preference_order;
			for (int j = i + 1; j < m_l.Count; ++j)
			{
				int order_j = m_l[j].preference_order;
				if (order_i == order_j) { return true; }
			}
		}

		return false;
	}

	/// <summary>
	/// Index of the stall whose order is the smallest value above v, or -1 if there is none.
	/// </summary>
	private int get_idx_for_lowest_preference_greater_than(int v)
	{
		int min_val = int.MaxValue;
		int min_idx = -1;
		for(int i=0; i<m_l.Count; ++i)
		{
			if (m_l[i].preference_order < min_val && m_l[i].preference_order > v)
			{
				min_val = m_l[i].preference_order;
				min_idx = i;
			}
		}
		return min_idx;
	}

	private int get_idx_for_highest_preference_less_than(int v)
	{
		int max_val = int.MinValue;
		int max_idx = -1;
		for (int i = 0; i < m_l.Count; ++i)
		{
			if (m_l[i].preference_order > max_val && m_l[i].preference_order < v)
			{
				max_val = m_l[i].preference_order;
				max_idx = i;
			}
		}
		return max_idx;
	}
	/// <summary>
	/// Finds the stall to swap orders with when moving idx by dir: -1 takes the next smaller order
	/// and 1 the next larger. It returns -1 when no such stall exists or when that stall is the
	/// pace car. Example: orders 0, 2, 5 and PACECAR, with idx at 5 and dir 1, give -1.
	/// </summary>
	private int get_pref_adjust_slot(int dir, int idx)
	{
		DORNEMEXDebug.Assert(dir == -1 || dir == 1);
		int candy = m_l[idx].preference_order;
		int result = dir < 0 ? get_idx_for_highest_preference_less_than(candy) : get_idx_for_lowest_preference_greater_than(candy);
		if (result != -1 && m_l[result].IsPaceCar()) { result = -1; }
		return result;
	}

	private static void swap<T>(ref T a, ref T b) { T tmp = a; a = b; b = tmp; }

	/// <summary>
	/// Makes fresh clones on each call, so edits to the returned stalls never reach m_l.
	/// </summary>
	private List<PitStall> make_cloned_worldspace_pitstall_list()
	{
		List<PitStall> rv = new List<PitStall>(m_l.Count);
		for (int i = 0; i < m_l.Count; ++i)
		{
			PitStall p = m_l[i].Clone();
			p.XFormToWorld(transform);
			rv.Add(p);
		}
		return rv;
	}

	void Awake()
	{
		maybe_create_list();
	}

	public void StartEditing()
	{
		//could be called when the thing is already created, but order isn't clear, so make sure we exist, so we don't crash when people add pitstalls prior to first frame
		maybe_create_list();
	}

	public void SanitizeOrder()
	{
		// Orders with gaps but no duplicates are left as they are.
		if (!are_preference_orders_bogus())
			return;

		for (int i = 0; i < m_l.Count; ++i)
		{
			if (m_l[i].IsPaceCar()) { continue; }
			// Renumbers by list position and keeps the pace car marked. Example: orders 1, 1 and
			// PACECAR become 0, 1 and PACECAR.
			m_l[i].preference_order = i;
		}
	}

	public System.Collections.ObjectModel.ReadOnlyCollection<PitStall> GetSortedPitStallList()
	{
		List<PitStall> sorted_stalls = make_cloned_worldspace_pitstall_list();
		// Only the clones are sorted; m_l keeps its order, unlike with SortStalls.
		sorted_stalls.Sort((PitStall a, PitStall b) => { return sort_pitstalls_ascending_by_preference(a,b); });
		return sorted_stalls.AsReadOnly();
	}

	//this does not modify this because this pretty much is called from random contexts and m_State's stateless nature is questionably assumeable
	public System.Collections.ObjectModel.ReadOnlyCollection<PitStall> GetPitStallList()
	{
		return make_cloned_worldspace_pitstall_list().AsReadOnly();
	}

	/// <summary>
	/// Returns the first pace car stall found, as a world-space clone, or null if none is marked.
	/// </summary>
	public PitStall GetPaceCarStall()
	{
		for (int i = 0; i < m_l.Count; ++i)
		{
			if (m_l[i].IsPaceCar())
			{
				PitStall p = m_l[i].Clone();
				p.XFormToWorld(transform);
				return p;
			}
		}
		return null;
	}

	/// <summary>
	/// ps is in world space. Only position and forward are written back, so the preference_order
	/// and banner at idx stay unchanged.
	/// </summary>
	public void UpdatePitStallLocation( PitStall ps, int idx)
	{
		PitStall p = ps.Clone();
		p.XFormToLocal(transform);
		m_l[idx].position = p.position;
		m_l[idx].forward = p.forward;
	}

	public void SetPitWallBanner(int idx, GameObject g)
	{
		m_l[idx].pitwall_banner = g;
	}

	public bool CanAdjustPreference(int dir, int idx)
	{
		DORNEMEXDebug.Assert(dir == -1 || dir == 1);
		return ( get_pref_adjust_slot(dir, idx) != -1);
	}

	/// <summary>
	/// Swaps the order values, not the list entries. Example: with stall A at 1 and B at 2,
	/// AdjustPreference(1, index of A) leaves A at 2 and B at 1.
	/// </summary>
	public void AdjustPreference(int dir, int idx)
	{
		DORNEMEXDebug.Assert(dir == -1 || dir == 1);
		int slot = get_pref_adjust_slot(dir, idx);
		if (slot != -1)
			swap<int>(ref m_l[idx].preference_order, ref m_l[slot].preference_order);
	}

	/// <summary>
	/// The caller's stall is cloned, so its world-space fields stay untouched; the clone's
	/// preference_order is replaced with the next free value.
	/// </summary>
	public void AddPitStall(PitStall ps)
	{
		PitStall p = ps.Clone();
		p.XFormToLocal(transform);
		p.preference_order = find_available_preference_order();
		m_l.Add(p);
	}

	public void RemovePitStall(int idx)
	{
		// Leaves a gap in the orders, and SanitizeOrder does not renumber for gaps alone.
		m_l.RemoveAt(idx);
	}

	/// <summary>
	/// Any current pace car first gets the next free order, then idx is marked. Example: with
	/// orders 0, 1 and PACECAR, SetPaceCar(0) gives the old pace car 2 and makes stall 0 PACECAR.
	/// </summary>
	public void SetPaceCar(int idx)
	{
		//clear all paces
		for (int i = 0; i < m_l.Count; ++i)
			if (m_l[i].IsPaceCar()) { m_l[i].ClearPaceCar(find_available_preference_order()); }
		m_l[idx].SetPaceCar();
	}

	public void SortStalls()
	{
		// Reorders m_l itself, so afterwards any indices passed to the other methods refer to the
		// new positions.
		m_l.Sort((PitStall a, PitStall b) => { return sort_pitstalls_ascending_by_preference(a, b); });
	}
}
