using System;
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    /// <summary>
    /// General list entry with a title, a sub heading, two labels, an image and one flag. Fields
    /// that a constructor does not receive stay null.
    /// </summary>
    public class MachBasicListDataElement : AMachListDataElement
    {
        /// <summary>
        ///  Constructs a MachBasicListDataElement object with the provided title, label, image and bool.
        /// </summary>
        /// <param name="title">Is the string that represents the object, is the same string as printjed on the menu and muyst be unique within the list.</param>
        /// <param name="label">Is the label to the right of the image</param>
        /// <param name="image">The Image the List Element will display and return when GetImage() is called.</param>
        public MachBasicListDataElement(string title, string label, Sprite image, bool _bool)
        {
            // This form sets no sub heading and no second label. The id then has empty parts, for
            // example "Title..Label.".
            init(title, label, image, _bool);
        }

        public MachBasicListDataElement(string title, string label, Sprite image, bool _bool, bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
        {
            init(title, label, image, _bool);
        }

        public MachBasicListDataElement(string title, string sub_heading, string label, string label2, Sprite image)
        {
            init(title, sub_heading, label, label2, image);
        }
        public MachBasicListDataElement(string title, string sub_heading, string label, string label2, Sprite image, bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
        {
            init(title, sub_heading, label, label2, image);
        }

        public MachBasicListDataElement(string title, string sub_heading, string label, string label2, Sprite image, bool _bool)
        {
            init(title, sub_heading, label, label2, image, _bool);
        }

        public MachBasicListDataElement(string title, string sub_heading, string label, string label2, Sprite image, bool _bool, bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
        {
            init(title, sub_heading, label, label2, image, _bool);
        }

		/// <summary>
		/// Leaves the sub heading and second label at null, which string.Format writes as empty
		/// text in GetId.
		/// </summary>
		void init(string title, string label, Sprite image, bool _bool)
		{
			m_title = title;
			m_label = label;
			m_image = image;
			m_bool = _bool;
		}

		/// <summary>
		/// The flag is cleared explicitly, so this form always reports false from GetBool.
		/// </summary>
		void init(string title, string sub_heading, string label, string label2, Sprite image)
        {
            m_title = title;
            m_sub_heading = sub_heading;
            m_label = label;
            m_label2 = label2;
            m_image = image;
            m_bool = false;
        }

		void init(string title, string sub_heading, string label, string label2, Sprite image, bool _bool)
        {
            m_title = title;
            m_sub_heading = sub_heading;
            m_label = label;
            m_label2 = label2;
            m_image = image;
            m_bool = _bool;
        }
		/// <summary>
		/// Returns a string that is the concatination of the strings passed into the object and is used to uniquely identify the list element.
		/// </summary>
		public override string GetId() { return string.Format("{0}.{1}.{2}.{3}", m_title, m_sub_heading, m_label, m_label2); }

		/// <summary>
		/// Returns the string passed for the Title of the object.
		/// </summary>
		public override string GetTitle() { return m_title; }

		/// <summary>
		/// Returns the string passed for the Sub_Heading of the object.
		/// </summary>
		public override string GetSubHeading() { return m_sub_heading; }

		/// <summary>
		/// Returns the string passed for the String of the object.
		/// </summary>
		public override string GetLabel() { return m_label; }

		/// <summary>
		/// Returns the string passed for the String2 of the object.
		/// </summary>
		public override string GetLabel2() { return m_label2; }

		/// <summary>
		/// Returns the Sprite passed for the Image of the object.
		/// </summary>
		public override Sprite GetImage() { return m_image; }

		/// <summary>
		/// Returns the bool past for the bool_1 of the object.
		/// </summary>
		public override bool GetBool() { return m_bool; }

        // Data Members
		string m_title;
		string m_sub_heading;
		string m_label;
		string m_label2;
		Sprite m_image;
		bool m_bool;
	}
}
