/*
 * Holds a title, body text and sprite for a list row, read back through GetTitle, GetSubHeading
 * and GetImage.
 */
using UnityEngine;


namespace DORNEMEX.UI.Elements.MachElements
{
    public class BasicTitleSubTitleImageDataElement : AMachListDataElement
    {
        private string m_title;
        private string m_body_text;
        private Sprite m_image;


        /// <summary>
        /// The only constructor; the row keeps the default enabled, selectable and visible state.
        /// </summary>
        public BasicTitleSubTitleImageDataElement(string title, string body, Sprite image) 
        {
            init(title, body, image);
        }


        private void init(string title, string body_text, Sprite image)
        {
            m_title = title;
            m_body_text = body_text;
            m_image = image;
        }


        #region AMachListDataElement

        /// <summary>
        /// The title serves as the id, so two rows with the same title share one id.
        /// </summary>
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


        public override Sprite GetImage()
        {
            return m_image;
        }
        #endregion  // AMachListDataElement
	}
}
