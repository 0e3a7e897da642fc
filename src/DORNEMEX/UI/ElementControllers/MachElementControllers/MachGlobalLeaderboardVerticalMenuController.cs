/*
 * Vertical menu of global leaderboard rows taken from the children of one attach point; it also
 * keeps the selected row's highlight in step with the menu's enabled state. Initialize gathers the
 * rows in child order and passes them to the base setup. set_enabled marks the selected row
 * selected or deselected, then stores the flag and defers to the base.
 */
using DORNEMEX.UI.Elements.MachElements;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachGlobalLeaderboardVerticalMenuController : MachVerticalMenuController<MachMultiplayerGlobalLeaderboardRowDataElement, MachMultiplayerGlobalLeaderboardRow>
    {
        [SerializeField] private Transform m_button_attach_point;

        public void Initialize(List<MachMultiplayerGlobalLeaderboardRowDataElement> data_els,
                                                              string starting_id,
                                                              DORNEMEXAnimationSystem anim_sys)
        {
            List<MachMultiplayerGlobalLeaderboardRow> visuals = new List<MachMultiplayerGlobalLeaderboardRow>();

            // Each child becomes a row in child order, however many data elements there are.
            for (int i = 0; i < m_button_attach_point.childCount; i++)
            {
                Transform attach_xform = m_button_attach_point.GetChild(i);
                MachMultiplayerGlobalLeaderboardRow el = attach_xform.GetComponent<MachMultiplayerGlobalLeaderboardRow>();
                visuals.Add(el);
            }
            init_list_controller(data_els, visuals, starting_id, anim_sys);
        }

        protected override void set_enabled(bool enabled)
        {
            // Skipped before Initialize or when there are no rows, since there is no selected row
            // to update.
            if (m_display_btns != null && m_display_btns.Count > 0)
            {
                if (enabled)
                {
                    ((IMachListable<IMachMenuButtonDisplayable>)m_display_btns[m_selected_display_idx]).OnSelected();
                }
                else
                {
                    ((IMachListable<IMachMenuButtonDisplayable>)m_display_btns[m_selected_display_idx]).OnDeselected();
                }
            }
            m_is_enabled = enabled;
            base.set_enabled(enabled);
        }
    }
}
