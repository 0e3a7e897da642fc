/*
 * Pairs an employee display with the cost of hiring that employee.
 */
using UnityEngine;

namespace DORNEMEX.GameState
{
	public class HireableEmployee
	{
		public EmployeeDisplay employee;
		public int hireCost;
	}
}
