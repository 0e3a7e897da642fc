/*
 * Holds a title, body text and image for one list entry; the title serves as both id and title,
 * and the body text is returned as the sub-heading.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachExperienceListDataElement : AMachListDataElement
    {
        /// <summary>
        /// Does not set the base enabled, selectable and visible flags.
        /// </summary>
        public MachExperienceListDataElement(string title, string body, Sprite image)
        {
            init(title, body, image);
        }

		void init(string title, string body_text, Sprite image)
		{
			m_title = title;
			m_body_text = body_text;
			m_image = image;
		}

		public override string GetId() { return m_title; }
		public override string GetTitle() { return m_title; }
		public override string GetSubHeading() { return m_body_text; }
		public override Sprite GetImage() { return m_image; }

		private string m_title;
		private string m_body_text;
		private Sprite m_image;
	}
}
