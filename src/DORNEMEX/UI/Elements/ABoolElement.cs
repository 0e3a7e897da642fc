/*
 * Element base whose stored and reported value is a bool.
 */
namespace DORNEMEX.UI.Elements
{
	public abstract class ABoolElement : AElement<bool> { }
}
