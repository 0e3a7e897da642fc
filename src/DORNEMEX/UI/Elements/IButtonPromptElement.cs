namespace DORNEMEX.UI.Elements
{
	/// <summary>
	/// A button prompt (glyph and label); the element type the button prompt controllers collect.
	/// </summary>
	public interface IButtonPromptElement : IElement
	{
	}
}
