/*
 * Vertical list of MachVListSubDataElement entries whose visuals come from the base class's
 * get_display_elements rather than from the caller.
 */
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;
using System.Collections.Generic;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachBasicVerticalListController : MachVerticalListController<MachVListSubDataElement, AMachVerticalListBase>
    {
        public void Initialize(List<MachVListSubDataElement> data_list,
                                                     string starting_id,
                                                     DORNEMEXAnimationSystem anim_system)
        {
            // The base supplies the display elements, so the caller passes only the data, the
            // starting id and the animation system.
            init_list_controller(data_list, get_display_elements(), starting_id, anim_system);
        }
    }
}
