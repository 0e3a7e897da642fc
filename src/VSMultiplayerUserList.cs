/*
 * Lists human network players in on-screen columns, each with a chat indicator. Awake builds one
 * row per human net car by cloning a prototype into the columns; every frame the chat activity
 * array is refreshed and handed to each row. When the list is disabled, Awake leaves m_activity
 * null, and Start and Update take that as the signal to do nothing.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using DORNEMEX;

/////////////////////////////////////////////////////////////////////
// VSMultiplayerUserList
//
public class VSMultiplayerUserList : MonoBehaviour
{
	CryptoDLL.ChatActivity m_activity;
	List<VSMultiplayerUserListRow> m_rows;
	[SerializeField] GameObject m_controller_art;
	[SerializeField] GameObject m_background_darkener;
	[SerializeField] VSMultiplayerUserListRow m_prototype_row;
	[SerializeField] Transform[] m_columns;
	[SerializeField] int m_max_rows_per_column;

	static bool is_testing()             { return false; }
	/// <summary>
	/// is_testing returns false, so the list is enabled only when Policy.IsPS4 reports true.
	/// </summary>
	static bool is_enabled()             { if (is_testing ()) { return true; } return (DORNEMEX.Policy.IsPS4 ()); }
	static bool should_add_all_cars()    { return is_testing (); }
	static bool should_make_fake_activity() { return is_testing (); }
	static Sprite get_sprite(CarEntry e) { return CarAppearanceManager.GetCarAppearance (e.passport.appearance_id).car_number_sprite; }

	void update_chat_activity()
	{
		bool has_activity = CryptoDLL.GetChatActivity (m_activity);
		// A failed read zeroes the array so that no row keeps showing stale activity.
		if (!has_activity) {
			for (int i = 0; i < m_activity.activity.Length; i++) {
				m_activity.activity [i] = 0;
			}
		}

		if (should_make_fake_activity ()) {
			for (int i = 0; i < m_activity.activity.Length; i++) {
				m_activity.activity [i] = (byte)(Random.value > 0.5 ? 1 : 0);
			}
		}

		for(int i = 0; i < m_rows.Count; i++) {
			m_rows [i].UpdateActivity (m_activity);
		}
	}

	VSMultiplayerUserListRow add_new_row()
	{
		// Rows fill one column before moving to the next. With 8 rows per column and 3 columns,
		// row 20 goes to column 2, and row 30 is clamped to column 2.
		int column = m_rows.Count / m_max_rows_per_column;
		column = DORNEMEXMath.iMin(m_columns.Length - 1, column);
		VSMultiplayerUserListRow r = Object.Instantiate<VSMultiplayerUserListRow> (m_prototype_row, m_columns [column]);
		m_rows.Add (r);
		return r;
	}

	static string maybe_replace_with_long_name (string s, int idx)
	{
		if (!is_testing ()) {
			return s;
		}
		if ((idx & 1) == 0) {
			return s;
		}
		return "WWWWWWWWWWWWWWWW";
	}

	void init_rows()
	{
		CarList car_list = CarList.GetGlobal ();
		for (int i = 0; i < car_list.GetRacingCarCount (); i++) {
			// Local cars get rows only when testing; AI net cars are skipped.
			if (!car_list [i].IsNetCar ()) {
				if (should_add_all_cars ()) {
					add_new_row ().Init ((byte)(i * 13), maybe_replace_with_long_name (car_list [i].driver_name, i), get_sprite (car_list [i]));
				}
			} else {
				NetCarEntry ne = (NetCarEntry)car_list [i];
				if (!ne.is_human) {
					continue;
				}
				// mp_idx is the index each row later reads from the chat activity array.
				add_new_row().Init ((byte)ne.mp_idx, ne.driver_name, get_sprite (car_list [i]));
			}
		}
	}

	void Awake()
	{
		if (!is_enabled ()) {
			m_prototype_row.gameObject.SetActive (false);
			return;
		}
		if (m_controller_art != null) {
			m_controller_art.SetActive(false);
		}
		m_activity = new CryptoDLL.ChatActivity ();
		m_rows = new List<VSMultiplayerUserListRow>(40);
		// Kept at 1 or more before init_rows runs, because add_new_row divides by it.
		m_max_rows_per_column = DORNEMEXMath.iMax(1, m_max_rows_per_column);
		init_rows ();
	}

	void Start()
	{
		if (m_activity == null) {
			return;
		}
		if (m_background_darkener != null) {
			m_background_darkener.SetActive(true);
		}
		// The prototype is hidden here rather than in Awake, because the clones made in Awake copy
		// its active state.
		m_prototype_row.gameObject.SetActive (false);
	}

	void Update()
	{
		if (m_activity == null) {
			return;
		}

		update_chat_activity ();
	}
}
