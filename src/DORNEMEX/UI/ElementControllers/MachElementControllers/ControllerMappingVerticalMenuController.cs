/*
 * Binds the generic vertical menu controller to controller-mapping buttons. Unlike the color
 * swatch list, the caller supplies the button instances to Initialize, which passes them straight
 * to the base setup. The title text is set separately through SetTitle.
 */
using DORNEMEX.UI.Elements.MachElements;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class ControllerMappingVerticalMenuController : MachVerticalMenuController<BasicTitleSubTitleBoolDataElement, ControllerMappingButton>
    {
        [SerializeField]
        private TextMeshProUGUI m_title;

        public void Initialize(List<BasicTitleSubTitleBoolDataElement> data_els, List<ControllerMappingButton> display_btns, string starting_id, DORNEMEXAnimationSystem anim_sys)
        {
            //set initial data
            init_list_controller(data_els, display_btns, starting_id, anim_sys);
        }

        public void SetTitle(string title_text)
        {
            // The title is always shown uppercase, whatever case the caller passes.
            m_title.text = title_text.ToUpper();
        }

    }
}
