using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI.ElementControllers.MachElementControllers;

namespace DORNEMEX.UI.Elements.MachElements {

    /// <summary>
    /// Maps the positions of stepped sliders to values and back. Position n means min + n × step.
    /// Slider ids must be unique, because lookup returns the first match.
    /// </summary>
    public class SliderHelper {
        /// <summary>
        /// Defines an interval from min to max, with step intervals, containing an id and a label. Use this with your slider helper.
        /// </summary>
        public class SliderDef {
            public readonly string id;
            public readonly string label;
            public readonly float min;
            public readonly float max;
            public readonly float step;

            /// <summary>
            /// Constructor for slider definition.
            /// </summary>
            /// <param name="_id">Slider Id</param>
            /// <param name="_label">Slider Label</param>
            /// <param name="_min">Min value allowable in slider</param>
            /// <param name="_max">Max value allowable in slider</param>
            /// <param name="_step">Sets the resolution over the range. Creates intermediate values between step intervals</param>
            public SliderDef(string _id, string _label, float _min, float _max, float _step) {
                id = _id;
                label = _label;
                min = _min;
                max = _max;
                step = _step;
            }
        }

        /// <summary>
        /// Node ids use four decimal places, so steps finer than 0.0001 would give duplicate
        /// labels.
        /// </summary>
        private const string SL_FMT = "N4";
        private readonly List<SliderDef> m_sliders;

        /// <summary>
        /// Constructor for Slider Helper class.
        /// </summary>
        /// <param name="sliders">List of SliderDefs used when creating menu items.</param>
        public SliderHelper(List<SliderDef> sliders) {
            m_sliders = sliders;
        }

        private SliderDef find_slider(string id) {
            var def = m_sliders.Find(x => x.id == id);
            return def; // If not found, will return null
        }

        /// <summary>
        /// Creates a list of MachVListBasicControlNodes using min_value, max_value, and step_value values.
        /// </summary>
        private static List<MachVListBasicControlNode> create_slider_control_nodes(float min_value, float max_value, float step_value) {
            var controls = new List<MachVListBasicControlNode>();
            int idx = 0;
            // The half-step margin absorbs float drift, so max still gets a node. For example, min
            // 0, max 1 and step 0.1 give 11 nodes, 0.0000 to 1.0000. A step of zero or less never
            // ends this loop.
            for (var i = min_value; i <= max_value + (step_value * 0.5f); i += step_value) {
                controls.Add(MachDataElementUtil.CreateControlNode(idx, i.ToString(SL_FMT)));
                ++idx;
            }
            return controls;
        }

        /// <summary>
        /// Allocates a MachVListSubDataElement based on the selected id, for which one should exist in the SliderDef list.
        /// </summary>
        /// <param name="id">Id of the slider</param>
        /// <returns>The created MachVListSubDataElement, or null if no slider with that id exists.</returns>
        public MachVListSubDataElement MakeSlider(string id) {
            var def = find_slider(id);
            if (def != null) {
                // Each node's payload is its position index, not its value. GetVal turns the
                // position back into a value.
                return new MachVListSubDataElement(def.id, def.label, create_slider_control_nodes(def.min, def.max, def.step), null);
            }
            return null;
        }

        /// <summary>
        /// Retrieve the value of the slider based on the selected id and index.
        /// </summary>
        /// <param name="id">Slider id</param>
        /// <param name="idx">index</param>
        /// <returns>The value of the selected slider as a float.</returns>
        public float GetVal(string id, int idx) {
            var def = find_slider(id);
            if (def != null) {
                // The value is computed from the index instead of read from a node. For example,
                // min 0.5, step 0.25 and index 2 give 1.0. The index is not clamped, so indices
                // outside the range give values outside the range.
                return def.min + (def.step * idx);
            }
            // An unknown id gives 0, which cannot be told apart from a real value of 0.
            return 0.0f;
        }

        /// <summary>
        /// Retrieve the nearest index given an id and float value.
        /// </summary>
        /// <param name="id">slider id</param>
        /// <param name="val">value</param>
        /// <returns>The index of the step nearest to the value.</returns>
        public int GetNearestIdx(string id, float val) {
            var def = find_slider(id);
            if (def != null) {
                int idx = 0;

                // Each step owns values up to halfway to the next step. For example, min 0 and
                // step 1 send 0.4 to index 0 and 0.6 to index 1.
                float half_step = def.step * 0.5f;
                float min = def.min;
                for (var i = def.min; i <= def.max + half_step; i += def.step) {
                    // Any value below the first boundary, including values under min, maps to
                    // index 0.
                    if (val < min + half_step) {
                        return idx;
                    }
                    min += def.step;
                    ++idx;
                }
                // Values above the range clamp to the last index, the one the node loop also
                // produced.
                return idx - 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns the index of the nearest step as a string.
        /// </summary>
        /// <param name="id">slider Id</param>
        /// <param name="val">value</param>
        /// <returns>The nearest step index as a string.</returns>
        public string GetNearestStepId(string id, float val) {
            // The index as text matches the node ids only if the controller looks up by payload
            // index. The node ids are the formatted values, so this relies on how
            // SetSubControlSelectedById matches.
            return GetNearestIdx(id, val).ToString();
        }

        /// <summary>
        /// Applies the float value to the menu list control on the selected slider.
        /// </summary>
        /// <param name="controller">Reference to MachBasicVerticalListController</param>
        /// <param name="id">Slider Id</param>
        /// <param name="val">Value as a float.</param>
        public void SetValInController(MachBasicVerticalListController controller, string id, float val) {
            // Snaps the value to the nearest step before selecting it. Values off the grid cannot
            // be shown exactly.
            controller.SetSubControlSelectedById(id, GetNearestStepId(id, val));
        }

        /// <summary>
        /// Retrieve value from controller as float value.
        /// </summary>
        /// <param name="controller">MachBasicVerticalListController that was initialized earlier.</param>
        /// <param name="id">Slider id</param>
        /// <returns>The value of the slider control as a float.</returns>
        public float GetValFromController(MachBasicVerticalListController controller, string id) {
            // Reads the selected node's int payload, which is the index stored by
            // create_slider_control_nodes.
            int idx = controller.GetPayloadById<int>(id);
            return GetVal(id, idx);
        }
    }
}
