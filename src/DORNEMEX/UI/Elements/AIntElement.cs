/*
 * Element base whose stored and reported value is an int.
 */
namespace DORNEMEX.UI.Elements
{
	public abstract class AIntElement : AElement<int> { }
}
