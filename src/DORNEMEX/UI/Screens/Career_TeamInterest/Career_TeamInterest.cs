/*
 * Shows the team in the team interest view from two messages: "SetTeamDisplay" fills the logo,
 * stars and description, and "SetTeamMembers" turns relation data into relationship tiles. The
 * member surnames come from a persona lookup across all leagues, and each tile carries the
 * member's PersonaId as its payload.
 */
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using TMPro;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_TeamInterest
{
	public class Career_TeamInterest : AMachScreen
    {
        [SerializeField]
        private Image m_team_logo;
        [SerializeField]
        private StarDisplay m_stars;
        [SerializeField]
        private TextMeshProUGUI m_team_description;
        [SerializeField]
        private RelationshipTile[] m_team_members;

        protected override void mach_init() {
            m_msg_handler_registry.RegisterImmediateAction<TeamDisplay>("SetTeamDisplay", set_team_display);
            m_msg_handler_registry.RegisterImmediateAction<List<RelationDisplay>>("SetTeamMembers", set_team_members);
        }

        private void set_team_display(TeamDisplay team) {
            m_stars.SetStars(team.ranking);
            m_team_logo.sprite = team.teamLogo;
            m_team_description.text = team.description;
        }

        /// <summary>
        /// Members beyond the number of tiles are built but never shown. For example, with 5 tiles
        /// and 3 members, tiles 0 to 2 get data and tiles 3 and 4 are hidden.
        /// </summary>
        private void set_team_members(List<RelationDisplay> team_members) {
            var rel_displays = new List<RelationshipTileDataElement>();
            for(int a = 0; a < team_members.Count; ++a) {
                rel_displays.Add(create_relationship_data_element(team_members[a]));
            }

            for(int a = 0; a < m_team_members.Length; ++a) {
                m_team_members[a].gameObject.SetActive(a < rel_displays.Count);
                if(a < rel_displays.Count) {
                    ((DORNEMEX.UI.Elements.MachElements.IMachListable<DORNEMEX.UI.Elements.MachElements.IMachMenuButtonDisplayable>)m_team_members[a]).SetData(rel_displays[a]);
                }
            }
        }

        /// <summary>
        /// Uses the persona's last name rather than a name from the RelationDisplay.
        /// </summary>
        private RelationshipTileDataElement create_relationship_data_element(RelationDisplay rd) {
            var persona = LeagueManager.Instance.GetPersonaFromAnyLeagueByPersonaId(rd.personaId);
            var ret_val = new RelationshipTileDataElement(persona.lastName, rd.headShot, rd.carNumberImg, rd.score);
            ret_val.SetPayload<PersonaId>(rd.personaId);
            return ret_val;
        }
    }
}
