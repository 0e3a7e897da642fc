/*
 * A list row that shows a color swatch, plus an A-button prompt while the row is selected. SetData
 * and Update both copy the data's color into the swatch with alpha forced to 1, so the swatch
 * follows color changes every frame. With no data, Update paints the swatch white. Selection only
 * toggles the prompt, and the navigation and visual hooks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachVerticalList_ColorPicker : AMachVListSwitchable
    {
        [SerializeField] private Image color_swatch;
        [SerializeField] private GameObject A_ButtonPrompt;

        protected bool m_is_selected;

        public override IEnumerator Increment(bool is_at_edge)
        {
            yield break;
        }

        public override IEnumerator Decrement(bool is_at_edge)
        {
            yield break;
        }

        public override void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system)
        {
        }

        public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
        {
        }

        public override void SetEnabled(bool enable)
        {
        }

        public override void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            gameObject.SetActive(m_data.IsVisible());
            
            Color color = m_data.GetColor();
            // Alpha is forced to 1 so that a translucent data color still shows as a solid swatch;
            // for example, (1, 0, 0, 0.2) displays as opaque red.
            color.a = 1f;
            color_swatch.color = color;
        }

        public override void OnSelected()
        {
            // The prompt is optional; when it is unassigned, selection has no visible effect.
            if(A_ButtonPrompt)
            {
                A_ButtonPrompt.SetActive(true);
            }
        }

        public override void OnDeselected()
        {
            if (A_ButtonPrompt)
            {
                A_ButtonPrompt.SetActive(false);
            }
        }

        void Update()
        {
            if (m_data != null)
            {
                Color color = m_data.GetColor();
                color.a = 1f;
                color_swatch.color = color;
            }
            else
            {
                color_swatch.color = Color.white;
            }
        }
    }
}
