/*
 * Answers controller button queries for UI objects, reporting a press only when the shared input
 * flag is on and the asking object is interactive. Logical CONTROLLER_BUTTONS are translated
 * through a fixed table into GameDigitalControlType values, and both GetButtonDown overloads meet
 * in one private check that reads player 0's controls. The enable flag is static, so turning it
 * off silences every caller until it is turned back on.
 */
using UnityEngine;
using System.Collections.Generic;
namespace DORNEMEX.Input
{
    public static class DORNEMEX_ControllerInput
    {
        /// <summary>
        /// Global gate checked on every query; starts enabled.
        /// </summary>
        static bool m_enable_input = true;

        /// <summary>
        /// Eleven fixed pairs, built once; a button value missing from this table makes the indexer
        /// in GetButtonDown throw KeyNotFoundException.
        /// </summary>
        static Dictionary<CONTROLLER_BUTTONS, GameDigitalControlType> m_control_dict = new Dictionary<CONTROLLER_BUTTONS, GameDigitalControlType>()
    {
      {CONTROLLER_BUTTONS.ACCEPT, GameDigitalControlType.UI_ACCEPT},
      {CONTROLLER_BUTTONS.CANCEL, GameDigitalControlType.UI_CANCEL},
      {CONTROLLER_BUTTONS.ALT1, GameDigitalControlType.UI_ALT_1},
      {CONTROLLER_BUTTONS.ALT2, GameDigitalControlType.UI_ALT_2},
      {CONTROLLER_BUTTONS.START, GameDigitalControlType.UI_START},
      {CONTROLLER_BUTTONS.D_PAD_DOWN, GameDigitalControlType.UI_DOWN},
      {CONTROLLER_BUTTONS.D_PAD_LEFT, GameDigitalControlType.UI_LEFT},
      {CONTROLLER_BUTTONS.D_PAD_RIGHT, GameDigitalControlType.UI_RIGHT},
      {CONTROLLER_BUTTONS.D_PAD_UP, GameDigitalControlType.UI_UP},
      {CONTROLLER_BUTTONS.R_SHOULDER, GameDigitalControlType.UI_NEXT_PAGE},
      {CONTROLLER_BUTTONS.L_SHOULDER, GameDigitalControlType.UI_PREV_PAGE},
    };

        static bool get_button_down(UnityEngine.GameObject who, GameDigitalControlType b)
        {
            if (IsGameObjectInteractive(who) && m_enable_input)
            {
                // Only player index 0 is read, whoever the object belongs to.
                return InputSys.Global().GetPlayerControls(0).ButtonHit(b);
            }
            return false;
        }

        // simple return for whatever-input-dependent 
        public static bool IsInputActive()
        {
            return m_enable_input;
        }
        public static void SetInputActive(bool enabled)
        {
            m_enable_input = enabled;
        }

        public static bool IsGameObjectInteractive(GameObject who)
        {
            // GetComponentsInParent includes the object itself, so one non-interactable
            // CanvasGroup anywhere up the chain blocks input.
            CanvasGroup[] grps = who.GetComponentsInParent<CanvasGroup>();
            for (int i = 0; i < grps.Length; i++)
            {
                if (!grps[i].interactable) return false;
            }
            return true;
        }

        public static bool GetButtonDown(UnityEngine.GameObject who, CONTROLLER_BUTTONS button)
        {
            var y = m_control_dict[button];
            return get_button_down(who, y);
        }

        // for wacky types
        public static bool GetButtonDown(UnityEngine.GameObject who, GameDigitalControlType button)
        {
            return get_button_down(who, button);
        }




    }

}
