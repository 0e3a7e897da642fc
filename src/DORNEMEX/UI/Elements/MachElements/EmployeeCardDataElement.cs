/*
 * Holds an employee card's display data for a list: name, headshot, current and maximum engine,
 * aero and suspension stats, three highlight flags, an unassigned flag, an optional chassis icon
 * and a department index. The four data constructors all funnel into init, and each fills the
 * values it does not take with fixed defaults. The values are read back through the numbered
 * getters of AMachListDataElement. The name serves as both id and title.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements {
	public class EmployeeCardDataElement : AMachListDataElement {
		public EmployeeCardDataElement(string title, Sprite image, int engine_stat, int engine_stat_max, int aero_stat, int aero_stat_max, int susp_stat, int susp_stat_max) {
			// Basic card: not unassigned, all three stats highlighted, no chassis icon, and
			// department index -1.
			init(title, image, false, engine_stat, engine_stat_max, aero_stat, aero_stat_max, susp_stat, susp_stat_max, true, true, true, null, -1);
		}
		public EmployeeCardDataElement(string title, Sprite image, bool is_unassigned, int engine_stat, int engine_stat_max, int aero_stat, int aero_stat_max, int susp_stat, int susp_stat_max, bool using_engine, bool using_aero, bool using_suspension) {
			// Like the basic card, but with an explicit unassigned flag and a per-stat highlight
			// choice; there is still no chassis icon and the index is -1.
			init(title, image, is_unassigned, engine_stat, engine_stat_max, aero_stat, aero_stat_max, susp_stat, susp_stat_max, using_engine, using_aero, using_suspension, null, -1);
		}
		public EmployeeCardDataElement(string title, Sprite image, int engine_stat, int engine_stat_max, int aero_stat, int aero_stat_max, int susp_stat, int susp_stat_max, bool using_engine, bool using_aero, bool using_suspension, Sprite chassis_icon, int department_index) {
			// Card with a chassis icon and a department index; here the unassigned flag is always
			// false.
			init(title, image, false, engine_stat, engine_stat_max, aero_stat, aero_stat_max, susp_stat, susp_stat_max, using_engine, using_aero, using_suspension, chassis_icon, department_index);
		}
		public EmployeeCardDataElement(string title, Sprite image, int engine_stat, int engine_stat_max, int aero_stat, int aero_stat_max, int susp_stat, int susp_stat_max, int cost, bool is_too_expensive) {
			// The too-expensive flag is stored in the unassigned slot and the cost in the
			// department slot. For cards built this way, GetBool returns the too-expensive flag
			// and GetInt4 returns the cost; for example, a cost of 500 gives GetInt4() == 500.
			init(title, image, is_too_expensive, engine_stat, engine_stat_max, aero_stat, aero_stat_max, susp_stat, susp_stat_max, true, true, true, null, cost);
		}
		/// <summary>
		/// Minimal card keyed only by id: the name is the id as text, so 7 gives "7". Every other
		/// field keeps its type default, which means null sprites, zero stats and maxima, false
		/// flags and department 0 rather than -1.
		/// </summary>
		public EmployeeCardDataElement(int id, bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible) {
			m_name = id.ToString();
		}

		void init(string title, Sprite image, bool is_unassigned, int engine, int engine_max, int aero, int aero_max, int susp, int susp_max, bool highlight_engine, bool highlight_aero, bool highlight_susp, Sprite chassis_icon, int department_assigned_index) {
			m_name						= title;
			m_headshot					= image;
			m_is_unassigned				= is_unassigned;
			m_engine_stat				= engine;
			m_engine_stat_max			= engine_max;
			m_aero_stat					= aero;
			m_aero_stat_max				= aero_max;
			m_suspension_stat			= susp;
			m_suspension_stat_max		= susp_max;
			m_highlight_engine			= highlight_engine;
			m_highlight_aero			= highlight_aero;
			m_highlight_suspension		= highlight_susp;
			m_chassis_icon				= chassis_icon;
			m_department_assigned		= department_assigned_index;
		}

		public override string GetId() { return m_name; }
		public override string GetTitle()					{ return m_name; }
		public override Sprite GetImage()					{ return m_headshot; }
		public override Sprite GetImage2()					{ return m_chassis_icon; }
		/// <summary>
		/// GetInt to GetInt3 return the current stats and GetInt5 to GetInt7 their maxima, so
		/// GetInt4, the department index or cost, sits between the two groups.
		/// </summary>
		public override int GetInt()						{ return m_engine_stat; }
		public override int GetInt2()						{ return m_aero_stat; }
		public override int GetInt3()						{ return m_suspension_stat; }
		public override int GetInt4()						{ return m_department_assigned; }
		public override int GetInt5()						{ return m_engine_stat_max; }
		public override int GetInt6()						{ return m_aero_stat_max; }
		public override int GetInt7()						{ return m_suspension_stat_max; }
		/// <summary>
		/// GetBool is the unassigned or too-expensive flag; GetBool2 to GetBool4 say whether to
		/// highlight engine, aero and suspension.
		/// </summary>
		public override bool GetBool()						{ return m_is_unassigned; }
		public override bool GetBool2()						{ return m_highlight_engine; }
		public override bool GetBool3()						{ return m_highlight_aero; }
		public override bool GetBool4()						{ return m_highlight_suspension; }

		string m_name;
		Sprite m_headshot;
		bool m_is_unassigned;
		int m_engine_stat;
		int m_engine_stat_max;
		int m_aero_stat;
		int m_aero_stat_max;
		int m_suspension_stat;
		int m_suspension_stat_max;
		bool m_highlight_engine;
		bool m_highlight_aero;
		bool m_highlight_suspension;
		Sprite m_chassis_icon;
		int m_department_assigned;
	}
}
