/*
 * Holds a sponsor's interest offer: the sponsor card fields plus two requirements, each with a
 * flag saying whether it is met. The met flags are supplied by the caller. Nothing here compares
 * them with the requirement values, so the two can disagree if the caller passes inconsistent
 * values. The list reads requirements through GetInt3 and GetInt4 and the flags through GetBool
 * and GetBool2.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class SponsorInterestCardDataElement : AMachListDataElement
    {
        private string m_title;
        private Sprite m_image;
		private Sprite m_manufacturer_image;
        private int m_per_race;
        private int m_sign_bonus;
        private int m_standings_req;
        private int m_reputation_req;
        private bool m_standings_met;
        private bool m_reputation_met;

        /// <summary>
        /// The only constructor, so the enabled, selectable and visible flags keep the base
        /// defaults.
        /// </summary>
        public SponsorInterestCardDataElement(string title, Sprite logo, int per_race, int sign_bonus,
                                                int standings_req, int reputation_req, bool standings_met, bool reputation_met,
												Sprite manufacturer_image) : base()
        {
            init(title, logo, per_race, sign_bonus, standings_req, reputation_req, standings_met, reputation_met, manufacturer_image);
        }

        private void init(string title, Sprite logo, int per_race, int sign_bonus,
                                            int standings_req, int reputation_req, bool standings_met, bool reputation_met,
											Sprite manufacturer_image)
        {
            m_title = title;
            m_image = logo;
            m_per_race = per_race;
            m_sign_bonus = sign_bonus;
            m_standings_req = standings_req;
            m_standings_met = standings_met;
            m_reputation_req = reputation_req;
            m_reputation_met = reputation_met;
			m_manufacturer_image = manufacturer_image;
        }

        /// <summary>
        /// The title doubles as the id, so two sponsors with the same title share one.
        /// </summary>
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

        public override Sprite GetImage2()
        {
			return m_manufacturer_image;
        }

        public override int GetInt()
        {
            return m_per_race;
        }

        public override int GetInt2()
        {
            return m_sign_bonus;
        }

        /// <summary>
        /// Standings requirement pairs with GetBool and reputation requirement with GetBool2.
        /// </summary>
        public override int GetInt3()
        {
            return m_standings_req;
        }

        public override int GetInt4()
        {
            return m_reputation_req;
        }

        public override bool GetBool()
        {
            return m_standings_met;
        }

        public override bool GetBool2()
        {
            return m_reputation_met;
        }
    }
}
