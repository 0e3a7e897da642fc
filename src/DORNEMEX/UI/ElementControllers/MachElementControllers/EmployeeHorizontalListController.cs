/*
 * Binds the shared horizontal list controller to employee card data and EmployeeCard visuals,
 * adding nothing of its own.
 */
using UnityEngine;
using TMPro;

using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.AudioSystem;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
	public class EmployeeHorizontalListController : MachHorizontalListController<EmployeeCardDataElement, EmployeeCard>
	{
	}
}
