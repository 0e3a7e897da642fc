/*
 * Polls player 0's UI direction buttons every frame and raises one event per button hit, in the
 * order up, right, down, left. Several events can fire in the same frame.
 */
using UnityEngine;
using System;
using DORNEMEX.Input;

namespace DORNEMEX.UI
{

    public class UIW_MenuJoystick : MonoBehaviour
    {
        public event Action e_onJoystickUp;
        public event Action e_onJoystickDown;
        public event Action e_onJoystickLeft;
        public event Action e_onJoystickRight;

        void Update()
        {
            if (Application.isPlaying)
            {
                IPlayerControls player_controls = InputSys.Global().GetPlayerControls(0);
                if (player_controls.ButtonHit(GameDigitalControlType.UI_UP))
                {
                    // An event with no subscribers is null, so each one is checked before it is
                    // raised.
                    if (e_onJoystickUp != null)
                    {
                        e_onJoystickUp();
                    }
                }

                if (player_controls.ButtonHit(GameDigitalControlType.UI_RIGHT))
                {
                    if (e_onJoystickRight != null)
                    {
                        e_onJoystickRight();
                    }
                }

                if (player_controls.ButtonHit(GameDigitalControlType.UI_DOWN))
                {
                    if (e_onJoystickDown != null)
                    {
                        e_onJoystickDown();
                    }
                }

                if (player_controls.ButtonHit(GameDigitalControlType.UI_LEFT))
                {
                    if (e_onJoystickLeft != null)
                    {
                        e_onJoystickLeft();
                    }
                }
            }
        }
    }
}
