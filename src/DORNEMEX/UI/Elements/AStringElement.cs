/*
 * Element base whose stored and reported value is a string.
 */
namespace DORNEMEX.UI.Elements
{
	public abstract class AStringElement : AElement<string> { }
}
