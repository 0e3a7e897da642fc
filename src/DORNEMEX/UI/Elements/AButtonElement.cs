/*
 * Button element whose value, and therefore its selection id, is a string.
 */
namespace DORNEMEX.UI.Elements
{
	public abstract class AButtonElement : BaseButtonElement<string> { }
}
