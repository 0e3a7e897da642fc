/*
 * Pairs MachExperienceListDataElement data with MachExperienceListDisplayElement visuals; all list
 * behaviour is inherited.
 */
using DORNEMEX.UI.Elements.MachElements;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachExperienceHorizontalListController : MachHorizontalListController<MachExperienceListDataElement, MachExperienceListDisplayElement>
    {
    }
}
