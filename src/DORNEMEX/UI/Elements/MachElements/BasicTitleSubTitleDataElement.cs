/*
 * Holds a title and body text for a list row, shown through GetTitle and GetSubHeading. The title
 * is also the id, so equal titles give equal ids, and the state flags stay at their all-true
 * defaults.
 */
namespace DORNEMEX.UI.Elements.MachElements
{
    public class BasicTitleSubTitleDataElement : AMachListDataElement
    {
        private string m_title;
        private string m_body_text;

        public BasicTitleSubTitleDataElement(string title, string body) 
        {
            init(title, body);
        }


        private void init(string title, string body_text)
        {
            m_title = title;
            m_body_text = body_text;
        }


        public override string GetId()
        {
            return m_title;
        }


        public override string GetTitle()
        {
            return m_title;
        }


        public override string GetSubHeading()
        {
            return m_body_text;
        }

	}
}
