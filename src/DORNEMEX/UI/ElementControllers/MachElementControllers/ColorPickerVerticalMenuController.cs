/*
 * Binds a vertical list controller to the color swatches already present under an attach point and
 * keeps the selection in view by moving a rect transform after every step. Initialize binds the
 * data and hides swatches at or past list_max. It then refreshes the selectable edges, forces a
 * canvas update so the layout positions are current, and only then positions the list.
 */
using DORNEMEX.UI.Elements.MachElements;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class ColorPickerVerticalMenuController : MachVerticalMenuController<MachColorSwatchListDataElement, Mach_ColorPickerSwatch>
    {
        [SerializeField]
        Transform m_button_attach_point;

        [SerializeField]
        RectTransform m_rect_transform;

        [SerializeField]
        float extra_offset_slide_y;

        public void Initialize(List<MachColorSwatchListDataElement> data_els, string starting_id, int list_max, DORNEMEXAnimationSystem anim_sys)
        {
            //init children
            List<Mach_ColorPickerSwatch> display_btns = new List<Mach_ColorPickerSwatch>();

            // The children, in sibling order, become the display buttons, so their count is
            // whatever the owner created under this transform.
            for (int i = 0; i < m_button_attach_point.childCount; ++i)
            {
                var child_trans = m_button_attach_point.GetChild(i);

                //set up data
                var child_btn = child_trans.GetComponent<Mach_ColorPickerSwatch>();
                display_btns.Add(child_btn);
            }

            init_list_controller(data_els, display_btns, starting_id, anim_sys);


            //need to set unused ones to hidden
            for (int i = list_max; i < display_btns.Count; ++i)
            {
                decal_set_as_hidden(i.ToString());
            }

            UpdateControllerSelectableEdges();


            //for some reason I have to refresh the canvas here before trying to get the heights to spin the items in the list
            Canvas.ForceUpdateCanvases();

            scroll_list();
        }

        /// <summary>
        /// Does nothing while m_is_enabled is false, so a disabled list neither moves nor scrolls.
        /// </summary>
        public override void SelectUp()
        {
            if (m_is_enabled == true)
            {
                base.SelectUp();
                scroll_list();
            }
        }

        public override void SelectDown()
        {
            if (m_is_enabled == true)
            {
                base.SelectDown();
                scroll_list();
            }
        }

        /// <summary>
        /// Step height is the distance between the first two buttons, so at least two display
        /// buttons are required. The offset is (selectable count / 2 - selected index - 0.5) steps
        /// plus extra_offset_slide_y. For example, with 9 selectable items, index 2 gives 2 steps
        /// and index 4 gives 0.
        /// </summary>
        void scroll_list()
        {
            float item_height = m_display_btns[1].transform.localPosition.y - m_display_btns[0].transform.localPosition.y;

            float half_top_margin_value = GetSelectableElementCount() * 0.5f;
            float val = half_top_margin_value - m_selected_display_idx;
            val -= 0.5f;
            Vector2 our_scroll_pos = m_rect_transform.anchoredPosition;
            our_scroll_pos.y = item_height * val + extra_offset_slide_y;
            m_rect_transform.anchoredPosition = our_scroll_pos;
        }

        /// <summary>
        /// Disabling, making unselectable and hiding together keep navigation and display off the
        /// padding entries.
        /// </summary>
        void decal_set_as_hidden(string id)
        {
            SetIsEnabledById(id, false);
            SetIsSelectableById(id, false);
            SetIsVisibleById(id, false);
        }


    }
}
