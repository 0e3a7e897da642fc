/*
 * Holds a title, body text and a flag for a list row, returned by GetTitle, GetSubHeading and
 * GetBool. Its three constructors fill these fields differently.
 */
namespace DORNEMEX.UI.Elements.MachElements
{
    public class BasicTitleSubTitleBoolDataElement : AMachListDataElement
    {
        private string m_title;

        private string m_body_text;

        private bool m_is_button;

        private string m_id;


        /// <summary>
        /// Uses the title as both body text and id, stores the flag as given, and keeps the default
        /// state flags.
        /// </summary>
        public BasicTitleSubTitleBoolDataElement(string title, bool bool_value)
        {
            m_title = title;
            m_body_text = title;
            m_id = title;
            m_is_button = bool_value;
        }


        /// <summary>
        /// Turns the int id into a string, so 7 becomes "7", and sets the flag to true.
        /// </summary>
        public BasicTitleSubTitleBoolDataElement(string title, string body, int id) 
        {
            init(title, body, id, true);
        }


        /// <summary>
        /// Leaves the body empty and the flag false. Unlike the other constructors, it makes the
        /// row unselectable unless the caller asks otherwise.
        /// </summary>
        public BasicTitleSubTitleBoolDataElement(string title, int id, bool is_enabled = true, bool is_selectable = false, bool is_visible = true) : base(is_enabled, is_selectable, is_visible)
        {
            init(title, string.Empty, id, false);
        }


        private void init(string title, string body_text, int id, bool is_button)
        {
            m_title = title;
            m_body_text = body_text;
            m_is_button = is_button;
            m_id = id.ToString();
        }


        public override string GetId()
        {
            return m_id;
        }


        public override string GetTitle()
        {
            return m_title;
        }


        public override string GetSubHeading()
        {
            return m_body_text;
        }


        public override bool GetBool()
        {
            return m_is_button;
        }
    }
}
