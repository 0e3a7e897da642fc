/*
 * Turns one player's physical PC input devices into a single virtual controller by holding lists
 * of digital and analog mappings, each linking a virtual control to a button or axis index on a
 * device identified by its instance id. Mappings come from a per-player JSON save file, from
 * per-product `.devicemap` profiles in streaming assets, or from built-in XInput tables. Users can
 * add them interactively through frame-by-frame coroutines that watch for a button press or an
 * axis sweep. `resolve_active_devices` binds each mapping to an index shared by
 * `m_active_controllers` and `m_states`. `Update` then polls those devices, and `GetState` merges
 * their values into the virtual state. `Init` is meant to run after devices are added through
 * `AddController`, because mappings only resolve against devices already in `m_controllers`.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using DORNEMEX.Input;
using DORNEMEX.Globals;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.GameState;

namespace DORNEMEX.Platform.PC
{
    public class VirtualPCController : IMGIInputDevice, IVirtualPCController
    {
        /// <summary>
        /// One serialized link between a virtual control of type T and a physical button or axis,
        /// identified by `controller_id` and `control_idx`. `min`/`max` are used only for analog
        /// input, as the raw axis extents. `controller_idx` and `active` are runtime results of
        /// `resolve_active_devices`, though they are public and so get written to disk too.
        /// `deletable` stays false unless set, which both protects an entry from the clear methods
        /// and marks it with `*` in its displayed controller name.
        /// </summary>
        [Serializable]
        class InputMapping<T> : IInputMapping<T>
        {
            public string vcon_name;
            public bool active;
            public int controller_idx;
            public T virt_control;
            public string controller_id;
            public int control_idx;
            public float min;
            public float max;
            public string controller_name;
            public string control_name;
            public bool deletable;

            public InputMapping() { }
            /// <summary>
            /// Built-in analog entry, labelled "Analog n". `controller_id` stays null, so it cannot
            /// resolve until `add_mappings` rebinds it to a real device instance.
            /// </summary>
            public InputMapping(T virt_control, int control_idx, float min, float max)
            {
                default_init();
                this.control_name = string.Format("Analog {0}", control_idx);
                this.vcon_name = virt_control.ToString();
                this.virt_control = virt_control;
                this.control_idx = control_idx;
                this.min = min;
                this.max = max;
            }
            /// <summary>
            /// Built-in digital entry, labelled "Digital n". As with the analog constructor,
            /// `deletable` is false and `controller_id` is unset until `add_mappings` fills it.
            /// </summary>
            public InputMapping(T virt_control, int control_idx)
            {
                default_init();
                this.control_name = string.Format("Digital {0}", control_idx);
                this.vcon_name = virt_control.ToString();
                this.virt_control = virt_control;
                this.control_idx = control_idx;
            }
            /// <summary>
            /// Placeholder device name for built-in entries; `add_mappings` overwrites it with the
            /// real product name.
            /// </summary>
            void default_init()
            {
                this.controller_name = "DefaultXInput";
            }
            string IInputMapping<T>.GetControlName()
            {
                return this.control_name;
            }
            /// <summary>
            /// Entries that cannot be deleted get a leading asterisk, e.g. "*XInput 1", so the UI
            /// can tell them apart from user-made mappings.
            /// </summary>
            string IInputMapping<T>.GetControllerName()
            {
                if (!deletable)
                {
                    return string.Format("*{0}", controller_name);
                }
                return controller_name;
            }
            T IInputMapping<T>.GetVirtualControl()
            {
                return this.virt_control;
            }

        }

        /// <summary>
        /// Serialized shape of a mapping set, used both for the per-player save file and for
        /// `.devicemap` product profiles: one list of digital entries and one of analog entries.
        /// </summary>
        [Serializable]
        class MappingsSaveData
        {
            public List<InputMapping<ControllerDigitalControlType>> dig;
            public List<InputMapping<ControllerAnalogControlType>> ana;
            public MappingsSaveData() { }

            /// <summary>
            /// Snaps a value to the nearest half step, based on its fractional part. Below .25 it
            /// rounds down, from .25 to .75 inclusive it goes to .5, and above that it rounds up.
            /// Examples: 0.1 → 0, 0.3 → 0.5, 0.8 → 1. For negatives the fraction is measured from
            /// the floor, so -0.3 (floor -1, frac 0.7) → -0.5 and -0.9 (frac 0.1) → -1.
            /// </summary>
            static float round_extent(float val)
            {
                float floor = Mathf.Floor(val);
                float frac = val - floor;
                float ceil = Mathf.Ceil(val);
                if (frac >= 0.0f && frac < 0.25f)
                {
                    return floor;
                }
                else if (frac >= 0.25f && frac <= 0.75f)
                {
                    return floor + 0.5f;
                }
                return ceil;
            }
            /// <summary>
            /// Applies `round_extent` to both extents of every entry in both lists, so profile
            /// values captured from a slightly noisy sweep land on clean ranges. Both lists must be
            /// non-null.
            /// </summary>
            public void RoundExtents()
            {
                for (int i = 0; i < dig.Count; i++)
                {
                    InputMapping<ControllerDigitalControlType> m = dig[i];
                    m.min = round_extent(m.min);
                    m.max = round_extent(m.max);
                }
                for(int i = 0; i < ana.Count; i++)
                {
                    InputMapping<ControllerAnalogControlType> m = ana[i];
                    m.min = round_extent(m.min);
                    m.max = round_extent(m.max);
                }
            }
        }

        /// <summary>
        /// Keyboard button index treated as Escape. During interactive mapping it is never bound
        /// and it aborts the mapping coroutines, but only on a device whose product id equals
        /// `KEYBOARD_PRODUCT_ID`.
        /// </summary>
        const int KEYBOARD_ESC_BUTTON_IDX = 1;
        const string KEYBOARD_PRODUCT_ID = "Keyboard";
        readonly string m_name;
        readonly int m_player_idx;
        /// <summary>
        /// Every known device, in the order `AddController` received them; the mapping coroutines
        /// index their baseline snapshots by this order.
        /// </summary>
        List<IPCController> m_controllers;
        /// <summary>
        /// Devices referenced by at least one mapping; a mapping's `controller_idx` is an index
        /// into this list and into `m_states` at the same time.
        /// </summary>
        List<IPCController> m_active_controllers;
        List<NormalizedPCControllerState> m_states;
        List<InputMapping<ControllerDigitalControlType>> m_dig_controls;
        List<InputMapping<ControllerAnalogControlType>> m_ana_controls;

        /// <summary>
        /// The list capacities are only initial sizes; the lists grow as mappings are added.
        /// </summary>
        public VirtualPCController(int player_id)
        {
            this.m_player_idx = player_id;
            this.m_name = string.Format("VirtualPCController{0}", player_id);
            this.m_controllers = new List<IPCController>();
            this.m_active_controllers = new List<IPCController>();
            this.m_states = new List<NormalizedPCControllerState>();
            this.m_dig_controls = new List<InputMapping<ControllerDigitalControlType>>(55);
            this.m_ana_controls = new List<InputMapping<ControllerAnalogControlType>>(20);
        }

        /// <summary>
        /// Fixed switches that steer behaviour elsewhere: standard profiles are rounded on load,
        /// non-deletable entries are protected from clearing, default XInput mappings are not
        /// forced in game-project mode, and Escape cancels interactive mapping.
        /// </summary>
        static bool round_standard_mappings_on_load() { return true; }
        static bool obey_deletable() { return true; }
        static bool should_force_default_xinput_controls() { return false; }
        static bool escape_cancels_mapping() { return true; }

        /// <summary>
        /// Returns the first known device whose product id is "Keyboard", or null when none is
        /// present.
        /// </summary>
        IPCController find_keyboard()
        {
            for(int i = 0; i < m_controllers.Count; i++)
            {
                if(m_controllers[i].GetProductId() == KEYBOARD_PRODUCT_ID)
                {
                    return m_controllers[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the keyboard's live state into a fresh snapshot instead of using `m_states`, so it
        /// works even when the keyboard has no mappings. It returns false when there is no
        /// keyboard.
        /// </summary>
        bool peek_keyboard_button_is_down(int button_idx)
        {
            IPCController keyboard = find_keyboard();
            if(keyboard != null)
            {
                NormalizedPCControllerState capture_state = new NormalizedPCControllerState();
                keyboard.GetState(ref capture_state);
                return capture_state.buttons[button_idx];
            }
            return false;
        }

        /// <summary>
        /// Returns the index of the device with this id in `m_active_controllers`. A device not yet
        /// active is appended together with a fresh state slot, so both lists share the new index.
        /// The result is -1 when no known device has the id, for example a saved mapping for an
        /// unplugged pad.
        /// </summary>
        int try_add_active_controller(string id)
        {
            int res = m_active_controllers.FindIndex(x => x.GetId() == id);
            if (res < 0)
            {
                IPCController active_con = m_controllers.Find(x => x.GetId() == id);
                if (active_con != null)
                {
                    m_active_controllers.Add(active_con);
                    m_states.Add(new NormalizedPCControllerState());
                    return m_active_controllers.Count - 1;
                }
                return -1;//if that didnt work
            }
            return res;
        }

        /// <summary>
        /// Rebuilds the active device list from scratch by walking every mapping, digital first,
        /// and activating the device each one names. A device referenced by several mappings
        /// appears once, so all of them share one index. Mappings whose device is absent become
        /// inactive and are skipped by `GetState`.
        /// </summary>
        void resolve_active_devices()
        {
            m_active_controllers.Clear();
            for(int i = 0; i < m_dig_controls.Count; i++)
            {
                string id = m_dig_controls[i].controller_id;
                m_dig_controls[i].controller_idx = try_add_active_controller(id);
                m_dig_controls[i].active = (m_dig_controls[i].controller_idx >= 0);
            }
            for(int i = 0; i < m_ana_controls.Count; i++)
            {
                string id = m_ana_controls[i].controller_id;
                m_ana_controls[i].controller_idx = try_add_active_controller(id);
                m_ana_controls[i].active = (m_ana_controls[i].controller_idx >= 0);
            }
        }

        /// <summary>
        /// Built-in digital button and analog axis indices for a standard XInput pad. Every axis
        /// uses extents 0..1. Entries created by these constructors are non-deletable.
        /// </summary>
        MappingsSaveData get_default_xinput_config()
        {
            MappingsSaveData d = new MappingsSaveData();
            var td = new InputMapping<ControllerDigitalControlType>[] {
                new InputMapping<ControllerDigitalControlType>(ControllerDigitalControlType.DPAD_DOWN, 1),
                new InputMapping<ControllerDigitalControlType>(ControllerDigitalControlType.DPAD_LEFT, 2),
                new InputMapping<ControllerDigitalControlType>(ControllerDigitalControlType.DPAD_RIGHT, 3),
                new InputMapping<ControllerDigitalControlType>(ControllerDigitalControlType.DPAD_UP, 0),
                new InputMapping<ControllerDigitalControlType>(ControllerDigitalControlType.NORTH, 13),
                new InputMapping<ControllerDigitalControlType>(ControllerDigitalControlType.SOUTH, 10),
                new InputMapping<ControllerDigitalControlType>(ControllerDigitalControlType.EAST, 11),
                new InputMapping<ControllerDigitalControlType>(ControllerDigitalControlType.WEST, 12),
                new InputMapping<ControllerDigitalControlType>(ControllerDigitalControlType.L_BUMPER, 8),
                new InputMapping<ControllerDigitalControlType>(ControllerDigitalControlType.R_BUMPER, 9),
                new InputMapping<ControllerDigitalControlType>(ControllerDigitalControlType.START, 4),
                new InputMapping<ControllerDigitalControlType>(ControllerDigitalControlType.SELECT, 5),
                new InputMapping<ControllerDigitalControlType>(ControllerDigitalControlType.L_STICK, 6),
                new InputMapping<ControllerDigitalControlType>(ControllerDigitalControlType.R_STICK, 7),
            };
            InputMapping<ControllerAnalogControlType>[] ta = new InputMapping<ControllerAnalogControlType>[] {
                new InputMapping<ControllerAnalogControlType>(ControllerAnalogControlType.L_STICK_X, 0, 0.0f, 1.0f),
                new InputMapping<ControllerAnalogControlType>(ControllerAnalogControlType.L_STICK_Y, 1, 0.0f, 1.0f),
                new InputMapping<ControllerAnalogControlType>(ControllerAnalogControlType.R_STICK_X, 2, 0.0f, 1.0f),
                new InputMapping<ControllerAnalogControlType>(ControllerAnalogControlType.R_STICK_Y, 3, 0.0f, 1.0f),
                new InputMapping<ControllerAnalogControlType>(ControllerAnalogControlType.L_TRIGGER, 4, 0.0f, 1.0f),
                new InputMapping<ControllerAnalogControlType>(ControllerAnalogControlType.R_TRIGGER, 5, 0.0f, 1.0f),
            };
            d.dig = new List<InputMapping<ControllerDigitalControlType>>(td);
            d.ana = new List<InputMapping<ControllerAnalogControlType>>(ta);
            return d;
        }

        /// <summary>
        /// Extra non-deletable bindings for debug and macro controls, appended by
        /// `add_debug_xinput_mappings` on every load.
        /// </summary>
        MappingsSaveData get_xinput_debug_config()
        {
            MappingsSaveData d = new MappingsSaveData();
            var td = new InputMapping<ControllerDigitalControlType>[] {
                new InputMapping<ControllerDigitalControlType>(ControllerDigitalControlType.BLIMP_R_BUMPER, 9),
                new InputMapping<ControllerDigitalControlType>(ControllerDigitalControlType.SELECT, 5),
                new InputMapping<ControllerDigitalControlType>(ControllerDigitalControlType.MACRO_RECORD, 6),
                new InputMapping<ControllerDigitalControlType>(ControllerDigitalControlType.MACRO_PLAY, 7),
            };
            InputMapping<ControllerAnalogControlType>[] ta = new InputMapping<ControllerAnalogControlType>[] {
                new InputMapping<ControllerAnalogControlType>(ControllerAnalogControlType.BLIMP_L_STICK_X, 0, 0.0f, 1.0f),
                new InputMapping<ControllerAnalogControlType>(ControllerAnalogControlType.BLIMP_L_STICK_Y, 1, 0.0f, 1.0f),
                new InputMapping<ControllerAnalogControlType>(ControllerAnalogControlType.BLIMP_R_STICK_X, 2, 0.0f, 1.0f),
                new InputMapping<ControllerAnalogControlType>(ControllerAnalogControlType.BLIMP_R_STICK_Y, 3, 0.0f, 1.0f),
            };
            d.dig = new List<InputMapping<ControllerDigitalControlType>>(td);
            d.ana = new List<InputMapping<ControllerAnalogControlType>>(ta);
            return d;
        }

        /// <summary>
        /// Interactive digital binding. It snapshots every connected device, skips one frame, then
        /// each frame looks for a button that is down now but was up in the snapshot. A button held
        /// since the start therefore never counts. The snapshot list is indexed like
        /// `m_controllers`, so the loop is bounded by both counts in case devices change meanwhile.
        /// </summary>
        IEnumerator add_digital_mapping(ControllerDigitalControlType con)
        {
            List<NormalizedPCControllerState> old_states = new List<NormalizedPCControllerState>(m_controllers.Count);
            for (int i = 0; i < m_controllers.Count; i++)
            {
                NormalizedPCControllerState ks = new NormalizedPCControllerState();
                IPCController controller = m_controllers[i];//get the initial state
                if (controller.IsConnected())
                {
                    controller.GetState(ref ks);
                }
                old_states.Add(ks);
            }
            yield return null;//dont go straight away
            NormalizedPCControllerState s = new NormalizedPCControllerState();
            while (true)
            {
                for (int i = 0; i < m_controllers.Count && i < old_states.Count; i++)
                {
                    s.Clear();
                    IPCController controller = m_controllers[i];
                    if (controller.IsConnected())
                    {
                        controller.GetState(ref s);
                        NormalizedPCControllerState os = old_states[i];
                        for (int bi = 0; bi < s.buttons.Length; bi++)
                        {
                            if (s.buttons[bi] && os.buttons[bi] == false)//a new button just got pressed
                            {
                                InputMapping<ControllerDigitalControlType> m = new InputMapping<ControllerDigitalControlType>();
                                m.vcon_name = InputSys.Global().GetDigitalControlName(con);
                                m.virt_control = con;
                                m.controller_id = controller.GetId();
                                m.control_idx = bi;
                                m.controller_name = controller.GetName();
                                m.control_name = controller.GetButtonName(bi);
                                m.deletable = true;
                                // `continue` moves on to the next button, so Escape itself is
                                // never bound; the wrapping `AddDigitalMapping` sees Escape held
                                // and stops the whole coroutine.
                                if (escape_cancels_mapping() && controller.GetProductId() == KEYBOARD_PRODUCT_ID
                                    && bi == KEYBOARD_ESC_BUTTON_IDX)
                                {
                                    continue;//finish this itteration of the for loop 
                                }
                                // A binding identical in virtual control, device id and button
                                // index is not added twice, yet the press still ends the
                                // coroutine.
                                bool already_mapped = false;
                                for (int mi = 0; mi < m_dig_controls.Count; mi++)
                                {
                                    InputMapping<ControllerDigitalControlType> dm = m_dig_controls[mi];
                                    if (dm.virt_control == con && dm.controller_id == m.controller_id &&
                                        dm.control_idx == m.control_idx)
                                    {
                                        already_mapped = true;
                                        break;
                                    }
                                }
                                if (!already_mapped)
                                {
                                    m_dig_controls.Add(m);//the first button we see that got pressed should be like used!
                                }
                                yield break;
                            }
                        }
                    }
                }
                yield return null;//next frame we'll try again
            }
        }

        /// <summary>
        /// Interactive binding for one-way axes such as triggers. It snapshots every connected
        /// device as a baseline. Each frame it then picks the first axis that has moved more than
        /// 0.4 from that baseline, and records the value reached farthest from the baseline until
        /// the axis comes back within 0.25. The baseline becomes `min` and the peak becomes `max`.
        /// </summary>
        IEnumerator add_unidirection_analog_mapping(ControllerAnalogControlType con)
        {
            List<NormalizedPCControllerState> orig_states = new List<NormalizedPCControllerState>(m_controllers.Count);
            for (int i = 0; i < m_controllers.Count; i++)
            {
                NormalizedPCControllerState ks = new NormalizedPCControllerState();
                IPCController controller = m_controllers[i];//get the initial state
                if (controller.IsConnected())
                {
                    controller.GetState(ref ks);
                }
                orig_states.Add(ks);
            }
            int act_con = -1;
            int act_axis = -1;
            float best_val = 0.0f;//what was the rightmost or strongest value this axis has had so far
            float val = 0.0f;//what is the axis value now
            float delta = 0.0f;
            NormalizedPCControllerState s = new NormalizedPCControllerState();
            while (act_con == -1)
            {
                yield return null;
                for (int i = 0; i < m_controllers.Count && i < orig_states.Count; i++)
                {
                    IPCController controller = m_controllers[i];
                    s.Clear();
                    if (controller.IsConnected())
                    {
                        controller.GetState(ref s);
                        for (int ai = 0; ai < s.axes.Length; ai++)
                        {
                            float axis_delta = s.axes[ai] - orig_states[i].axes[ai];
                            if (Mathf.Abs(axis_delta) > 0.4f)//sizeable momentum of any axis is the only way to determine which controller the
                            {//users trying to map
                                act_con = i;
                                act_axis = ai;
                                val = s.axes[ai];
                                delta = Mathf.Abs(axis_delta);
                                break;
                            }
                        }
                        if (act_con != -1) { break; }
                    }
                }
            }
            // Peak tracking lags by one frame, because `best_val` is compared before the new
            // sample is read. Example with baseline 0 and readings 0.5, 0.9, 0.7, 0.1: the peak is
            // 0.5, then 0.9, it stays 0.9 at 0.7, and the loop exits at 0.1 (delta 0.1 ≤ 0.25),
            // giving min 0 and max 0.9.
            best_val = val;
            while (delta > 0.25f)//you have to get close to the original val to finish
            {
                yield return null;
                float best_delta = Mathf.Abs(best_val - orig_states[act_con].axes[act_axis]);
                if (delta > best_delta)
                {
                    best_val = val;//we've surpassed value so this is the best_val so far
                }
                m_controllers[act_con].GetState(ref s);
                val = s.axes[act_axis];
                delta = Mathf.Abs(val - orig_states[act_con].axes[act_axis]);
            }
            InputMapping<ControllerAnalogControlType> map = new InputMapping<ControllerAnalogControlType>();
            map.vcon_name = InputSys.Global().GetAnalogControlName(con);
            map.virt_control = con;
            map.controller_id = m_controllers[act_con].GetId();
            map.control_idx = act_axis;
            map.min = orig_states[act_con].axes[act_axis];
            map.max = best_val;
            map.controller_name = m_controllers[act_con].GetName();
            map.control_name = string.Format("Axis {0}", act_axis);
            map.deletable = true;
            // If this control is already bound to the same device axis, the existing entry's
            // extents are updated in place instead of adding a second entry.
            bool already_mapped = false;
            for (int i = 0; i < m_ana_controls.Count; i++)
            {
                InputMapping<ControllerAnalogControlType> m = m_ana_controls[i];
                if (m.virt_control == con && m.controller_id == map.controller_id && m.control_idx == map.control_idx)
                {
                    already_mapped = true;
                    m.min = map.min;
                    m.max = map.max;
                    break;
                }
            }
            if (!already_mapped)
            {
                m_ana_controls.Add(map);
            }
        }

        /// <summary>
        /// Interactive binding for two-way axes. After an axis moves more than 0.3 from its
        /// baseline, it follows two sweeps. The first extreme reached becomes `min`, and the second
        /// extreme, measured as distance from `min`, becomes `max`. Because of that order the axis
        /// can end up mapped inverted, with `min` numerically larger than `max`.
        /// </summary>
        IEnumerator add_bidirection_analog_mapping(ControllerAnalogControlType con)
        {
            List<NormalizedPCControllerState> orig_states = new List<NormalizedPCControllerState>(m_controllers.Count);
            for (int i = 0; i < m_controllers.Count; i++)
            {
                NormalizedPCControllerState ks = new NormalizedPCControllerState();
                IPCController controller = m_controllers[i];//get the initial state
                if (controller.IsConnected())
                {
                    controller.GetState(ref ks);
                }
                orig_states.Add(ks);
            }
            int act_con = -1;
            int act_axis = -1;
            float delta = 0.0f;
            NormalizedPCControllerState s = new NormalizedPCControllerState();
            while (act_con == -1)
            {
                yield return null;
                for (int i = 0; i < m_controllers.Count && i < orig_states.Count; i++)
                {
                    IPCController controller = m_controllers[i];
                    s.Clear();
                    if (controller.IsConnected())
                    {
                        controller.GetState(ref s);
                        for (int ai = 0; ai < s.axes.Length; ai++)
                        {
                            float axis_delta = s.axes[ai] - orig_states[i].axes[ai];
                            if (Mathf.Abs(axis_delta) > 0.3f)
                            {
                                act_con = i;
                                act_axis = ai;
                                delta = axis_delta;
                                break;
                            }
                        }
                        if (act_con != -1) { break; }
                    }
                }
            }
            // First sweep: keep the reading farthest from the baseline and stop once the axis
            // falls back 0.3 or more from that peak distance. Example with baseline 0 and readings
            // -0.5, -1.0, -0.2: the peak distance becomes 1.0 at -1.0, then -0.2 is 0.8 short of
            // it, so `min` = -1.
            IPCController con_device = m_controllers[act_con];
            float max_delta = delta;//this should be our original delta
            float best_val = s.axes[act_axis];//this should be our original axis val
            float cur_delta = max_delta;
            do
            {
                yield return null;
                s.Clear();
                con_device.GetState(ref s);
                cur_delta = Mathf.Abs(s.axes[act_axis] - orig_states[act_con].axes[act_axis]);
                if (cur_delta > max_delta)
                {
                    best_val = s.axes[act_axis];
                    max_delta = cur_delta;
                }
            } while (max_delta - cur_delta < 0.3f);
            // Second sweep measures distance from `min`, starting from the current reading.
            // Continuing the example, the start is 0.8 away at -0.2, then readings 0.5, 1.0 and
            // 0.6 give distances 1.5, 2.0 and 1.6. The last is 0.4 short of 2.0, so `max` = 1.
            float min = best_val;
            max_delta = Mathf.Abs(s.axes[act_axis] - min);
            best_val = s.axes[act_axis];//we reset out delta checks so to speak
            do
            {
                yield return null;
                s.Clear();
                con_device.GetState(ref s);
                cur_delta = Mathf.Abs(s.axes[act_axis] - min);
                if (cur_delta > max_delta)
                {
                    best_val = s.axes[act_axis];
                    max_delta = cur_delta;
                }
            } while (max_delta - cur_delta < 0.3f);
            float max = best_val;
            InputMapping<ControllerAnalogControlType> map = new InputMapping<ControllerAnalogControlType>();
            map.vcon_name = InputSys.Global().GetAnalogControlName(con);
            map.virt_control = con;
            map.controller_id = m_controllers[act_con].GetId();
            map.control_idx = act_axis;
            map.min = min;
            map.max = max;
            map.controller_name = m_controllers[act_con].GetName();
            map.control_name = string.Format("Axis {0}", act_axis);
            map.deletable = true;
            // As in the one-way version, a matching device axis binding has its extents
            // overwritten rather than being duplicated.
            bool already_mapped = false;
            for (int i = 0; i < m_ana_controls.Count; i++)
            {
                InputMapping<ControllerAnalogControlType> m = m_ana_controls[i];
                if (m.virt_control == con && m.controller_id == map.controller_id && m.control_idx == map.control_idx)
                {
                    m.min = min;
                    m.max = max;
                    already_mapped = true;
                    break;
                }
            }
            if (!already_mapped)
            {
                m_ana_controls.Add(map);
            }
        }

        /// <summary>
        /// Returns the part of a product id before the first '-', or the whole string when there is
        /// none. This is the key matched against `.devicemap` file name prefixes.
        /// </summary>
        static string get_pid_vid(string product_guid)
        {
            string[] pidvid = product_guid.Split('-');
            return pidvid[0];
        }

        /// <summary>
        /// Returns everything after the first four characters; `Substring` throws when the input is
        /// shorter than four.
        /// </summary>
        static string get_vid_from_pidvid(string pidvid)
        {
            return pidvid.Substring(4);//the last four characters of this are the VID
        }

        /// <summary>
        /// Three known vendor ids map to a generic profile base name. Any other id gives "Unknown",
        /// so the fallback looks for "{vid}_Unknown.devicemap".
        /// </summary>
        static string get_generic_devmap_filename_for_vid(string vid)
        {
            switch (vid)
            {
                case "0eb7":
                    return "Generic_Fanatec";
                case "044f":
                    return "Generic_Thrustmaster";
                case "046d":
                    return "Generic_Logitech";
            }
            return "Unknown";
        }

        static string get_config_path()
        {
            return Path.Combine(AppManager.GetApplicationUserDirectoryPath(), "Config");
        }

        /// <summary>
        /// Per-player save file name, e.g. player 1 → "User1Controls.cfg" inside the user `Config`
        /// folder.
        /// </summary>
        static string get_config_filename(int player_idx)
        {
            return string.Format("User{0}Controls.cfg", player_idx);
        }

        static string get_standard_config_path()
        {
            return Path.Combine(PlatformStreamingAssetsHelper.GetPath(PlatformStreamingAssetsHelper.Location.PlatformSpecific), "ControllerProfiles");
        }

        /// <summary>
        /// Returns null when the file is missing, cannot be read or fails to parse, since every
        /// exception is swallowed. Callers treat null as "no mappings".
        /// </summary>
        MappingsSaveData load_mappings_from_file(string path)
        {
            MappingsSaveData d = null;
            if (File.Exists(path))
            {
                try
                {
                    string content = File.ReadAllText(path);
                    d = JsonConvert.DeserializeObject<MappingsSaveData>(content, new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.None });
                }
                catch (Exception) { }
            }
            return d;
        }

        /// <summary>
        /// Writes indented JSON including type metadata. Any I/O or serialization error is
        /// swallowed and reported only by a false result.
        /// </summary>
        bool write_mappings_to_file(MappingsSaveData d, string path)
        {
            try
            {
                string content = JsonConvert.SerializeObject(d, Formatting.Indented, new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.All });
                File.WriteAllText(path, content);
                return true;
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Stamps every entry of a loaded set with the live device's instance id and name before
        /// appending, whatever ids the file carried. A single profile can therefore serve any
        /// device of that product. The `deletable` values from the file are kept. A null set is
        /// ignored.
        /// </summary>
        void add_mappings(MappingsSaveData d, string instance_id, string controller_name)
        {//this function makes the controller Id and name match Unitys "instance id" and "product name"
            //this is a way to ensure the current controllers that were automatically detected can be applied
            if (d != null)
            {
                for (int i = 0; i < d.dig.Count; i++)
                {
                    d.dig[i].controller_id = instance_id;
                    d.dig[i].controller_name = controller_name;
                }
                for (int i = 0; i < d.ana.Count; i++)
                {
                    d.ana[i].controller_id = instance_id;
                    d.ana[i].controller_name = controller_name;
                }
                m_dig_controls.AddRange(d.dig);
                m_ana_controls.AddRange(d.ana);
            }
        }

        /// <summary>
        /// Ordering matters here. The lists are cleared, then the saved file replaces them if it
        /// parses, and its devices are resolved first. `add_standard_mappings` then only fills in
        /// profiles for devices the save did not already cover. When there is no usable save,
        /// standard profiles alone are used. The debug XInput entries are appended in every case.
        /// </summary>
        void load_mappings()
        {
            m_dig_controls.Clear();
            m_ana_controls.Clear();
            m_active_controllers.Clear();
            bool loaded = false;
            if (has_saved_mappings())
            {
                string filename = get_config_filename(m_player_idx);
                if (Directory.Exists(get_config_path()))
                {
                    string mappings_path = Path.Combine(get_config_path(), filename);
                    MappingsSaveData d = load_mappings_from_file(mappings_path);
                    if (d != null)
                    {
                        // The lists are replaced by the deserialized ones rather than copied into,
                        // so later edits and `SaveMappings` work on these same list objects.
                        m_dig_controls = d.dig;
                        m_ana_controls = d.ana;
                        resolve_active_devices();
                        add_standard_mappings();
                        loaded = true;
                    }
                }
            }
            if (!loaded)
            {//if not loaded defaults
                load_standard_mappings();
            }
            add_debug_xinput_mappings();
        }

        /// <summary>
        /// Decides per known device whether this player should receive its product profile. XInput
        /// devices split on "XInput 1": player index 1 takes only that pad and any other index
        /// takes every other XInput pad. Non-XInput devices go only to player index 0. A device
        /// that is already active, for example from saved mappings, is skipped so its entries are
        /// not duplicated.
        /// </summary>
        void add_standard_mappings()
        {
            for (int i = 0; i < m_controllers.Count; i++)
            {
                string id = m_controllers[i].GetId();
                bool enable = false;
                if (id.StartsWith("XInput"))
                {
                    bool player_1 = (m_player_idx == 1);
                    if (player_1)
                    {
                        if (id == "XInput 1")
                        {
                            enable = true;
                        }
                    }
                    else if (id != "XInput 1") { enable = true; }
                }
                else
                {
                    enable = (m_player_idx == 0);//other devices assume player 1
                }
                if (enable)
                {
                    IPCController active_con = m_active_controllers.Find(x => x.GetId() == id);
                    if (active_con != null)
                    {
                        continue;
                    }
                    add_standard_product_mappings(m_controllers[i].GetProductId(), id, m_controllers[i].GetName());
                }
            }
            resolve_active_devices();
        }

        /// <summary>
        /// Discards every current mapping, including saved ones, and rebuilds from product profiles
        /// only.
        /// </summary>
        void load_standard_mappings()
        {
            m_dig_controls.Clear();
            m_ana_controls.Clear();
            m_active_controllers.Clear();
            add_standard_mappings();
        }

        /// <summary>
        /// Binds the built-in XInput table only to the pad whose id is "XInput {player index}",
        /// e.g. player 2 → "XInput 2". The id is also used as its display name. Existing mappings
        /// are kept and the new ones are appended.
        /// </summary>
        void load_default_xinput_mappings()
        {
            string player_controller_id = string.Format("XInput {0}", m_player_idx);
            for (int i = 0; i < m_controllers.Count; i++)
            {
                string id = m_controllers[i].GetId();
                if (id.StartsWith("XInput") && id == player_controller_id)
                {
                    MappingsSaveData d = get_default_xinput_config();
                    add_mappings(d, id, (id));
                }
            }
            resolve_active_devices();
        }

        void add_debug_xinput_mappings()
        {
            string player_controller_id = string.Format("XInput {0}", m_player_idx);
            for (int i = 0; i < m_controllers.Count; i++)
            {
                string id = m_controllers[i].GetId();
                if (id.StartsWith("XInput") && id == player_controller_id)
                {
                    MappingsSaveData d = get_xinput_debug_config();
                    add_mappings(d, id, (id));
                }
            }
            resolve_active_devices();
        }

        bool has_saved_mappings()
        {
            string filename = get_config_filename(m_player_idx);
            string config_path = Path.Combine(get_config_path(), filename);
            return File.Exists(config_path);
        }

        /// <summary>
        /// Checks for a profile by file name in the read-only streaming assets `ControllerProfiles`
        /// folder, not in the user config folder.
        /// </summary>
        bool has_standard_mappings(string filename)
        {
            string standard_config_path = Path.Combine(get_standard_config_path(), filename);
            return File.Exists(standard_config_path);
        }

        /// <summary>
        /// Chooses a profile for one device. First it looks for any `*.devicemap` whose name before
        /// the first '_' equals the device's pid/vid prefix; if several match, the last one
        /// returned by `GetFiles` wins. Otherwise it tries the generic per-vendor file. The chosen
        /// file is rounded to half steps and bound to this device instance.
        /// </summary>
        void add_standard_product_mappings(string product_id, string instance_id, string product_name)
        {
            string standard_config_path = get_standard_config_path();
            if (Directory.Exists(standard_config_path))
            {
                string pidvid = get_pid_vid(product_id);
                string vid = get_vid_from_pidvid(pidvid);
                string pattern = string.Format("*.{0}", "devicemap");
                string[] standard_mapping_files = Directory.GetFiles(standard_config_path, pattern);
                string found_file = null;
                for (int i = 0; i < standard_mapping_files.Length; i++)
                {
                    string f = standard_mapping_files[i];
                    string filename = Path.GetFileNameWithoutExtension(f);
                    string[] name_ids = filename.Split('_');
                    if (name_ids[0] == pidvid && File.Exists(f))
                    {
                        found_file = f;
                    }
                }
                if (found_file == null)
                {//try to find generic devicemap file
                    string generic_name = string.Format("{0}_{1}.{2}", vid, get_generic_devmap_filename_for_vid(vid), "devicemap");
                    string generic_path = Path.Combine(standard_config_path, generic_name);
                    if (File.Exists(generic_path))
                    {
                        found_file = generic_path;
                    }
                }
                if (found_file != null)
                {
                    MappingsSaveData d = load_mappings_from_file(found_file);
                    if (d != null && round_standard_mappings_on_load())
                    {
                        d.RoundExtents();
                    }
                    add_mappings(d, instance_id, product_name);
                }
            }
        }

        /// <summary>
        /// In game-project run mode, saved or standard mappings load first. Outside that mode only
        /// the built-in XInput table is used. After that the device registers with the global input
        /// system and attaches itself to this player's controls.
        /// </summary>
        public void Init()
        {
            if (AppManager.AppRunModeIsGameProject())
            {
                load_mappings();
                if (should_force_default_xinput_controls())
                {
                    load_default_xinput_mappings();
                }
            }
            else
            {
                load_default_xinput_mappings();
            }
            InputSys.Global().RegisterDevice(this);
            InputSys.Global().GetPlayerControls(m_player_idx).AssociateDevice(this);
        }

        public void AddController(IPCController dev)
        {
            m_controllers.Add(dev);
        }

        /// <summary>
        /// Drops the device from both lists; when it was active, the state at the same index is
        /// removed too, keeping the entry order of `m_active_controllers` and `m_states` matched.
        /// </summary>
        public void RemoveController(IPCController dev)
        {
            m_controllers.Remove(dev);
            int idx = m_active_controllers.IndexOf(dev);
            if (idx >= 0)
            {
                m_active_controllers.RemoveAt(idx);
                m_states.RemoveAt(idx);
            }
        }

        /// <summary>
        /// Polls each active device into the state slot at its own index, which `GetState` later
        /// reads through each mapping's `controller_idx`.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < m_active_controllers.Count; i++)
            {
                NormalizedPCControllerState state = m_states[i];
                m_active_controllers[i].GetState(ref state);
            }
        }

        //IMGIInputDevice implementation
        void IMGIInputDevice.GetState(ref VirtualControllerState s)
        {
            // Digital mappings combine as a logical OR. A button already true in `s`, from another
            // mapping or device, is never overwritten, so one pressed source is enough. Inactive
            // mappings and devices reporting not in use contribute nothing.
            for (int i = 0; i < m_dig_controls.Count; i++)
            {
                InputMapping<ControllerDigitalControlType> mapping = m_dig_controls[i];
                if (mapping.active)
                {
                    NormalizedPCControllerState c_state = m_states[mapping.controller_idx];
                    if (c_state.IsControllerInUse())
                    {
                        if (s.GetButton(mapping.virt_control) == false)
                        {
                            bool val = c_state.buttons[mapping.control_idx];
                            s.SetButton(mapping.virt_control, val);
                        }
                    }
                }
            }

            // Each raw axis is converted from the mapping's recorded `min`/`max` to the virtual
            // control's range from `PlayerControls.GetAnalogRange`, using `DORNEMEXMath.Map`. When
            // several mappings feed one control, the value with the largest magnitude wins
            // whatever its sign: an existing 0.2 is replaced by -0.6, but not by 0.1.
            for(int i = 0; i < m_ana_controls.Count; i++)
            {
                InputMapping<ControllerAnalogControlType> mapping = m_ana_controls[i];
                if(mapping.active)
                {
                    NormalizedPCControllerState state = m_states[mapping.controller_idx];
                    if(state.IsControllerInUse())
                    {
                        float controlVal = s.GetAnalog(mapping.virt_control);
                        float min_bound, max_bound;
                        PlayerControls.GetAnalogRange(mapping.virt_control, out min_bound, out max_bound);
                        float new_val = DORNEMEXMath.Map(mapping.min, mapping.max, min_bound, max_bound, state.axes[mapping.control_idx]);
                        if(Mathf.Abs(controlVal) < Mathf.Abs(new_val))
                        {
                            s.SetAnalog(mapping.virt_control, new_val);
                        }
                    }
                }
            }
        }

        bool IMGIInputDevice.IsPrimaryDevice()
        {
	        return true;
        }

        /// <summary>
        /// Forwards the same force value to every active device; devices with no mapping get
        /// nothing.
        /// </summary>
        void IMGIInputDevice.SetForceFeedback( float force )
		{
            for (int i = 0; i < m_active_controllers.Count; i++)
            {
                m_active_controllers[i].SetForceFeedback(force);
            }
		}

		void IMGIInputDevice.SetRumble( float rumble1, float rumble2 )
		{
            for (int i = 0; i < m_active_controllers.Count; i++)
            {
                m_active_controllers[i].SetRumble(rumble1, rumble2);
            }
        }

		bool IMGIInputDevice.DoesPersistAssociation()
		{
			return false;
		}

		void IMGIInputDevice.OnAssociated(int player_idx)
        {
		}

		void IMGIInputDevice.OnUnassociated()
		{

		}

		void IMGIInputDevice.OnEnterTrack()
		{
		}

		void IMGIInputDevice.OnLeaveTrack()
		{
		}

        /// <summary>
        /// Combines the capability flags of every known device, active or not.
        /// </summary>
        DeviceCaps IMGIInputDevice.GetCaps()
        {
            DeviceCaps caps = DeviceCaps.NONE;
            for(int i = 0; i < m_controllers.Count; i++)
            {
                var con = m_controllers[i];
                caps |= con.GetCaps();
            }
            return caps;
        }

        /// <summary>
        /// Reads the per-player wheel hint from game settings; false when no player state exists
        /// yet.
        /// </summary>
        bool IMGIInputDevice.IsWheel()
        {
            if (GSProxy.playerState != null)
            {
                GameState.Settings.PerPlayerSettings s = GSProxy.playerState.GetPerPlayerSettingsData(m_player_idx);
                return s.wheelHint;
            }
            return false;
        }

        /// <summary>
        /// Per-player steering range from settings; 360 when no player state exists yet.
        /// </summary>
        float IMGIInputDevice.GetWheelSteeringRange()
        {
            if (GSProxy.playerState != null)
            {
                GameState.Settings.PerPlayerSettings s = GSProxy.playerState.GetPerPlayerSettingsData(m_player_idx);
                return s.steeringRange;
            }
            return 360.0f;
        }

        void IMGIInputDevice.UpdateTelemetry(TelemetryData d)
        {
            for(int i = 0; i < m_active_controllers.Count; i++)
            {
                m_active_controllers[i].UpdateTelemetry(d);
            }
        }

        IMGIXboxOneController IMGIInputDevice.GetXboxOneController()
        {
            return null;
        }

        //IVirtualPCController implementation
        void IVirtualPCController.ResolveActiveDevices()
        {
            resolve_active_devices();
        }

        /// <summary>
        /// Mutes or unmutes the underlying keyboard object; nothing happens when no keyboard device
        /// or base keyboard exists.
        /// </summary>
        void IVirtualPCController.SetKeyboardMuted(bool b)
        {
            IPCController keyboard = find_keyboard();
            if (keyboard != null)
            {
                IMGIKeyboard base_keyboard = keyboard.GetKeyboard();
                if (base_keyboard != null)
                {
                    base_keyboard.SetMuted(b);
                }
            }
        }

        /// <summary>
        /// Steps the binding coroutine one step per frame through `NestedCoroutineIterator`. Escape
        /// held on the keyboard ends it early without adding anything, and it finishes when the
        /// inner coroutine completes.
        /// </summary>
        IEnumerator IVirtualPCController.AddDigitalMapping(ControllerDigitalControlType con)
        {
            NestedCoroutineIterator nc = new NestedCoroutineIterator(add_digital_mapping(con));
            while (nc.Update())
            {
                if (escape_cancels_mapping() && peek_keyboard_button_is_down(KEYBOARD_ESC_BUTTON_IDX))
                {
                    break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Triggers and the clutch pedal rest at one end of travel and use the one-way capture;
        /// every other analog control is captured as a two-way sweep. Escape aborts either kind, as
        /// in `AddDigitalMapping`.
        /// </summary>
        IEnumerator IVirtualPCController.AddAnalogMapping(ControllerAnalogControlType con)
        {
            IEnumerator ie = null;
            switch (con)
            {
                case ControllerAnalogControlType.L_TRIGGER:
                case ControllerAnalogControlType.R_TRIGGER:
                case ControllerAnalogControlType.CLUTCH_PEDAL:
                    ie = add_unidirection_analog_mapping(con);
                    break;
                default:
                    ie = add_bidirection_analog_mapping(con);
                    break;
            }
            NestedCoroutineIterator nc = new NestedCoroutineIterator(ie);
            while (nc.Update())
            {
                if (escape_cancels_mapping() && peek_keyboard_button_is_down(KEYBOARD_ESC_BUTTON_IDX))
                {
                    break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Removes every deletable binding of this control on any device. Entries from built-in
        /// tables, and profiles without `deletable` set, stay because `obey_deletable` is true.
        /// Walking from the end keeps `RemoveAt` from shifting entries not yet visited.
        /// </summary>
        void IVirtualPCController.ClearDigitalMappingsForControl(ControllerDigitalControlType con)
        {
            for (int i = m_dig_controls.Count - 1; i >= 0; i--)//itterate backwards to delete; it is okay.
            {
                if (m_dig_controls[i].virt_control == con)//for this cont
                {
                    if (m_dig_controls[i].deletable || !obey_deletable())//if its deletable or we dont obey deleteable
                    {
                        m_dig_controls.RemoveAt(i);
                    }
                }
            }
        }

        void IVirtualPCController.ClearAnalogMappingsForControl(ControllerAnalogControlType con)
        {
            for (int i = m_ana_controls.Count - 1; i >= 0; i--)//itterate backwards to delete; it is okay.
            {
                if (m_ana_controls[i].virt_control == con)//for this cont
                {
                    if (m_ana_controls[i].deletable || !obey_deletable())//if its deletable or we dont obey deleteable
                    {
                        m_ana_controls.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new read-only list. Later adds or removals do not show in it, but its elements
        /// are the same mapping objects held internally.
        /// </summary>
        IList<IInputMapping<ControllerDigitalControlType>> IVirtualPCController.GetDigitalMappings()
        {
            return m_dig_controls.ConvertAll(x => (IInputMapping<ControllerDigitalControlType>)x).AsReadOnly();
        }

        IList<IInputMapping<ControllerAnalogControlType>> IVirtualPCController.GetAnalogMappings()
        {
            return m_ana_controls.ConvertAll(x => (IInputMapping<ControllerAnalogControlType>)x).AsReadOnly();
        }

        /// <summary>
        /// Writes the current lists, including non-deletable and debug entries, to the per-player
        /// save file. The folder is created if needed and every failure is ignored.
        /// </summary>
        void IVirtualPCController.SaveMappings()
        {
            string filename = get_config_filename(m_player_idx);
            try
            {
                Directory.CreateDirectory(get_config_path());//this will always exist the same time as end user config folder if not I let the below try catch fail silently
                if (Directory.Exists(get_config_path()))
                {
                    MappingsSaveData d = new MappingsSaveData();
                    d.dig = m_dig_controls;
                    d.ana = m_ana_controls;
                    string path = Path.Combine(get_config_path(), filename);
                    write_mappings_to_file(d, path);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Exports one profile per active device into `Config/StandardConfigs` in the user
        /// directory, holding only the mappings bound to that device's instance id. The file name
        /// "{pid/vid prefix}_{device name}.devicemap" follows the prefix convention
        /// `add_standard_product_mappings` matches on, though that method reads from the streaming
        /// assets folder.
        /// </summary>
        void IVirtualPCController.SaveStandardProductMappings()
        {
            string standard_config_folder = "StandardConfigs";
            string path = Path.Combine(get_config_path(), standard_config_folder);
            try
            {
                Directory.CreateDirectory(path);//same deal create the standard config folder if doesnt exist
                if (Directory.Exists(path))
                {
                    for (int i = 0; i < m_active_controllers.Count; i++)
                    {
                        string inst_id = m_active_controllers[i].GetId();
                        List<InputMapping<ControllerDigitalControlType>> dm = m_dig_controls.FindAll(x => x.controller_id == inst_id);
                        List<InputMapping<ControllerAnalogControlType>> am = m_ana_controls.FindAll(x => x.controller_id == inst_id);
                        MappingsSaveData d = new MappingsSaveData();
                        d.dig = dm;
                        d.ana = am;
                        string name_header = string.Format("{0}_{1}.devicemap", get_pid_vid(m_active_controllers[i].GetProductId()), 
                            m_active_controllers[i].GetName());

                        string file_path = Path.Combine(path, name_header);
                        write_mappings_to_file(d, file_path);
                    }

                }
            }
            catch (Exception) { }
        }

        bool IVirtualPCController.HasSavedMappings()
        {
            return has_saved_mappings();
        }

        bool IVirtualPCController.HasStandardMappings(string filename)
        {
            return has_standard_mappings(filename);
        }

        void IVirtualPCController.LoadMappings()
        {
            load_mappings();
        }

        void IVirtualPCController.LoadStandardMappings()
        {
            load_standard_mappings();
        }

        void IVirtualPCController.AddStandardMappings()
        {
            add_standard_mappings();
        }

        void IVirtualPCController.LoadDefaultXInputMappings()
        {
            load_default_xinput_mappings();
        }

        string IMGIInputDevice.GetName()
        {
            return m_name;
        }

        string IMGIInputDevice.GetDisplayName()
        {
            // Fixed display name for the UI, whatever devices are attached; `GetName` gives the
            // per-player internal name.
            return "Controller";
        }
    }
}
