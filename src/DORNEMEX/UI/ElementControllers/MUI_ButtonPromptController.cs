/*
 * Lays out the button prompts under this object in a row whose horizontal slots and height depend
 * on the chosen screen style. Start moves the bar to the end of its parent's children and then
 * runs UpdateData. UpdateData collects every MUI_ButtonPrompt among the children, rewrites each
 * one's local position from the per-style tables, and forces the canvases to rebuild.
 * ExecuteInEditMode lets the same layout run in the editor.
 */
using UnityEngine;
using MGIUI = DORNEMEX.UI;
using MGIUIElements = DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.ElementControllers
{
    [ExecuteInEditMode]
    public class MUI_ButtonPromptController : MGIUI.ElementControllers.AElementController<MGIUI.Elements.IButtonPromptElement>
    {
        // bar data
        public enum BUTTON_PROMPT_SCREEN_STYLE { FULL_SCREEN, POP_UP_DEFAULT, POP_UP_LONG }
        /// <summary>
        /// Chooses which x table UpdateData reads and which height it uses; FULL_SCREEN is the only
        /// style with its own height, and both popup styles share the popup y.
        /// </summary>
        public BUTTON_PROMPT_SCREEN_STYLE buttonPromptScreenStyle;

        // button positions
        private float[] button_pos_fullscreen_x = { 510.0f, -793f, -425f, 40f }; // max 4 buttons
        private float[] button_pos_popup_x = { 512.0f, 200f, 280f, 340f }; // max 4 buttons
        private float[] button_pos_popup_long_x = { 347f, -390f, -8f, 40f }; // max 4 buttons
        private const float button_pos_fullscreen_y = 70.0f;
        private const float button_pos_popup_y = 30.0f;
        private const float button_pos_z = 0f;

        // generic bar component data
        private static MGIUIElements.MUI_ButtonPrompt[] m_button_prompts;

	    protected override void Start()
	    {
	        // keep bar in front of main menu bg
	        transform.SetAsLastSibling();
	        UpdateData();
	    }

        public void UpdateData()
        {
            // update bar data and buttons positions
            m_button_prompts = GetComponentsInChildren<MGIUIElements.MUI_ButtonPrompt>();

			// Prompt i takes slot i of the selected table, so the child order returned by
			// GetComponentsInChildren decides placement; for example, the second prompt in
			// POP_UP_DEFAULT lands at x 200, y 30.
			for(int i = 0; i < m_button_prompts.Length; i++)
            {
                Vector3 pos = m_button_prompts[i].gameObject.transform.localPosition;

				if(buttonPromptScreenStyle == BUTTON_PROMPT_SCREEN_STYLE.FULL_SCREEN)
                {
                    pos.x = button_pos_fullscreen_x[i];
                }
                else if(buttonPromptScreenStyle == BUTTON_PROMPT_SCREEN_STYLE.POP_UP_DEFAULT)                    
                {
                    pos.x = button_pos_popup_x[i];
                }
                else
                {
                    pos.x = button_pos_popup_long_x[i];
                }

                // fullscreen position is slightly higher to accomodate D-pad addition
				if(buttonPromptScreenStyle == BUTTON_PROMPT_SCREEN_STYLE.FULL_SCREEN)
                {
                    pos.y = button_pos_fullscreen_y;
                }
                else
                {
                    pos.y = button_pos_popup_y;                        
                }

                // Z is reset to zero in every style, whatever the prompt's previous depth was.
                pos.z = button_pos_z;

                // localPosition is a struct so it needs to be reassigned
                if(m_button_prompts[i].gameObject.transform.localPosition != pos)
                {
                    m_button_prompts[i].gameObject.transform.localPosition = pos;
                }
            }

            // Makes the canvases pick up the new positions right away instead of at the end of the
            // frame.
            Canvas.ForceUpdateCanvases();
        }
    }
}
