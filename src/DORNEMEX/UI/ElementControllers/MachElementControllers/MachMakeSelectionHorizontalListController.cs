/*
 * Pairs MachBasicListDataElement data with Mach_MyDriver_MakeSelectButton visuals; all list
 * behaviour is inherited.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachMakeSelectionHorizontalListController : MachHorizontalListController<MachBasicListDataElement, Mach_MyDriver_MakeSelectButton>
    {
    }
}
