/*
 * Pairs an employee display with its assignment flag and the chassis and department it is tied to.
 */
using UnityEngine;
using DORNEMEX.Game;
using DORNEMEX.Types;

namespace DORNEMEX.GameState
{
	public class AssignableEmployee
	{
			public EmployeeDisplay employee;
			public bool isAssigned;
			public TeamChassisType chassis;
			public TeamDepartmentType department;
	}
}
