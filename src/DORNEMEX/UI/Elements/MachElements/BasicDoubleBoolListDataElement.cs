/*
 * Carries a title and two flags for a list row, read back through GetTitle, GetBool and GetBool2.
 */
namespace DORNEMEX.UI.Elements.MachElements
{
    public class BasicDoubleBoolListDataElement : AMachListDataElement
    {
        private string m_title;
        private bool m_bool_1;
        private bool m_bool_2;

        /// <summary>
        /// Keeps the default enabled, selectable and visible state.
        /// </summary>
        public BasicDoubleBoolListDataElement(string title, bool bool_1, bool bool_2)
        {
            init(title, bool_1, bool_2);
        }


        public BasicDoubleBoolListDataElement(string title, bool bool_1, bool bool_2, bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
        {
            init(title, bool_1, bool_2);
        }


        private void init(string title, bool bool_1, bool bool_2)
        {
            m_title = title;
            m_bool_1 = bool_1;
            m_bool_2 = bool_2;
        }


        #region AMachListDataElement

        public override string GetId()
        {
            // Joins the title and both flags with dots, so a title Music with true and false gives
            // Music.True.False. Two rows with the same title and flags share an id.
            return string.Format("{0}.{1}.{2}", m_title, m_bool_1, m_bool_2);
        }


        public override string GetTitle()
        {
            return m_title;
        }


        public override bool GetBool()
        {
            return m_bool_1;
        }

        public override bool GetBool2()
        {
            return m_bool_2;
        }


        #endregion  // AMachListDataElement
    }
}
