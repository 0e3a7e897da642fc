/*
 * Drives a vertical decal menu whose buttons are the Mach_DecalPicker children of an attach point,
 * taken in child order and handed with the data to the base list controller. After setup it shows
 * the decal-set selector and its label only when the paint kit builder reports more than one decal
 * set. It also hides the entries past the current set's decal count. Each move and the setup end
 * by sliding the menu's RectTransform so the selected entry sits near the middle of the filled
 * entries. SelectUp and SelectDown do nothing while the controller is disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.AudioSystem;
using DORNEMEX.Types;
using DORNEMEX.UI.PaintKitTextureBuilder;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class DecalPickerVerticalMenuController : MachVerticalMenuController<MachDecalListDataElement, Mach_DecalPicker>
    {
        [SerializeField] private TextMeshProUGUI m_decal_picker_text;
        [SerializeField] private GameObject m_decal_picker_set_selector;

        [SerializeField] private Transform m_button_attach_point;

        [SerializeField] private RectTransform m_rect_transform;
        [SerializeField] private float extra_offset_slide_y;

        /// <summary>
        /// Fully removes an entry from use by id: it can no longer be acted on, navigated to or
        /// seen.
        /// </summary>
        private void decal_set_as_hidden(string id)
        {
            SetIsEnabledById(id, false);
            SetIsSelectableById(id, false);
            SetIsVisibleById(id, false);
        }

        public void Initialize(List<MachDecalListDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_system)
        {
            List<Mach_DecalPicker> display_btns = new List<Mach_DecalPicker>();
            for (int i = 0; i < m_button_attach_point.childCount; i++)
            {
                Transform child = m_button_attach_point.GetChild(i);
                Mach_DecalPicker display_el = child.GetComponent<Mach_DecalPicker>();
                display_btns.Add(display_el);
            }

            init_list_controller(data_els, display_btns, starting_id, anim_system);

            if (PaintKitCarTextureBuilder.Instance.GetTotalDecalSets() > 1)
            {
                m_decal_picker_set_selector.SetActive(true);
                m_decal_picker_text.text = PaintKitCarTextureBuilder.Instance.GetDecalSetString();
            }
            else
                m_decal_picker_set_selector.SetActive(false);

            // Hide the entries that the selected decal set does not fill.
            for (int i = PaintKitCarTextureBuilder.Instance.GetTotalDecalsInSet(); i < data_els.Count - 1; i++)
            {
                decal_set_as_hidden(i.ToString());
            }
            // Runs after the hiding loop so it sees the entries just marked unselectable.
            UpdateControllerSelectableEdges();// again to be safe.

            scroll_list();
        }

        public override void SelectUp()
        {
            if (m_is_enabled)
            {
                base.SelectUp();
                scroll_list();
            }
        }

        public override void SelectDown()
        {
            if (m_is_enabled)
            {
                base.SelectDown();
                scroll_list();
            }
        }

        private void scroll_list()
        {
            // Calculate our button spacing.
            float button_y_range = m_display_btns[1].transform.localPosition.y - m_display_btns[0].transform.localPosition.y;

            // Get how many total decals are in the set we've selected.
            int total_count = PaintKitCarTextureBuilder.Instance.GetTotalDecalsInSet();

            // Determine halfway point.
            float half_count = total_count * 0.5f;

            // Calc difference between half count and selected idx, this will tell us what to add to offset
            float half_index_diff = half_count - m_selected_display_idx;

            // Change the position:
            Vector2 anc_pos = m_rect_transform.anchoredPosition;
            // With a spacing of -40, 6 decals (half 3) and display index 1, the difference is 2
            // and y becomes -80 plus the extra offset, so entries above the middle push the list
            // one way and those below push it the other.
            anc_pos.y = button_y_range * half_index_diff + extra_offset_slide_y;
            m_rect_transform.anchoredPosition = anc_pos;
        }
    }
}
