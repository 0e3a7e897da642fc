/*
 * Vertical list of MachVListSubToggleDataElement entries whose visuals come from the base class's
 * get_display_elements rather than from the caller.
 */
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;
using System.Collections.Generic;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachToggleVerticalListController : MachVerticalListController<MachVListSubToggleDataElement, AMachVerticalListBase>
    {
        public void Initialize(List<MachVListSubToggleDataElement> data_list, string starting_id, DORNEMEXAnimationSystem anim_system)
        {
            init_list_controller(data_list, get_display_elements(), starting_id, anim_system);
        }
    }
}
