using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
	/// <summary>
	/// A List Element to represent a Color in a list.
	/// These are used typically with a Mach Image List Control Panel to represent a list of colors that can be scrolled through to choose a color.
	/// </summary>
    public class MachColorSwatchListDataElement : MachBasicMenuDataElement
    {
		/// <summary>
		/// Constructs a MachColorSwatchListDataElement.
		/// The ID is used to uniquely identify this List Element and to match the color to text in the localization sheet. 
		///		If you wish to use localization for naming the list element then make sure the ID matches a term in the localization sheet and ends with the appropriate language marker. US, FR, IT, GB, FD
		/// The color is the color wished to be displayed in the List Element.
		/// The rainbow flag is to enable the control panel to display rainbows specific graphics.
		/// The hairtone flag is to enable the control panel to display hairtone specific graphics.
		/// The is_valid flag is to ensure this color is valid to be used in the game (typically used for vanilla colors that are not ever wished to be displayed or equipped).
		/// </summary>
		/// <param name="id">The unique identifier used in the List to equip and needs to match an ID in localization sheet if used.</param>
		/// <param name="color">The color the List Element represents.</param>
		/// <param name="rainbow">Flag to enable the control panel to display rainbow graphics.</param>
		/// <param name="hairtone">Flag to enable the control panel to display hairtone graphics.</param>
		/// <param name="is_valid">Flag to indicate if the color is valid typically used for vanilla colors that are undesirable.</param>
        public MachColorSwatchListDataElement(string id, Color color, bool rainbow, bool hairtone, bool is_valid) : base(id) 
        {
            // Already set by the base constructor; repeated here so the id is fixed even if the
            // base changes.
            m_id = id; 
			m_color = color;
			m_is_rainbow = rainbow;
			m_is_hairtone = hairtone;
			m_is_valid = is_valid;
        }

        // Accessors
        public override string GetId() { return m_id; }
        public override Color GetColor() { return m_color; }
		public override bool GetBool() { return m_is_rainbow; }
		public override bool GetBool2() { return m_is_hairtone; }
		/// <summary>
		/// The valid flag uses the tenth bool slot, so it does not clash with the rainbow and
		/// hairtone slots.
		/// </summary>
		public override bool GetBool10() { return m_is_valid; }

		// Data Members
		Color m_color;
		bool m_is_rainbow;
		bool m_is_hairtone;
		bool m_is_valid;
    }
}
