/*
 * Pairs MachLeagueDataElement data with MachHorizontalLeagueVisualElement visuals; all list
 * behaviour is inherited.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachLeagueHorizontalListController : MachHorizontalListController<MachLeagueDataElement, MachHorizontalLeagueVisualElement>
    {
    }
}
