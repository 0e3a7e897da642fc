/*
 * Vertical menu of results rows where the caller supplies both the data elements and already-built
 * visual rows, which go straight to the base setup.
 */
using DORNEMEX.UI.Elements.MachElements;
using System.Collections.Generic;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachResultsVerticalMenuController : MachVerticalMenuController<MachResultsDataElement, MachVerticalResultsVisualElement>
    {
        public void Initialize(List<MachResultsDataElement> data_els, List<MachVerticalResultsVisualElement> display_btns, string starting_id, DORNEMEXAnimationSystem anim_sys)
        {
            init_list_controller(data_els, display_btns, starting_id, anim_sys);
        }
    }
}
