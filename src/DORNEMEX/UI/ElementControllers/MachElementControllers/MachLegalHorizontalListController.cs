/*
 * Pairs MachBasicListDataElement data with MachLegalListDisplayElement visuals; all list behaviour
 * is inherited.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachLegalHorizontalListController : MachHorizontalListController<MachBasicListDataElement, MachLegalListDisplayElement>
    {
    }
}
