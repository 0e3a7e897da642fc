/*
 * Holds one sponsor offer for a list card. The title doubles as the id, the logo is the first
 * image and the manufacturer sprite the second, with per-race pay as GetInt and signing bonus as
 * GetInt2. The only constructor relies on the base defaults for the enabled, selectable and
 * visible flags.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class SponsorCardDataElement : AMachListDataElement
    {
        private string m_title;
        private Sprite m_image;
		private Sprite m_manufacturer_image;
        private int m_per_race;
        private int m_sign_bonus;

        public SponsorCardDataElement(string title, Sprite logo, int per_race, int sign_bonus, Sprite manufacturer_image) : base()
        {
            init(title, logo, per_race, sign_bonus, manufacturer_image);
        }


        private void init(string title, Sprite logo, int per_race, int sign_bonus, Sprite manufacturer_image)
        {
            m_title = title;
            m_image = logo;
            m_per_race = per_race;
            m_sign_bonus = sign_bonus;
			m_manufacturer_image = manufacturer_image;
        }

        /// <summary>
        /// Two sponsors with the same title get the same id.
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

        /// <summary>
        /// Per-race pay and signing bonus are returned exactly as stored; no formatting or checks
        /// happen here.
        /// </summary>
        public override int GetInt()
        {
            return m_per_race;
        }

        public override int GetInt2()
        {
            return m_sign_bonus;
        }
    }
}
