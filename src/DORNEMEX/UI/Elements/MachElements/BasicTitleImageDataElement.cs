/*
 * Pairs a title with a sprite for a list row. The title doubles as the id, so rows with equal
 * titles get equal ids.
 */
using UnityEngine;


namespace DORNEMEX.UI.Elements.MachElements
{
    public class BasicTitleImageDataElement : AMachListDataElement
    {
        private string m_title;
        private Sprite m_image;


        /// <summary>
        /// The state flags keep their defaults: enabled, selectable and visible.
        /// </summary>
        public BasicTitleImageDataElement(string title, Sprite image)
        {
            init(title, image);
        }


        private void init(string title, Sprite image)
        {
            m_title = title;
            m_image = image;
        }


        #region AMachListDataElement

        public override string GetId()
        {
            return m_title;
        }


        public override string GetTitle()
        {
            return m_title;
        }


        public override Sprite GetImage()
        {
            return m_image;
        }

        #endregion  // AMachListDataElement
    }
}
