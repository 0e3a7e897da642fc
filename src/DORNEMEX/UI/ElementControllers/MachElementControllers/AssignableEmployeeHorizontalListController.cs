/*
 * Binds assignable employee card data to employee card displays using the inherited horizontal
 * list behaviour.
 */
using DORNEMEX.UI.Elements.MachElements;





namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
public class AssignableEmployeeHorizontalListController : MachHorizontalListController<EmployeeCardAssignableDataElement, EmployeeCard_Assignable>
{
	public AssignableEmployeeHorizontalListController()
	{ }


}
}
