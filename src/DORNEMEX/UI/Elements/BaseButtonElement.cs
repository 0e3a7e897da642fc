/*
 * Button base whose selection id is the ToString of the element value, captured when
 * SetSelectionID runs; an int value of 3 gives the id "3".
 */
namespace DORNEMEX.UI.Elements
{
	public abstract class BaseButtonElement<T> : AElement<T>
	{
		string m_selection_id;

		protected sealed override void SetSelectionID()
		{
			m_selection_id = GetElementValue().ToString();
		}

		public sealed override string GetSelectionID()
		{
			return m_selection_id;
		}
	}
}
