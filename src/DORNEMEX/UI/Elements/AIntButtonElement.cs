/*
 * Button element whose int value becomes the text of its selection id.
 */
namespace DORNEMEX.UI.Elements
{
	public abstract class AIntButtonElement : BaseButtonElement<int> { }
}
