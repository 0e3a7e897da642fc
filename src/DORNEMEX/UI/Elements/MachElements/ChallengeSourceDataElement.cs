/*
 * Describes one source of challenges for a list row: a title and sprite, the m_isDLC flag, and
 * completed and total counts read through GetInt and GetInt2.
 */
using UnityEngine;


namespace DORNEMEX.UI.Elements.MachElements
{
    public class ChallengeSourceDataElement : AMachListDataElement
    {
        private string m_challenge_title;
        private Sprite m_challenge_image;
        private bool m_isDLC;
        private int m_challenges_completed;
        private int m_challenges_total;


        /// <summary>
        /// Keeps the default enabled, selectable and visible state; the second constructor sets
        /// those flags explicitly.
        /// </summary>
        public ChallengeSourceDataElement(string title, Sprite image, bool _bool, int completed, int total)
        {
            init(title, image, _bool, completed, total);
        }


        public ChallengeSourceDataElement(string title, Sprite image, bool _bool, int completed, int total, bool is_enabled, bool is_selectable, bool is_visible) : base( is_enabled, is_selectable, is_visible )
        {
            init(title, image, _bool, completed, total);
        }


        private void init(string title, Sprite image, bool _bool, int completed, int total)
        {
            m_challenge_title = title;
            m_challenge_image = image;
            // The _bool argument becomes the value GetBool returns.
            m_isDLC = _bool;
            m_challenges_completed = completed;
            m_challenges_total = total;
        }


        #region AMachListDataElement

        /// <summary>
        /// Joins title, completed and total with dots, so title X with 4 of 10 done gives X.4.10.
        /// The id changes whenever the progress counts change.
        /// </summary>
        public override string GetId()
        {
            return string.Format("{0}.{1}.{2}", m_challenge_title, m_challenges_completed, m_challenges_total);
        }


        public override string GetTitle()
        {
            return m_challenge_title;
        }


        public override Sprite GetImage()
        {
            return m_challenge_image;
        }


        public override bool GetBool()
        {
            return m_isDLC;
        }


        public override int GetInt()
        {
            return m_challenges_completed;
        }


        public override int GetInt2()
        {
            return m_challenges_total;
        }


        #endregion  // AMachListDataElement
    }
}
