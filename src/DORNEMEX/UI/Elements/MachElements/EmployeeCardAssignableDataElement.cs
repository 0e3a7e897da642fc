/*
 * Holds one employee's display data for a list entry that can be assigned to a department: a name,
 * a headshot sprite and four integers. The values are exposed through the generic getters of
 * AMachListDataElement, so a list view can read them without knowing this type. The name is both
 * the id and the title, so two employees with the same name share an id.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements {
	public class EmployeeCardAssignableDataElement : AMachListDataElement {
		/// <summary>
		/// Does not pass the enabled, selectable and visible flags to the base; use the other
		/// constructor to set them.
		/// </summary>
		public EmployeeCardAssignableDataElement(string name, Sprite headshot, int pertinent_stat_value, int pertinent_stat_dept, int speciality_dept, int dept_assigned) {
			init(name, headshot, pertinent_stat_value, pertinent_stat_dept, speciality_dept, dept_assigned);
		}
		/// <summary>
		/// Builds an empty placeholder with a blank name, no headshot and all four integers at
		/// zero. Its flags default to disabled, unselectable and visible.
		/// </summary>
		public EmployeeCardAssignableDataElement(bool is_enabled = false, bool is_selectable = false, bool is_visible = true) : base(is_enabled, is_selectable, is_visible) {
			m_name = string.Empty;
			m_headshot = null;
			m_useful_stat = 0;
			m_useful_department = 0;
			m_speciality_department = 0;
			m_department_assigned = 0;
		}

		void init(string title, Sprite image, int useful_stat, int useful_department, int speciality, int department_assigned_index) {
			m_name = title;
			m_headshot = image;
			m_useful_stat = useful_stat;
			m_useful_department = useful_department;
			m_speciality_department = speciality;
			m_department_assigned = department_assigned_index;
		}

		public override string GetId() { return m_name; }
		public override string GetTitle()					{ return m_name; }
		public override Sprite GetImage()					{ return m_headshot; }
		/// <summary>
		/// The four integers come back in constructor order: GetInt is the pertinent stat value,
		/// GetInt2 that stat's department, GetInt3 the speciality department and GetInt4 the
		/// assigned department index.
		/// </summary>
		public override int GetInt()						{ return m_useful_stat; }
		public override int GetInt2()						{ return m_useful_department; }
		public override int GetInt3()						{ return m_speciality_department; }
		public override int GetInt4()						{ return m_department_assigned; }

		string m_name;
		Sprite m_headshot;
		int m_useful_stat;
		int m_useful_department;
		int m_speciality_department;
		int m_department_assigned;
	}
}
