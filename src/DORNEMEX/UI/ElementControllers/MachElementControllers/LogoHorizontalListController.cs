/*
 * Pairs BasicTitleImageDataElement data with LogoCard visuals; all list behaviour is inherited.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class LogoHorizontalListController : MachHorizontalListController<BasicTitleImageDataElement, LogoCard>
    {
    }
}
