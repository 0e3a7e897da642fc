/*
 * Pairs MachBasicListDataElement data with MachSeasonScheduleListDisplayElement visuals; all list
 * behaviour is inherited.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachSeasonScheduleHorizontalListController : MachHorizontalListController<MachBasicListDataElement, MachSeasonScheduleListDisplayElement>
    {
    }
}
