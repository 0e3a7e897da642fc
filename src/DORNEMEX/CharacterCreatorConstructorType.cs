namespace DORNEMEX
{
	/// <summary>
	/// The parts of a character the creator builds colours for: hair, eyes, skin and the three
	/// uniform colours.
	/// </summary>
	public enum CharacterCreatorConstructorType
	{
		Hair,
		Eye,
		Skin,
		Uniform1,
		Uniform2,
		Uniform3
	}
}
