/*
 * Snapshot of an employee's id, name, skills and skill caps for display. The private id field can
 * only be written through the id setter, and that setter also looks up the photo, so the photo
 * follows the current id.
 */
using UnityEngine;
using DORNEMEX.Game;
using DORNEMEX.Types;
using DORNEMEX.UI;

namespace DORNEMEX.GameState
{
	public class EmployeeDisplay
	{

		public EmployeeDisplay() {}
		
		public EmployeeDisplay(TeamEmployee employee)
		{
			id = employee.id;
			name = employee.name;
			engineSkillCap = employee.engineSkillCap;
			aerodynamicsSkillCap = employee.aerodynamicsSkillCap;
			suspensionSkillCap = employee.suspensionSkillCap;
			engineSkill = employee.engineSkill;
			aerodynamicsSkill = employee.aerodynamicsSkill;
			suspensionSkill = employee.suspensionSkill;
		}

		private EmployeeId employee_id;
		public EmployeeId id
		{
			get { return employee_id;}
			set
			{
				employee_id = value;
				// The photo is refreshed on every id assignment, including the one in the copying
				// constructor. An object built with the default constructor has no photo until id
				// is set.
				employee_photo = UIAssetWarehouse.GetEmployeePhoto(employee_id);
			}
		}

		private Sprite employee_photo;
		public Sprite photo { get { return employee_photo; } }
		
		public string name;

		public int engineSkill;
		public int aerodynamicsSkill;
		public int suspensionSkill;

		public int engineSkillCap;
		public int aerodynamicsSkillCap;
		public int suspensionSkillCap;

		/// <summary>
		/// This flag is not copied from the employee, so a new display starts with it false.
		/// </summary>
		public bool workComplete;
	}
}
