/*
 * Vertical menu showing MachLeagueDataElement entries on MachHorizontalLeagueVisualElement
 * components found on the children of one attach point. The components are collected in child
 * order and passed with the data to the base setup.
 */
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachLeagueVerticalMenuController : MachVerticalMenuController<MachLeagueDataElement, MachHorizontalLeagueVisualElement>
    {
        /// <summary>
        /// Parent whose direct children, in hierarchy order, become the menu's buttons.
        /// </summary>
        [SerializeField] private Transform m_button_attach_point;

        public void Initialize(List<MachLeagueDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_sys)
        {
            List<MachHorizontalLeagueVisualElement> visuals = new List<MachHorizontalLeagueVisualElement>();

            // Every child is used regardless of the data count.
            for (int i = 0; i < m_button_attach_point.childCount; i++)
            {
                Transform attach_xform = m_button_attach_point.GetChild(i);
                MachHorizontalLeagueVisualElement el = attach_xform.GetComponent<MachHorizontalLeagueVisualElement>();
                visuals.Add(el);
            }
            init_list_controller(data_els, visuals, starting_id, anim_sys);
        }
    }
}
