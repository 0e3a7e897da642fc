/*
 * Pairs MachColorSwatchListDataElement data with Mach_ColorPickerSwatch visuals; all list
 * behaviour is inherited.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachPaintKitColorPickerHorizontalListController : MachHorizontalListController<MachColorSwatchListDataElement, Mach_ColorPickerSwatch>
    {
    }
}
