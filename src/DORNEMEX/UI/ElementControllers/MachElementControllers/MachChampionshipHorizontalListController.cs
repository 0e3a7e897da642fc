/*
 * Pairs MachChampionshipListDataElement data with MachChampionshipListDisplayElement visuals; all
 * list behaviour is inherited.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachChampionshipHorizontalListController : MachHorizontalListController<MachChampionshipListDataElement, MachChampionshipListDisplayElement>
    {
    }
}
