using System;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements {
    public static class MachDataElementUtil {
        /// <summary>
        /// Create a MachVListSubDataElement using the given values.
        /// </summary>
        /// <param name="id">The ID of the MachVListSubDataElement to be created.</param>
        /// <param name="title">The Title of the MachVListSubDataElement to be created.</param>
        /// <param name="values">A list of MachVListBasicControlNodes used for the MachVListSubDataElement.</param>
        /// <param name="selected_id">The currently selected ID string. Can be left empty.</param>
        /// <returns>The MachVListSubDataElement created.</returns>
        static MachVListSubDataElement make_v_list_sub_data_element(string id, string title, List<MachVListBasicControlNode> values, string selected_id) {
            var b = new MachVListSubDataElement(id, title, values, selected_id);
            return b;
        }

        /// <summary>
        /// Create a MachVListSubDataElement using the given values.
        /// </summary>
        /// <param name="id">The ID of the MachVListSubDataElement to be created.</param>
        /// <param name="title">The Title of the MachVListSubDataElement to be created.</param>
        /// <param name="values">A list of MachVListBasicControlNodes used for the MachVListSubDataElement.</param>
        /// <param name="int_value">An integer you could pass to use with the MachVListSubDataElement. You can retrieve this value when you 
        /// iterate through each of the MachVListSubDataElements in your MachBasicVerticalListController.</param>
        /// <param name="selected_id">The currently selected ID string. Can be left empty.</param>
        /// <returns>The MachVListSubDataElement created.</returns>
        static MachVListSubDataElement make_v_list_sub_data_element(string id, string title, int int_value, List<MachVListBasicControlNode> values, string selected_id) {
            var b = new MachVListSubDataElement(id, title, int_value, values, selected_id);
            return b;
        }

        /// <summary>
        /// Create a control node with a shortcut storing the payload value.
        /// </summary>
        /// <typeparam name="TPayload">The data type of the payload that stores and payload value and tries to return the payload to you if you 
        /// use the other control node getters with the correct type of payload.</typeparam>
        /// <param name="payload">The actual payload object that gets stored in the control node. This can be any type object.</param>
        /// <param name="label">The label displayed when scrolled through on the menu panel.</param>
        /// <returns>The MachVListBasicControlNode created.</returns>
        static MachVListBasicControlNode create_control_node<TPayload>(TPayload payload, string label)
        {
            // The payload's ToString becomes the node id. Payloads that print the same, such as
            // equal numbers, give nodes with the same id.
            return new MachVListBasicControlNode(payload.ToString(), label, payload);
        }

        /// <summary>
        /// Creates a MachVListBasicControlNode with a object payload.
        /// This is the same as making a basic control node, except that it automatically creates a string to use for an id
		/// by converting the combined label into an id and passes all back to you in the control node.
        /// </summary>
		/// <typeparam name="TPayload">The data type of the payload that stores and payload value and tries to return the payload to you if you 
        /// use the other control node getters with the correct type of payload.</typeparam>
		/// <param name="payload">The actual payload object that gets stored in the control node. This can be any type object.</param>
        /// <param name="label">The label displayed when scrolled through on the menu panel.</param>
        public static MachVListBasicControlNode CreateControlNode<TPayload>(TPayload payload, string label) { return create_control_node(payload, label); }

        /// <summary>
        /// Creates a list of MachVListBasicControlNodes using the given list of labels.
        /// </summary>
        /// <param name="labels">A list of labels representing the control nodes.</param>
        /// <returns>A list of MachVListBasicControlNodes created with the given list of labels. All control nodes have an payload as an int.</returns>
        public static List<MachVListBasicControlNode> CreateControlNodes(string[] labels) {
            // Payloads are the indices 0 to n-1, so the chosen option is read back as its position
            // in the labels.
            var nodes = new List<MachVListBasicControlNode>();

            for (int i = 0; i < labels.Length; ++i) {
                nodes.Add(create_control_node(i, labels[i]));
            }

            return nodes;
        }
		
        /// <summary>
        /// Creates a list of MachVListBasicControlNodes using a bool list of labels.
        /// </summary>
        /// <param name="labels">An array with two string values, one for the false node and one for the true node.</param>
        /// <param name="flipped_true_false">When true, the first control node is set to true and the second set to false. Otherwise, the first control node is set to false and the second set to true.</param>
        public static List<MachVListBasicControlNode> CreateBoolControlNodes(string[] labels, bool flipped_true_false) {
            var nodes = new List<MachVListBasicControlNode>();
            if (flipped_true_false) {
                // The ids "True" and "False" match bool.ToString, so selecting by a bool's text
                // finds the right node in either order.
                nodes.Add(new MachVListBasicControlNode("True", labels[0], true));
                nodes.Add(new MachVListBasicControlNode("False", labels[1], false));
            } else {
                nodes.Add(new MachVListBasicControlNode("False", labels[0], false));
                nodes.Add(new MachVListBasicControlNode("True", labels[1], true));
            }
            return nodes;
        }

        /// <summary>
        /// Creates a list of MachVListBasicControlNodes where the payload and the label are the same.
        /// </summary>
        /// <typeparam name="TPayload">The data type of the array passed in and thus defines the data type of the payload in each control node.</typeparam>
        /// <param name="payloads">Array of payloads that are shared as the payload and label between control nodes.</param>
        /// <returns>A list of MachVListBasicControlNodes created with the given payloads. Both the payload and the the label will have the same value</returns>
        public static List<MachVListBasicControlNode> CreateControlNodes<TPayload>(TPayload[] payloads) {
            var nodes = new List<MachVListBasicControlNode>();

            for (int i = 0; i < payloads.Length; ++i) {
                // Every payload must be non-null, because ToString is called on it for both the id
                // and the label.
                nodes.Add(create_control_node(payloads[i], payloads[i].ToString()));
            }

            return nodes;
        }

        /// <summary>
        /// Creates a list of MachVListBasicControlNodes using all the members of the given enum with the member name as thr id and the label given in the correct order.
        /// </summary>
        /// <param name="enum_type">A Type that is used to identify the enum to grab values from. Use typeof(YourEnumClassHere)</param>
        /// <param name="labels">Array of labels for the control node, in the order the members of the enum appear.</param>
        /// <returns>A list of MachVListBasicControlNodes created with all values from the enum. All control nodes have an payload as the enum type passed in enum_type param.</returns>
        public static List<MachVListBasicControlNode> CreateControlNodes(Type enum_type, string[] labels) {
            // labels must have at least as many entries as the enum has members, in the order of
            // the enum's values.
            var nodes = new List<MachVListBasicControlNode>();
            var enum_values = Enum.GetValues(enum_type);
            var enum_names = Enum.GetNames(enum_type);

            int counter = 0;
            // Each value is unboxed as int, so enums with another underlying type throw here.
            // GetValues and GetNames are both sorted by value, so counter pairs each name with its
            // value.
            foreach (int ev in enum_values) {
                // Enums in which two members share a value give nodes that share a payload.
                var n = new MachVListBasicControlNode(enum_names[counter], labels[counter], Enum.ToObject(enum_type, ev));
                nodes.Add(n);
                ++counter;
            }

            return nodes;
        }

        /// <summary>
        /// Creates a list of MachVListBasicControlNodes using the given list of labels.
        /// </summary>
        /// <param name="values">The payload values for the control nodes.</param>
        /// <param name="labels">A list of labels representing the control nodes.</param>
        /// <returns>A list of MachVListBasicControlNodes created with the given list of labes and values</returns>
        public static List<MachVListBasicControlNode> CreateControlNodes(int[] values, string[] labels) {
            var nodes = new List<MachVListBasicControlNode>();

            for (int i = 0; i < values.Length; ++i) {
                nodes.Add(CreateControlNode(values[i], labels[i]));
            }

            return nodes;
        }

        /// <summary>
        /// Creates a list of MachVListBasicControlNodes using all the members of the given enum with the member name as the label.
        /// </summary>
        /// <param name="enum_type">A Type that is used to identify the enum to grab values from. Use typeof(YourEnumClassHere).</param>
        /// <returns>A list of MachVListBasicControlNodes created with every member of the enum. All control nodes have an payload as the enum type.</returns>
        public static List<MachVListBasicControlNode> CreateControlNodes(Type enum_type) {
            var nodes = new List<MachVListBasicControlNode>();
            var enum_values = Enum.GetValues(enum_type);
            var enum_names = Enum.GetNames(enum_type);

            int counter = 0;
            foreach (int ev in enum_values) {
                // The member names serve as both id and label, so this form is not localised.
                var n = new MachVListBasicControlNode(enum_names[counter], enum_names[counter], Enum.ToObject(enum_type, ev));
                nodes.Add(n);
                ++counter;
            }

            return nodes;
        }

        /// <summary>
        /// Creates a list of MachVListBasicControlNodes starting at the minValue, incrementing by stepValue, up to and including maxValue.
        /// </summary>
        /// <param name="min_value">The starting value of the generated control nodes as well as being the payload.</param>
        /// <param name="max_value">The last generated value (inclusive).</param>
        /// <param name="step_value">The amount to add to the current value to generate the next value of the control node as well as the payload.</param>
        public static List<MachVListBasicControlNode> CreateControlNodes(int min_value, int max_value, int step_value) {
            var nodes = new List<MachVListBasicControlNode>();
            // A step of zero or less never ends this loop. If max is not on the grid, the last
            // node is below max: for example, 0 to 10 by 3 gives 0, 3, 6, 9.
            for (var i = min_value; i <= max_value; i += step_value) {
                nodes.Add(CreateControlNode(i, i.ToString()));
            }

            return nodes;
        }

        /// <summary>
        /// Creates a list of MachVListBasicControlNodes starting at the minValue, incrementing by stepValue, up to and including maxValue.
        /// </summary>
        /// <param name="min_value">The starting value of the generated control nodes as well as being the payload.</param>
        /// <param name="max_value">The last generated value (inclusive).</param>
        /// <param name="step_value">The amount to add to the current value to generate the next value of the control node as well as the payload.</param>
        public static List<MachVListBasicControlNode> CreateControlNodes(float min_value, float max_value, float step_value, int decimal_places = 1) {
            var nodes = new List<MachVListBasicControlNode>();
            // The Approximately check keeps the last node when float drift pushes i just past max.
            // For example, 0 to 1 by 0.1 gives 11 nodes. Ids and labels are rounded, so steps
            // finer than the decimal places give repeated ids.
            for (var i = min_value; i <= max_value || Mathf.Approximately(i, max_value); i += step_value) {
                // The format does not change between steps; it is built inside the loop, so it is
                // rebuilt each pass.
                var format_string = string.Format("N{0}", decimal_places);
                // The payload is a float, so readers must request float, not int.
                nodes.Add(new MachVListBasicControlNode(i.ToString(format_string), i.ToString(format_string), i));
            }

            return nodes;
        }

        /// <summary>
        /// Create a MachVListSubDataElement using the given values.
        /// </summary>
        /// <param name="title">The Title of the MachVListSubDataElement to be created.</param>
        /// <param name="values">A list of MachVListBasicControlNodes used for the MachVListSubDataElement.</param>
        /// <param name="selected_id">The currently selected ID string. Can be left empty.</param>
        /// <returns>The MachVListSubDataElement created.</returns>
        public static MachVListSubDataElement MakeVListSubDataElement(string title, List<MachVListBasicControlNode> values, string selected_id) {
            // The title doubles as the id, so titles must be unique within the controller.
            return make_v_list_sub_data_element(title, title, values, selected_id );
        }

		/// <summary>
		/// Create a MachVListSubDataElement using the given values.
		/// </summary>
		/// <param name="title">The Title of the MachVListSubDataElement to be created.</param>
		/// <param name="int_value">An integer you could pass to use with the MachVListSubDataElement. You can retrieve this value when you 
		/// iterate through each of the MachVListSubDataElements in your MachBasicVerticalListController.</param>
		/// <param name="values">A list of MachVListBasicControlNodes used for the MachVListSubDataElement.</param>
		/// <param name="selected_id">The currently selected ID string. Can be left empty.</param>
		/// <returns>The MachVListSubDataElement created.</returns>
		public static MachVListSubDataElement MakeVListSubDataElement(string title, int int_value, List<MachVListBasicControlNode> values, string selected_id) {
            return make_v_list_sub_data_element(title, title, int_value, values, selected_id );
        }

        /// <summary>
        /// Create a MachVListSubDataElement using the given values.
        /// </summary>
        /// <param name="id">The ID of the MachVListSubDataElement to be created.</param>
        /// <param name="title">The Title of the MachVListSubDataElement to be created.</param>
        /// <param name="values">A list of MachVListBasicControlNodes used for the MachVListSubDataElement.</param>
        /// <param name="selected_id">The currently selected ID string. Can be left empty.</param>
        /// <returns>The MachVListSubDataElement created.</returns>
        public static MachVListSubDataElement MakeVListSubDataElement(string id, string title, List<MachVListBasicControlNode> values, string selected_id) {
            return make_v_list_sub_data_element(id, title, values, selected_id );
        }


        /// <summary>
        /// Create a MachVListSubDataElement using the given values.
        /// </summary>
        /// <param name="id">The ID of the MachVListSubDataElement to be created.</param>
        /// <param name="title">The Title of the MachVListSubDataElement to be created.</param>
        /// <param name="int_value">An integer you could pass to use with the MachVListSubDataElement. You can retrieve this value when you 
        /// iterate through each of the MachVListSubDataElements in your MachBasicVerticalListController.</param>
        /// <param name="values">A list of MachVListBasicControlNodes used for the MachVListSubDataElement.</param>
        /// <param name="selected_id">The currently selected ID string. Can be left empty.</param>
        /// <returns>The MachVListSubDataElement created.</returns>
		public static MachVListSubDataElement MakeVListSubDataElement(string id, string title, int int_value, List<MachVListBasicControlNode> values, string selected_id) {
            return make_v_list_sub_data_element(id, title, int_value, values, selected_id );
        }

        /// <summary>
        /// Create a MachVListCategory with the given title. The title is also used as an id.
        /// </summary>
        /// <param name="title">The name of the category.</param>
        /// <returns>The MachVListCategory created.</returns>
        public static MachVListCategory MakeVListCategory(string title) {
            // The title doubles as the id, so two categories with the same title clash.
            return new MachVListCategory(title, title);
        }

        /// <summary>
        /// Create a MachVListCategory with the given id and title.
        /// </summary>
        /// <param name="id">The id to use to randomly access another VListElement in your MachBasicVerticalListController.</param>
        /// <param name="title">The name of the category.</param>
        /// <returns>The MachVListCategory created.</returns>
        public static MachVListCategory MakeVListCategory(string id, string title) {
            return new MachVListCategory(id, title);
        }

        /// <summary>
        /// Create a MachVListBlank to be added to a MathBasicVerticalListController. This will create a blank space depending on the type of MachBasicVerticalListController.
        /// </summary>
        /// <returns>The created MachVListBlank</returns>
        public static MachVListBlank MakeVListBlankLine() {
            return new MachVListBlank();
        }

		/// <summary>
		/// Converts an int to a bool for UI purposes.
		/// For example, we want to display false and true, but we really have a 0 or 1.
		/// </summary>
		/// <param name="val">Integer value to convert to a bool.</param>
		public static bool GetBoolFromInt(int val) { if (val == 0) { return false; } return true; }
    }
}
