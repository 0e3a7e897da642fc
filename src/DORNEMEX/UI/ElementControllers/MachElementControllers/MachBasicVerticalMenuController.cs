/*
 * Vertical menu whose buttons are the MachVerticalMenuButtonVisualElement components on the
 * children of one attach point. They are gathered in child order and handed with the data to the
 * base setup.
 */
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;
using System.Collections.Generic;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachBasicVerticalMenuController : MachVerticalMenuController<MachBasicMenuDataElement, MachVerticalMenuButtonVisualElement>
    {
        /// <summary>
        /// Parent whose direct children, in hierarchy order, become the menu's buttons.
        /// </summary>
        [SerializeField] private Transform m_button_attach_point;

        public void Initialize(List<MachBasicMenuDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_sys)
        {
            List<MachVerticalMenuButtonVisualElement> visuals = new List<MachVerticalMenuButtonVisualElement>();

            // Every child is taken however many data elements there are, and child order becomes
            // button order.
            for (int i = 0; i < m_button_attach_point.childCount; i++)
            {
                Transform attach_xform = m_button_attach_point.GetChild(i);
                MachVerticalMenuButtonVisualElement el = attach_xform.GetComponent<MachVerticalMenuButtonVisualElement>();
                visuals.Add(el);
            }
            init_list_controller(data_els, visuals, starting_id, anim_sys);
        }
    }
}
