/*
 * Pairs BasicTitleImageDataElement data with InputListDisplayElement visuals; all behaviour is
 * inherited.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class InputHorizontalListController : MachHorizontalListController<BasicTitleImageDataElement, InputListDisplayElement>
    {
    }
}
