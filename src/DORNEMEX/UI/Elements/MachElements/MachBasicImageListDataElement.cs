using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    /// <summary>
    /// List Element representing an Image as both the background and ID String. Used for building Image lists such as Textures, Decals, Logos, etc.
    /// </summary>
    public class MachBasicImageListDataElement : AMachListDataElement
    {
        /// <summary>
        ///  Constructs a MachBasicImageListDataElement object with the provided image and id.
        /// </summary>
        /// <param name="image">The Image the List Element will display and return when GetImage() is called.</param>
        /// <param name="id">The string that represents the object, is the same string as printed on the menu and must be unique within the list.</param>
        public MachBasicImageListDataElement(Sprite image, string id)
        {
            // The base constructor runs with its own defaults for the enabled, selectable and
            // visible flags.
            init(image, id);
        }

        public MachBasicImageListDataElement(Sprite image, string id, bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
        {
            init(image, id);
        }

        /// <summary>
        /// Both constructors share this method, so the two forms can never store the fields
        /// differently.
        /// </summary>
        void init(Sprite image, string id)
        {
            m_image = image;
            m_id = id;
        }

        /// <summary>
        /// Returns the sprite of the Image.
        /// </summary>
        public override Sprite GetImage() { return m_image; }

        /// <summary>
        /// Returns the String of the data element as appears in the list.
        /// </summary>
        public override string GetId() { return m_id; }

        // Data Members
        string m_id;
        Sprite m_image;
    }
}
