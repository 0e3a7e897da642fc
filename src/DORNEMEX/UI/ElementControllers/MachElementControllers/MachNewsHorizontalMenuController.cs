/*
 * Pairs MachNewsMenuDataElement data with Mach_ArticleBox visuals; all list behaviour is
 * inherited.
 */
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachNewsHorizontalMenuController : MachHorizontalListController<MachNewsMenuDataElement, Mach_ArticleBox>
    {
       
    }
}
