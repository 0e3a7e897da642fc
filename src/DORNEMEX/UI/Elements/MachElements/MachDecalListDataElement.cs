using DORNEMEX.UI.Screens.Common_PaintKit;
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
	/// <summary>
	/// List Element associated with a Decal Sprite Chooser and provides a label and ID for the Decal.
	/// </summary>
    public class MachDecalListDataElement : MachBasicMenuDataElement
	{
		// Data Members
		public PaintKitSpriteChooserData decal;
		public string name;

		/// <summary>
		/// Constructs a MachDecalListDataElement using an ID, a name and the actual decal object.
		/// The name is currently not used in the Carbon Client as there is not enough room to have a label in a decal list element.
		/// </summary>
		/// <param name="id">Uniquly identifies this decalwithin the sprite chooser control.</param>
		/// <param name="name">The name of the decal.</param>
		/// <param name="decal">The object representing the sprite for ther decal.</param>
		public MachDecalListDataElement(string id, string name, PaintKitSpriteChooserData decal) : base(id) {
			// Already set by the base constructor. The base also sets the label to the id, but
			// GetLabel is overridden to return the name.
			m_id = id;
			this.name = name;
			this.decal = decal;
		}

        // Accessors
        public override string GetId() { return m_id; }
		/// <summary>
		/// decal must not be null, because its sprite is read on every call.
		/// </summary>
		public override Sprite GetImage() { return decal.sprite; }
		public override string GetLabel() { return name; }
    }
}
