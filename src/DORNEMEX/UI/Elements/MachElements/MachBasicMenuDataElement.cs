using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    /// <summary>
    /// List Element representing a string and/or optional Image or Icon. Used for any menu, button, or label that requires a string to be uniquely addressed or an associated image
    /// </summary>
	public class MachBasicMenuDataElement : AMachListDataElement 
	{
        /// <summary>
        ///  Constructs a MachBasicMenuDataElement object with the proived label as well as the enabled, selectable and vidsible bools in the base object set to trur.
        /// </summary>
        /// <param name="label">The string that represents the object, is the same string as printjed on the menu and must be unique within the list.<br />
        /// If no ID Tag is provided in the Localization sheet this string is unique to each language.</param>
        public MachBasicMenuDataElement(string label) 
		{ 
            // The label doubles as the id, so localising the label later with SetLabel keeps the
            // original id.
            m_label = label; 
            m_id = label; 
		}

        /// <summary>
        ///  Constructs a MachBasicMenuDataElement object with the proived label and image as well as the enabled, selectable and vidsible bools in the base object set to trur.
        /// </summary>
        /// <param name="label">The string that represents the object, is the same string as printjed on the menu and must be unique within the list.</param>
        /// <param name="image">The Image the List Element will display and return when GetImage() is called.</param>
        public MachBasicMenuDataElement(string label, Sprite image)
		{ 
            // Same as the label-only form, with an image added. The id still comes from the label.
            m_label = label; 
            m_id = label; 
            m_image = image; 
		}

        /// <summary>
        ///  Constructs a MachBasicMenuDataElement object with the proived label as well as the enabled, selectable and vidsible bools in the base object set to the provide values.
        /// </summary>
        /// <param name="label">The string that represents the object, is the same string as printjed on the menu and must be unique within the list.</param>
        public MachBasicMenuDataElement(string label, bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
        { 
            m_label = label; 
            m_id = label; 
        }

		/// <summary>
        ///  Constructs a MachBasicMenuDataElement object with the proived label and id as well as the enabled, selectable and vidsible bools in the base object set to the provide values.
        /// </summary>
        /// <param name="id">A unique string to identify the element when returning the value of the menu.</param>
		/// <param name="label">The string that represents the object, is the same string as printjed on the menu and must be unique within the list.</param>
        public MachBasicMenuDataElement(string id, string label, bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
		{ 
            // Only this form separates the id from the label. Use it when the displayed text may
            // repeat or change with language.
            m_label = label; 
            m_id = id; 
		}

		/// <summary>
        ///  Constructs a MachBasicMenuDataElement object with the proived label, image and enabled, selectable and vidsible bools in the base object set to the provide values.
        /// </summary>
        /// <param name="label">The string that represents the object, is the same string as printjed on the menu and must be unique within the list.</param>
        /// <param name="image">The Image the List Element will display and return when GetImage() is called.</param>
        public MachBasicMenuDataElement(string label, Sprite image, bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
		{ 
            m_label = label; 
            m_id = label; 
            m_image = image; 
		}

		/// <summary>
		/// Returns the string that this List Element represents and must be unique within the list element otherwise it is considered an error (since only the first occurance is found).
		/// </summary>
        public override string GetId() { return m_id; }

		/// <summary>
		/// Returns the label displayed on the menu.
		/// </summary>
		public override string GetLabel() { return m_label; }

        /// <summary>
        /// Returns the image attached to the List Element.
        /// </summary>
		public override Sprite GetImage() { return m_image; }

		/// <summary>
		/// Sets a new label that is to be used to display on the menu (maintaining the same ID).
		/// This is to allow renaming a List Element for multi-languages maintaining the same response to it's ID.
		/// </summary>
		/// <param name="new_label">The new label to display.</param>
		public void SetLabel(string new_label)
		{
			// Only the label changes. The id set by the constructor is kept, so lookups by id
			// still work after renaming.
			m_label = new_label;
		}

		// Data Members
		protected string m_id;
        protected string m_label;
        protected Sprite m_image;
    }
}
