/*
 * Pairs MachIncentiveListDataElement data with IncentiveContractButton visuals; all list behaviour
 * is inherited.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class IncentiveContractSelectionHorizontalListController : MachHorizontalListController<MachIncentiveListDataElement, IncentiveContractButton>
    {
    }
}
