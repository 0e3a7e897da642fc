/*
 * Binds the generic horizontal list controller to contract-slot buttons showing title-and-image
 * data, with no behavior of its own.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class ContractSlotHorizontalListController : MachHorizontalListController<BasicTitleImageDataElement, ContractSlotButton>
    {
    }
}
