/*
 * Element base whose stored and reported value is a float.
 */
namespace DORNEMEX.UI.Elements
{
	public abstract class AFloatElement : AElement<float> { }
}
