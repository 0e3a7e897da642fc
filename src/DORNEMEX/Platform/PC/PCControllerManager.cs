/*
 * Polls PC game controllers through XInput and DirectInput every frame and feeds them into a fixed
 * pair of virtual controllers. The constructor builds the virtual controllers first, then the
 * XInput slots and DirectInput devices that are added to them, loads their mappings, and hooks the
 * update and focus events on MessageRelay. On each update it compares Unity's joystick name list
 * with the previous one to decide whether to rebuild the DirectInput devices, polls every physical
 * device, and reloads virtual mappings when a rebuild happened or any device changed its connected
 * state. A physical device reports neutral input until its input moves far enough from a baseline
 * taken when it was first read, so a resting pad does not claim control. XInput pads go to the
 * virtual controllers only when the app runs as a game project; otherwise each one registers
 * itself directly with InputSys.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using DORNEMEX.Globals;
using DORNEMEX.Input;
using DORNEMEX.Types;


namespace DORNEMEX.Platform.PC
{
    public class PCControllerManager
    {
        #region Constants
        /// <summary>
        /// Stick movement threshold in raw units. With the signed 16-bit range used by map_axis, a
        /// stick has to travel more than about half of its reach from centre before it counts.
        /// </summary>
        private const  float ACTIVE_AXIS_THRESHOLD    = 16384f;
        /// <summary>
        /// Trigger movement threshold in raw units. Triggers read 0..255, so a trigger has to move
        /// more than about a quarter of its travel from its baseline.
        /// </summary>
        private const  float ACTIVE_TRIGGER_THRESHOLD = 64f;
        /// <summary>
        /// Number of XInput user slots. init_xinput creates one XInputController for each index
        /// from 0 to 3, whether or not a pad is present.
        /// </summary>
        private const  int   MAX_XINPUT_DEVICES       = 4;
        /// <summary>
        /// Compares the absolute change from the baseline strictly against the threshold. For
        /// example, with a baseline of 0 a reading of 16384 does not count, but 16385 does.
        /// </summary>
        private static bool  is_axis_in_use(float new_val, float old_val)
        {
            if (Mathf.Abs(new_val - old_val) > ACTIVE_AXIS_THRESHOLD)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Same test for triggers. With a baseline of 0, a reading of 64 does not count, but 65
        /// does.
        /// </summary>
        private static bool is_trigger_in_use(float new_val, float old_val)
        {
            if (Mathf.Abs(new_val - old_val) > ACTIVE_TRIGGER_THRESHOLD)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region XInput
        /// <summary>
        /// Wraps one XInput user index. It serves as an IPCController for the virtual controllers
        /// and, in simple mode, as an IMGIInputDevice registered directly with InputSys.
        /// </summary>
        public class XInputController : IPCController, IMGIInputDevice
        {
            private readonly int    m_dev_id;
            private readonly string m_name;

            private bool                       m_connected;
            /// <summary>
            /// Holds the latest polled state. Update resets it to default while the device is not
            /// yet in use, so every reader sees neutral input until then.
            /// </summary>
            private XInputImport.XInputState   m_state;
            /// <summary>
            /// Baseline captured on the first successful poll after a connection. check_is_in_use
            /// measures all movement against it.
            /// </summary>
            private XInputImport.XInputState   m_orig_state;
            private bool                       m_has_orig_state;
            /// <summary>
            /// Set once input departs from the baseline and stays set until a disconnect. It gates
            /// state reads and rumble.
            /// </summary>
            private bool                       m_is_in_use;

            /// <summary>
            /// idx is the XInput user index passed to GetState and SetState. The pad's state is
            /// unknown until the first Update poll.
            /// </summary>
            public XInputController(int idx)
            {
                m_dev_id     = idx;
                m_name       = string.Format("XInput {0}", m_dev_id);
                m_state      = new XInputImport.XInputState();
            }

            #region IMGIInputDevice
            string IMGIInputDevice.GetName()
            {
                return m_name;
            }

            string IMGIInputDevice.GetDisplayName()
            {
                return "XInput Controller";
            }

            /// <summary>
            /// Fills the virtual state straight from the cached gamepad: sticks scaled to -1..1,
            /// triggers to 0..1, and face buttons assigned by position (Y north, A south, B east, X
            /// west). The cache is zeroed while the device is not in use, so this reports neutral
            /// until activity is detected.
            /// </summary>
            void IMGIInputDevice.GetState(ref VirtualControllerState s)
            {
                var gp = m_state.Gamepad;

                s.SetAnalog(ControllerAnalogControlType.L_STICK_X, map_axis(gp.sThumbLX));
                s.SetAnalog(ControllerAnalogControlType.L_STICK_Y, map_axis(gp.sThumbLY));

                s.SetAnalog(ControllerAnalogControlType.R_STICK_X, map_axis(gp.sThumbRX));
                s.SetAnalog(ControllerAnalogControlType.R_STICK_Y, map_axis(gp.sThumbRY));
                
                s.SetAnalog(ControllerAnalogControlType.L_TRIGGER, map_trigger(gp.bLeftTrigger));
                s.SetAnalog(ControllerAnalogControlType.R_TRIGGER, map_trigger(gp.bRightTrigger));

                s.SetButton(ControllerDigitalControlType.START,    gp.IsButtonPressed(XInputImport.ButtonMask.START));
                s.SetButton(ControllerDigitalControlType.SELECT,   gp.IsButtonPressed(XInputImport.ButtonMask.BACK));

                s.SetButton(ControllerDigitalControlType.DPAD_UP,    gp.IsButtonPressed(XInputImport.ButtonMask.DPAD_UP));
                s.SetButton(ControllerDigitalControlType.DPAD_DOWN,  gp.IsButtonPressed(XInputImport.ButtonMask.DPAD_DOWN));
                s.SetButton(ControllerDigitalControlType.DPAD_LEFT,  gp.IsButtonPressed(XInputImport.ButtonMask.DPAD_LEFT));
                s.SetButton(ControllerDigitalControlType.DPAD_RIGHT, gp.IsButtonPressed(XInputImport.ButtonMask.DPAD_RIGHT));
                
                s.SetButton(ControllerDigitalControlType.NORTH,     gp.IsButtonPressed(XInputImport.ButtonMask.Y));
                s.SetButton(ControllerDigitalControlType.SOUTH,     gp.IsButtonPressed(XInputImport.ButtonMask.A));
                s.SetButton(ControllerDigitalControlType.EAST,      gp.IsButtonPressed(XInputImport.ButtonMask.B));
                s.SetButton(ControllerDigitalControlType.WEST,      gp.IsButtonPressed(XInputImport.ButtonMask.X));

                s.SetButton(ControllerDigitalControlType.L_BUMPER,    gp.IsButtonPressed(XInputImport.ButtonMask.LEFT_SHOULDER));
                s.SetButton(ControllerDigitalControlType.R_BUMPER,    gp.IsButtonPressed(XInputImport.ButtonMask.RIGHT_SHOULDER));

                s.SetButton(ControllerDigitalControlType.L_STICK,    gp.IsButtonPressed(XInputImport.ButtonMask.LEFT_THUMB));
                s.SetButton(ControllerDigitalControlType.R_STICK,    gp.IsButtonPressed(XInputImport.ButtonMask.RIGHT_THUMB));
            }

            bool IMGIInputDevice.IsPrimaryDevice()
            {
                return true;
            }

            void IMGIInputDevice.SetForceFeedback(float force)
            {
            }

            void IMGIInputDevice.SetRumble(float r1, float r2)
            {
                set_rumble(r1, r2);
            }

            bool IMGIInputDevice.DoesPersistAssociation()
            {
                return false;
            }

            void IMGIInputDevice.OnAssociated(int player_idx)
            {}

            void IMGIInputDevice.OnUnassociated()
            {}

            void IMGIInputDevice.OnEnterTrack()
            {}

            void IMGIInputDevice.OnLeaveTrack()
            {}
            
            DeviceCaps IMGIInputDevice.GetCaps()
            {
                return get_caps();
            }

            bool IMGIInputDevice.IsWheel()
            {
                return false;
            }

            float IMGIInputDevice.GetWheelSteeringRange()
            {
                return 0f;
            }

            void IMGIInputDevice.UpdateTelemetry(TelemetryData d)
            {

            }

            IMGIXboxOneController IMGIInputDevice.GetXboxOneController()
            {
                return null;
            }

            #endregion

            /// <summary>
            /// Acts only in simple mode. The pad is registered with InputSys and tied to player
            /// m_dev_id % 2, so slots 0 and 2 go to player 0 and slots 1 and 3 go to player 1.
            /// </summary>
            private void register_device()
            {
                if (should_use_simple_xinput_devices())
                {
                    InputSys.Global().RegisterDevice(this);
                    int player = (this.m_dev_id % 2);
                    InputSys.Global().GetPlayerControls(player).AssociateDevice(this);
                }
            }

            /// <summary>
            /// Counterpart of register_device, and likewise acts only in simple mode.
            /// </summary>
            private void deregister_device()
            {
                if (should_use_simple_xinput_devices())
                {
                    InputSys.Global().DeregisterDevice(this);
                }
            }

            /// <summary>
            /// Rumble is sent only while the pad is in use. Each motor value is tripled and
            /// clamped, so 0.2 becomes 0.6 and anything from 1/3 upward saturates at 1. The result
            /// is then scaled to 0..65535; for example, 0.6 becomes 39321.
            /// </summary>
            private void set_rumble(float r1, float r2)
            {
                if (m_is_in_use)
                {
                    r1 = Mathf.Clamp(r1 * 3f, 0f, 1f);
                    r2 = Mathf.Clamp(r2 * 3f, 0f, 1f);
                    var v = new XInputImport.XInputVibration();
                    v.wLeftMotorSpeed  = (ushort)(r1 * 65535.0f);
                    v.wRightMotorSpeed = (ushort)(r2 * 65535.0f);

                    XInputImport.SetState(m_dev_id, ref v);
                }
            }

            /// <summary>
            /// Passes the raw signed 16-bit stick range as the source range and -1..1 as the target
            /// range.
            /// </summary>
            private float map_axis(float val)
            {
                return DORNEMEXMath.Map(-32768f, 32767f, -1f, 1f, val);
            }

            /// <summary>
            /// Raw trigger range 0..255 is the source, 0..1 the target.
            /// </summary>
            private float map_trigger(float val)
            {
                return DORNEMEXMath.Map(0f, 255f, 0f, 1f, val);
            }

            /// <summary>
            /// The device counts as in use if any stick or trigger passes its threshold relative to
            /// the baseline, or if the button word differs at all. A single button press is
            /// therefore enough to activate it.
            /// </summary>
            private bool check_is_in_use()
            {
                if (PCControllerManager.is_axis_in_use(m_state.Gamepad.sThumbLX, m_orig_state.Gamepad.sThumbLX) ||
                    PCControllerManager.is_axis_in_use(m_state.Gamepad.sThumbLY, m_orig_state.Gamepad.sThumbLY) ||
                    PCControllerManager.is_axis_in_use(m_state.Gamepad.sThumbRX, m_orig_state.Gamepad.sThumbRX) ||
                    PCControllerManager.is_axis_in_use(m_state.Gamepad.sThumbRY, m_orig_state.Gamepad.sThumbRY) ||
                    PCControllerManager.is_trigger_in_use(m_state.Gamepad.bLeftTrigger, m_orig_state.Gamepad.bLeftTrigger) ||
                    PCControllerManager.is_trigger_in_use(m_state.Gamepad.bRightTrigger, m_orig_state.Gamepad.bRightTrigger) ||
                    m_state.Gamepad.wButtons != m_orig_state.Gamepad.wButtons)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Rumble is the only capability advertised, and only while the pad is connected.
            /// </summary>
            private DeviceCaps get_caps()
            {
                var ret = DeviceCaps.NONE;
                if (m_connected)
                {
                    ret |= DeviceCaps.RUMBLE;
                }
                return ret;
            }

            /// <summary>
            /// Per-frame poll. A zero result from GetState is taken as connected, and a change in
            /// connection triggers registration or deregistration before the in-use logic runs.
            /// </summary>
            void IPCController.Update()
            {
                var old_connect  = m_connected;
                // A fresh struct ensures that a failed read does not leave the previous frame's
                // data behind.
                m_state          = new XInputImport.XInputState();
                var res          = XInputImport.GetState(m_dev_id, ref m_state);
                m_connected      = (res == 0);
                if (old_connect && !m_connected)
                {
                    deregister_device();
                }
                else if (!old_connect && m_connected)
                {
                    register_device();
                }
                
                if (m_connected)
                {
                    if (!m_is_in_use)
                    {
                        // The baseline is taken once per connection, on the first poll after
                        // connecting. Later polls keep comparing against that same snapshot until
                        // activity is seen.
                        if (!m_has_orig_state)
                        {
                            m_orig_state     = m_state;
                            m_has_orig_state = true;
                        }
                        m_is_in_use = check_is_in_use();
                        if (!m_is_in_use)
                        {
                            // Clears the cache so that both GetState paths read neutral input
                            // until the pad is deliberately used.
                            m_state = new XInputImport.XInputState();
                        }
                    }
                }
                else
                {
                    // Resetting on disconnect makes the next connection capture a new baseline and
                    // pass the in-use test again.
                    m_has_orig_state = false;
                    m_is_in_use      = false;
                }
            }

            string IPCController.GetName()
            {
                return m_name;
            }

            /// <summary>
            /// The id equals the name, "XInput n", so it identifies the slot rather than the
            /// physical pad.
            /// </summary>
            string IPCController.GetId()
            {
                return m_name;
            }

            string IPCController.GetProductId()
            {
                return "XInput";
            }
            
            bool IPCController.IsConnected()
            {
                return m_connected;
            }

            /// <summary>
            /// The real state is forwarded only once the pad is in use; before that the output is
            /// cleared.
            /// </summary>
            void IPCController.GetState(ref NormalizedPCControllerState state)
            {
                if (m_is_in_use)
                {
                    state.SetFromXInputGamepad(m_state.Gamepad);
                }
                else
                {
                    state.Clear();
                }
            }

            /// <summary>
            /// Indices 0 to 13 have fixed names; any other index falls back to "Button n".
            /// </summary>
            string IPCController.GetButtonName(int idx)
            {
                switch(idx)
                {
                    case 0  : return "Up";
                    case 1  : return "Down";
                    case 2  : return "Left";
                    case 3  : return "Right";
                    case 4  : return "Start";
                    case 5  : return "Back";
                    case 6  : return "L Thumb";
                    case 7  : return "R Thumb";
                    case 8  : return "L Bumper";
                    case 9  : return "R Bumper";
                    case 10 : return "A";
                    case 11 : return "B";
                    case 12 : return "X";
                    case 13 : return "Y";
                    default : return string.Format("Button {0}", idx);
                }
            }
            
            DeviceCaps IPCController.GetCaps()
            {
                return get_caps();
            }

            void IPCController.SetRumble(float r1, float r2)
            {
                set_rumble(r1, r2);
            }

            void IPCController.SetForceFeedback(float f)
            {
                //no-op
            }

            void IPCController.UpdateTelemetry(TelemetryData data)
            {
                //no-op
            }

            IMGIKeyboard IPCController.GetKeyboard()
            {
                return null;
            }

        }

        #endregion //XInput

        #region DirectInput

        /// <summary>
        /// Wraps one DirectInput device index, which may be a joystick or a keyboard. For keyboards
        /// it also serves key queries through IMGIKeyboard.
        /// </summary>
        public class DirectInputController : IPCController, IMGIKeyboard
        {
            private int     m_dev_id;
            private Guid    m_guid;
            private Guid    m_product_guid;
            private string  m_name;
            private DirectInputControllerType m_type;

            private static readonly string[] s_key_names = null;

            
            /// <summary>
            /// Runs once per type and fills the 256-entry name table through get_key_name, so
            /// lookups later are plain array reads.
            /// </summary>
            static DirectInputController()
            {
                s_key_names = new string[256];
                for(int i = 0; i < 256; ++i)
                {
                    s_key_names[i] = get_key_name(i);
                }
                
            }

            private DORNEMEXJoyState m_state;
            /// <summary>
            /// State from the previous poll, used by key_is_hit to detect presses that start this
            /// frame.
            /// </summary>
            private DORNEMEXJoyState m_last_state;
            private DORNEMEXJoyState m_orig_state;
            private bool        m_has_orig_state;
            private bool        m_is_in_use;
            private bool        m_connected;
            /// <summary>
            /// Only IPCController.GetState honours this flag; key queries through IMGIKeyboard
            /// still read the live state.
            /// </summary>
            private bool        m_muted;

            /// <summary>
            /// Queries GUIDs, name and type from the native layer immediately, so GetDIType is
            /// valid right after construction.
            /// </summary>
            public DirectInputController(int idx)
            {
                m_dev_id     = idx;
                init();
            }

            #region IMGIKeyboard
            void IMGIKeyboard.SetMuted(bool b)
            {
                m_muted = b;
            }

            bool IMGIKeyboard.GetKeyDown(DORNEMEXKeyCode k)
            {
                return key_is_down(k);
            }

            bool IMGIKeyboard.GetKeyHit(DORNEMEXKeyCode k)
            {
                return key_is_hit(k);
            }
            #endregion

            /// <summary>
            /// Indices 256 and above fall back to "Button n"; lower indices use the prebuilt table.
            /// </summary>
            private string get_keyboard_button_name(int idx)
            {
                if (idx >= s_key_names.Length)
                {
                    return string.Format("Button {0}", idx);
                }
                return s_key_names[idx];
            }

            /// <summary>
            /// Only selected indices between 1 and 211 have names. Gaps such as 0, 84 to 86 and 89
            /// to 155 fall through to "Button n".
            /// </summary>
            private static string get_key_name(int idx)
            {
                switch (idx)
                {
                    case 1:         return "Esc";
                    case 2:         return "1";
                    case 3:         return "2";
                    case 4:         return "3";
                    case 5:         return "4";
                    case 6:         return "5";
                    case 7:         return "6";
                    case 8:         return "7";
                    case 9:         return "8";
                    case 10:        return "9";
                    case 11:        return "0";
                    case 12:        return "Minus";
                    case 13:        return "Equals";
                    case 14:        return "Backspace";
                    case 15:        return "Tab";
                    case 16:        return "Q";
                    case 17:        return "W";
                    case 18:        return "E";
                    case 19:        return "R";
                    case 20:        return "T";
                    case 21:        return "Y";
                    case 22:        return "U";
                    case 23:        return "I";
                    case 24:        return "O";
                    case 25:        return "P";
                    case 26:        return "[";
                    case 27:        return "]";
                    case 28:        return "Enter";
                    case 29:        return "L Ctrl";
                    case 30:        return "A";
                    case 31:        return "S";
                    case 32:        return "D";
                    case 33:        return "F";
                    case 34:        return "G";
                    case 35:        return "H";
                    case 36:        return "J";
                    case 37:        return "K";
                    case 38:        return "L";
                    case 39:        return ";";
                    case 40:        return "'";
                    case 41:        return "~";
                    case 42:        return "L Shift";
                    case 43:        return "\\";
                    case 44:        return "Z";
                    case 45:        return "X";
                    case 46:        return "C";
                    case 47:        return "V";
                    case 48:        return "B";
                    case 49:        return "N";
                    case 50:        return "M";
                    case 51:        return ",";
                    case 52:        return ".";
                    case 53:        return "/";
                    case 54:        return "R Shift";
                    case 55:        return "Numpad *";
                    case 56:        return "L Alt";
                    case 57:        return "Space";
                    case 58:        return "CapsLock";
                    case 59:        return "F1";
                    case 60:        return "F2";
                    case 61:        return "F3";
                    case 62:        return "F4";
                    case 63:        return "F5";
                    case 64:        return "F6";
                    case 65:        return "F7";
                    case 66:        return "F8";
                    case 67:        return "F9";
                    case 68:        return "F10";
                    case 69:        return "NumLock";
                    case 70:        return "ScrLock";
                    case 71:        return "Numpad 7";
                    case 72:        return "Numpad 8";
                    case 73:        return "Numpad 9";
                    case 74:        return "Numpad -";
                    case 75:        return "Numpad 4";
                    case 76:        return "Numpad 5";
                    case 77:        return "Numpad 6";
                    case 78:        return "Numpad +";
                    case 79:        return "Numpad 1";
                    case 80:        return "Numpad 2";
                    case 81:        return "Numpad 3";
                    case 82:        return "Numpad 0";
                    case 83:        return "Numpad .";
                    case 87:        return "F11";
                    case 88:        return "F12";
                    case 156:       return "Numpad Ent";
                    case 157:       return "R Ctrl";
                    case 181:       return "Numpad /";
                    case 184:       return "R Alt";
                    case 199:       return "Home";
                    case 200:       return "Up";
                    case 201:       return "PageUp";
                    case 203:       return "Left";
                    case 205:       return "Right";
                    case 207:       return "End";
                    case 208:       return "Down";
                    case 209:       return "PageDn";
                    case 210:       return "Ins";
                    case 211:       return "Del";
                    default:        return string.Format("Button {0}", idx);
                }
            }

            /// <summary>
            /// One GUID struct is reused for both queries. The device GUID is converted before
            /// GetProductGUID overwrites the struct.
            /// </summary>
            private void init()
            {
                m_state       = new DORNEMEXJoyState();
                m_last_state  = new DORNEMEXJoyState();
                GUID guid     = new GUID();
                DirectInputFFImport.GetDeviceGUID(m_dev_id, ref guid);
                m_guid = new Guid(guid.Data1, guid.Data2, guid.Data3, guid.Data4);

                DirectInputFFImport.GetProductGUID(m_dev_id, ref guid);
                m_product_guid = new Guid(guid.Data1, guid.Data2, guid.Data3, guid.Data4);
                m_name         = DirectInputFFImport.GetDeviceName(m_dev_id);
                m_type         = DirectInputFFImport.GetDeviceType(m_dev_id);
            }

            /// <summary>
            /// Indices above 127 are read as hat directions, four per hat in the order Up, Right,
            /// Down, Left. For example, 133 gives num 5, which is hat 1, type 1, producing "POV1
            /// Right".
            /// </summary>
            private string get_joystick_button_name(int idx)
            {
                if (idx > 127)
                {
                    int num = idx - 128;
                    int pov = num / 4;
                    int type = num % 4;

                    string pov_type = null;
                    switch (type)
                    {
                        case 0: pov_type = "Up";    break;
                        case 1: pov_type = "Right"; break;
                        case 2: pov_type = "Down";  break;
                        case 3: pov_type = "Left";  break;
                    }
                    return string.Format("POV{0} {1}", pov, pov_type);
                }

                return string.Format("Button {0}", idx);
            }

            /// <summary>
            /// Same test as the XInput version, applied to eight axes and eight button words. Any
            /// change in a button word counts as use.
            /// </summary>
            private bool check_is_in_use()
            {
                if (PCControllerManager.is_axis_in_use(m_state.axis0, m_orig_state.axis0) ||
                    PCControllerManager.is_axis_in_use(m_state.axis1, m_orig_state.axis1) ||
                    PCControllerManager.is_axis_in_use(m_state.axis2, m_orig_state.axis2) ||
                    PCControllerManager.is_axis_in_use(m_state.axis3, m_orig_state.axis3) ||
                    PCControllerManager.is_axis_in_use(m_state.axis4, m_orig_state.axis4) ||
                    PCControllerManager.is_axis_in_use(m_state.axis5, m_orig_state.axis5) ||
                    PCControllerManager.is_axis_in_use(m_state.axis6, m_orig_state.axis6) ||
                    PCControllerManager.is_axis_in_use(m_state.axis7, m_orig_state.axis7) ||
                    m_state.buttons0 != m_orig_state.buttons0 || m_state.buttons1 != m_orig_state.buttons1 ||
                    m_state.buttons2 != m_orig_state.buttons2 || m_state.buttons3 != m_orig_state.buttons3 ||
                    m_state.buttons4 != m_orig_state.buttons4 || m_state.buttons5 != m_orig_state.buttons5 ||
                    m_state.buttons6 != m_orig_state.buttons6 || m_state.buttons7 != m_orig_state.buttons7)
                {
                    return true;
                }
                return false;
            }

            private bool key_is_down(DORNEMEXKeyCode k)
            {
                return m_state.button_is_down((int)k);
            }

            /// <summary>
            /// A hit is a rising edge: the key is down in this poll and was up in the previous one.
            /// </summary>
            private bool key_is_hit(DORNEMEXKeyCode k)
            {
                int idx = (int)k;
                return m_state.button_is_down(idx) && !m_last_state.button_is_down(idx);
            }

            /// <summary>
            /// Frees the native device; the manager calls this before discarding the wrapper.
            /// </summary>
            public void ReleaseDevice()
            {
                DirectInputFFImport.ReleaseDevice(m_dev_id);
            }

            public DirectInputControllerType GetDIType()
            {
                return m_type;
            }

            /// <summary>
            /// Devices of INVALID type are never polled and always report as disconnected and
            /// unused.
            /// </summary>
            void IPCController.Update()
            {
                if (m_type == DirectInputControllerType.INVALID)
                {
                    m_connected      = false;
                    m_has_orig_state = false;
                    m_is_in_use      = false;
                    return;
                }
                // Must come before the new read so that key_is_hit can compare this frame with the
                // last.
                m_last_state        = m_state;
                m_state             = new DORNEMEXJoyState();
                bool is_ok          = DirectInputFFImport.GetDeviceState(m_dev_id, ref m_state);
                if (is_ok)
                {
                    m_connected = true;
                    if (!m_is_in_use)
                    {
                        if (!m_has_orig_state)
                        {
                            m_orig_state     = m_state;
                            m_has_orig_state = true;
                        }
                        
                        m_is_in_use      = check_is_in_use();
                        if (!m_is_in_use)
                        {
                            // Clears the state so that readers and key queries see nothing until
                            // the device is in use.
                            m_state = new DORNEMEXJoyState();
                        }
                    }
                }
                else
                {
                    // On a failed read, all flags reset, so a later successful read recaptures the
                    // baseline.
                    m_connected      = false;
                    m_has_orig_state = false;
                    m_is_in_use      = false;
                } 
            }

            string IPCController.GetName()
            {
                return m_name;
            }

            string IPCController.GetId()
            {
                return m_guid.ToString();
            }

            /// <summary>
            /// Keyboards report the fixed product id "Keyboard"; other devices report their product
            /// GUID.
            /// </summary>
            string IPCController.GetProductId()
            {
                return m_type == DirectInputControllerType.KEYBOARD ? "Keyboard" : m_product_guid.ToString();
            }

            /// <summary>
            /// Keyboards always report connected. As a result, update_pcc_fn never flags a mapping
            /// reload because of a keyboard.
            /// </summary>
            bool IPCController.IsConnected()
            {
                if (m_type == DirectInputControllerType.KEYBOARD)
                {
                    return true;
                }
                return m_connected;
            }

            /// <summary>
            /// Clears the output while the device is muted or not yet in use.
            /// </summary>
            void IPCController.GetState(ref NormalizedPCControllerState state)
            {
                if (!m_muted && m_is_in_use)
                {
                    state.SetFromDORNEMEXJoyState(m_state);
                }
                else
                {
                    state.Clear();
                }
            }

            string IPCController.GetButtonName(int idx)
            {
                if (m_type == DirectInputControllerType.KEYBOARD)
                {
                    return get_keyboard_button_name(idx);
                }
                return get_joystick_button_name(idx);
            }

            DeviceCaps IPCController.GetCaps()
            {
                return DirectInputFFImport.GetCaps(m_dev_id);
            }

            void IPCController.SetRumble(float r1, float r2)
            {
                //no-op
            }

            /// <summary>
            /// Force feedback goes to the device only while it is in use; rumble has no effect for
            /// DirectInput.
            /// </summary>
            void IPCController.SetForceFeedback(float f)
            {
                if (m_is_in_use)
                {
                    DirectInputFFImport.SetForce(m_dev_id, f);
                }
            }

            void IPCController.UpdateTelemetry(TelemetryData data)
            {
                if (m_is_in_use)
                {
                    DirectInputFFImport.UpdateTelemetry(m_dev_id, ref data);
                }
            }

            /// <summary>
            /// Returns itself only when the device is a keyboard. PCControllerManager.GetKeyboard
            /// relies on this to find one.
            /// </summary>
            IMGIKeyboard IPCController.GetKeyboard()
            {
                if(m_type == DirectInputControllerType.KEYBOARD)
                {
                    return this;
                }
                return null;
            }
        }

        #endregion // DirectInput

        #region Common Code
        /// <summary>
        /// Simple mode is any run mode other than the game project. In that mode, XInput pads
        /// bypass the virtual controllers and register with InputSys directly.
        /// </summary>
        private static bool should_use_simple_xinput_devices()
        {
            return !AppManager.AppRunModeIsGameProject();
        }

        //Normal devices
        private List<XInputController> m_xinput_devs;
        private List<DirectInputController> m_di_devs;

        //Virtual devices
        private const int  VIRTUAL_CONTROLLER_COUNT = 2;
        /// <summary>
        /// Always two virtual controllers. Every kept DirectInput device, and outside simple mode
        /// every XInput slot, is added to each of them.
        /// </summary>
        private VirtualPCController[] m_vcs;

        /// <summary>
        /// Updated from the focus event; update does nothing while this is false.
        /// </summary>
        private bool       m_has_focus;
        /// <summary>
        /// The joystick name list from the last comparison. A change in its length or any entry
        /// triggers a DirectInput rebuild.
        /// </summary>
        private string[]   m_unity_devices;

        /// <summary>
        /// The order matters: the virtual controllers must exist before init_xinput and
        /// init_directinput add devices to them, and mappings are loaded only after all devices are
        /// present.
        /// </summary>
        public PCControllerManager()
        {
            m_has_focus      = true;
            m_unity_devices  = UnityEngine.Input.GetJoystickNames();
            init_virtual_controllers();
            init_xinput();
            init_directinput();

            resolve_new_devices();
            MessageRelay.Instance.e_OnUpdate            += update;
            MessageRelay.Instance.e_OnApplicationFocus  += on_app_focus;
            
        }

        private bool can_read_input()
        {
            bool ret = false;

            return m_has_focus || ret;
        }

        private void init_virtual_controllers()
        {
            int num = VIRTUAL_CONTROLLER_COUNT;
            m_vcs   = new VirtualPCController[num];
            for(int i = 0; i < num; ++i)
            {
                m_vcs[i] = new VirtualPCController(i);
            }
        }

        /// <summary>
        /// Each slot is polled once right away, so a pad that is already connected registers (in
        /// simple mode) before the first frame.
        /// </summary>
        private void init_xinput()
        {
            XInputImport.Init();
            m_xinput_devs = new List<XInputController>(MAX_XINPUT_DEVICES);
            for (int i = 0; i < MAX_XINPUT_DEVICES; ++i)
            {
                m_xinput_devs.Add(new XInputController(i));
                var c = (IPCController)m_xinput_devs[i];
                c.Update();

                if (!should_use_simple_xinput_devices())
                {
                    for (int j = 0; j < m_vcs.Length; ++j)
                    {
                        m_vcs[j].AddController(m_xinput_devs[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Destroy is hooked to quit only if initialization succeeds. On failure the device list
        /// stays empty and no devices are acquired.
        /// </summary>
        private void init_directinput()
        {
            m_di_devs = new List<DirectInputController>();
            DirectInputFFImport.Init();
            if (DirectInputFFImport.Initialize())
            {
                MessageRelay.Instance.e_OnTrueApplicationQuit   += DirectInputFFImport.Destroy;
                RescanDirectInputDevices();
            }
        }

        /// <summary>
        /// Each device is removed from both virtual controllers before its native handle is
        /// released. The list is then emptied.
        /// </summary>
        private void clear_directinput_devices()
        {
            for (int i = 0; i < m_di_devs.Count; ++i)
            {
                for (int j = 0; j < m_vcs.Length; ++j)
                {
                    IPCController c = m_di_devs[i];
                    m_vcs[j].RemoveController(c);
                }
                m_di_devs[i].ReleaseDevice();
            }

            m_di_devs.Clear();
        }

        /// <summary>
        /// Devices of INVALID type are skipped. Each kept device is polled once and added to both
        /// virtual controllers.
        /// </summary>
        private void acquire_directinput_devices()
        {
            if (DirectInputFFImport.FindDevices())
            {
                int num = DirectInputFFImport.GetNumDevices();
                for (int i = 0; i < num; ++i)
                {
                    DirectInputController d = new DirectInputController(i);
                    if (d.GetDIType() == DirectInputControllerType.INVALID)
                    {
                        continue;
                    }
                    
                    m_di_devs.Add(d);
                    IPCController c = d;
                    c.Update();

                    for (int j = 0; j < m_vcs.Length; ++j)
                    {
                        m_vcs[j].AddController(d);
                    }
                }
            }
        }
        
        /// <summary>
        /// Flags a mapping reload when a device's connected state differs before and after its
        /// Update. It never clears need_resolve, so a flag raised earlier in the frame is kept.
        /// </summary>
        private void update_pcc_fn<T>(List<T> lst, ref bool need_resolve) where T : IPCController
        {
            for (int i = 0; i < lst.Count; ++i)
            {
                IPCController c = (IPCController)lst[i];
                bool          ok     = c.IsConnected();
                c.Update();
                if (ok != c.IsConnected())
                {
                    need_resolve = true;
                }
            }
        }
        
        /// <summary>
        /// Per-frame driver. It returns early without focus, detects device list changes, polls
        /// every device, and then updates the virtual controllers.
        /// </summary>
        private void update()
        {
            if (!can_read_input())
            {
                return;
            }
            
            bool need_resolve = false;
            string[] res      = UnityEngine.Input.GetJoystickNames();
            // Any change in the count or in a single name rebuilds every DirectInput wrapper,
            // which also resets their baselines and in-use flags.
            if (res.Length != m_unity_devices.Length)
            {
                RescanDirectInputDevices();
                need_resolve  = true;
                m_unity_devices = res;
            }
            // length is the same, check actual values
            else
            {
                int len = res.Length;
                for (int i = 0; i < len; ++i)
                {
                    if (res[i] != m_unity_devices[i])
                    {
                        RescanDirectInputDevices();
                        need_resolve   = true;
                        m_unity_devices = res;
                        break;
                    }
                }
            }

            //xinput and direct input devices
            update_pcc_fn(m_xinput_devs, ref need_resolve);
            update_pcc_fn(m_di_devs,     ref need_resolve);
            

            // Mappings are reloaded before each virtual controller's Update, so devices that
            // changed this frame are used straight away.
            for (int i = 0; i < m_vcs.Length; ++i)
            {
                if (need_resolve)
                {
                    IVirtualPCController vc = m_vcs[i];
                    vc.LoadMappings();
                }
                m_vcs[i].Update();
            }

        }

        private void on_app_focus(bool has_focus)
        {
            m_has_focus = has_focus;
        }

        /// <summary>
        /// Loads mappings once for both virtual controllers after the constructor has added all
        /// devices.
        /// </summary>
        private void resolve_new_devices()
        {
            for (int i = 0; i < m_vcs.Length; ++i)
            {
                IVirtualPCController vc = m_vcs[i];
                vc.LoadMappings();
            }
        }
        

        /// <summary>
        /// Kept apart from construction; it initializes each virtual controller and has to be
        /// called by the owner.
        /// </summary>
        public void Begin()
        {
            for (int i = 0; i < m_vcs.Length; ++i)
            {
                m_vcs[i].Init();
            }
        }
        
        /// <summary>
        /// Unhooks the per-frame and focus handlers. The DirectInput Destroy hook on quit is left
        /// in place.
        /// </summary>
        public void End()
        {
            MessageRelay.Instance.e_OnUpdate           -= update;
            MessageRelay.Instance.e_OnApplicationFocus -= on_app_focus;
        }

        /// <summary>
        /// Indices of 2 or more return null.
        /// </summary>
        public IVirtualPCController GetVirtualController(int idx)
        {
            if (idx >= m_vcs.Length)
            {
                return null;
            }
            return m_vcs[idx];
        }
        #endregion // Common Code

        /// <summary>
        /// Full rebuild: every current DirectInput device is detached and released, then the device
        /// list is enumerated again.
        /// </summary>
        public void RescanDirectInputDevices()
        {
            clear_directinput_devices();
            acquire_directinput_devices();
        }

        /// <summary>
        /// Returns the first DirectInput keyboard in list order, or null if there is none.
        /// </summary>
        public IMGIKeyboard GetKeyboard()
        {
            int count = m_di_devs.Count;
            for (int i = 0; i < count; ++i)
            {
                IPCController dev = m_di_devs[i];
                var kb = dev.GetKeyboard();
                if (kb != null)
                {
                    return kb;
                }
            }
            return null;
        }
        
    }

}
