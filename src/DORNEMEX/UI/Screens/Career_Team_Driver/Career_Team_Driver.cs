/*
 * Fills the "My Team" view shown to a driver from two messages. "SetDisplay" sets the logo, stars,
 * description, payout text and manufacturer block from an ITeamDisplay. "SetTeammates" shows one
 * relationship tile per teammate, hides unused tiles, and hides the whole teammates section when
 * the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.GameState;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using TMPro;

namespace DORNEMEX.UI.Screens.Career_Team_Driver
{
	public class Career_Team_Driver : AMachScreen
	{
        [SerializeField]
        private Image m_team_logo;
        [SerializeField]
        private StarDisplay m_team_stars;
        [SerializeField]
		private TextMeshProUGUI m_team_description;
        [SerializeField]
		private TextMeshProUGUI m_team_payout;
        [SerializeField]
		private GameObject m_make_display;
		[SerializeField]
		private Image m_make_logo; 
		
        [SerializeField]
        private TextMeshProUGUI m_teammates_title;
        [SerializeField]
        private GameObject m_teammates_display;
        [SerializeField]
        private RelationshipTile[] m_teammates;

        protected override void mach_init() {
            m_msg_handler_registry.RegisterImmediateAction<ITeamDisplay>("SetDisplay", set_display);
            m_msg_handler_registry.RegisterImmediateAction<List<RelationDisplay>>("SetTeammates", set_teammates);
        }
		
        private void set_display(ITeamDisplay teamDisplay) {
			m_team_logo.sprite = teamDisplay.teamLogo;
            m_team_stars.SetStars(teamDisplay.ranking);
			m_team_description.text = teamDisplay.description;
			m_team_payout.text = StringUtil.MakeCashString(teamDisplay.payout);
			// The manufacturer block is hidden for DIRT teams, but its logo sprite is still
			// assigned.
			m_make_display.SetActive( teamDisplay.league != LeagueType.DIRT );
			m_make_logo.sprite = teamDisplay.manufacturerLogo;
        }

        private void set_teammates(List<RelationDisplay> teammates) {
            m_teammates_display.SetActive(teammates.Count > 0);

            for (int a = 0; a < m_teammates.Length; ++a) {
                bool is_driver = (a < teammates.Count);
                m_teammates[a].gameObject.SetActive(is_driver);

                if (is_driver) {
                    ((DORNEMEX.UI.Elements.MachElements.IMachListable<DORNEMEX.UI.Elements.MachElements.IMachMenuButtonDisplayable>)m_teammates[a]).SetData(make_relation_data(teammates[a]) );
                }
            }

            // The title suffix comes from PluralSuffix on the teammate count, so it is updated
            // even when the section is hidden.
            m_teammates_title.text = "My Teammate" + StringUtil.PluralSuffix(teammates.Count);
        }
        /// <summary>
        /// Takes the name straight from driverName and sets no payload, unlike the team interest
        /// screen, which looks up the persona.
        /// </summary>
        private DORNEMEX.UI.Elements.MachElements.RelationshipTileDataElement make_relation_data(RelationDisplay display) {
            return new RelationshipTileDataElement(display.driverName, display.headShot, display.carNumberImg, display.score);
        }

	}
}
