/*
 * Fills the special-offer popup with the data the handler sends by message name. Each registered
 * immediate action writes its argument into the serialized widgets. Team info sets the two logos,
 * the star ranking and a title line. Team members arrive as a list of relation records, which is
 * turned into exactly four tile data elements (blanks fill any gap) and pushed into the tile array
 * by position. The accept button's visibility is a separate action, so the handler can hide it
 * while the popup animates in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Popups.Career_SpecialOffer
{
    public class Career_SpecialOffer : AMachScreen
    {
        [SerializeField]
        private TextMeshProUGUI m_text_body_text;

        [SerializeField]
        private TextMeshProUGUI m_team_name_text;

        [SerializeField]
        private Image m_team_logo;

        [SerializeField]
        private Elements.MachElements.StarDisplay m_star_display;

        [SerializeField]
        private Elements.MachElements.RelationshipTile[] m_team_members;

        [SerializeField]
        private Image m_series_logo;

        [SerializeField]
        private Elements.MUI_ButtonPrompt m_accept_button;

        protected override void mach_init()
        {
            base.mach_init();

            // These string keys must match the names the handler passes to DoImmediateAction, and
            // each callback is bound to the argument type the handler sends with that name.
            m_msg_handler_registry.RegisterImmediateAction<string>("SetTextMessage", set_text_body);
            m_msg_handler_registry.RegisterImmediateAction<GameState.TeamDisplay>("SetTeamInfo", set_team_info);
            m_msg_handler_registry.RegisterImmediateAction<List<GameState.RelationDisplay>>("SetTeamMembers", set_team_members);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowAcceptButton", show_accept_button);
        }

        private void set_team_info(GameState.TeamDisplay team)
        {
            m_team_logo.sprite = team.teamLogo;
            m_star_display.SetStars(team.ranking);
            // The title wraps the team name, so a team named Alpha shows "+ Alpha Contract
            // Option".
            m_team_name_text.text = "+ " + team.teamName + " Contract Option";
            m_series_logo.sprite = team.leagueLogo;
        }

        private void set_text_body(string text_message)
        {
            m_text_body_text.text = text_message;
        }

        private void show_accept_button(bool show)
        {
            m_accept_button.gameObject.SetActive(show);
        }

        private void set_team_members(List<GameState.RelationDisplay> relationDisplays)
        {
            List<Elements.MachElements.RelationshipTileDataElement> data_list = create_relationship_data_list(relationDisplays);

            // Tiles are filled by position: tile 0 gets the first element of the padded list, tile
            // 1 the second, and so on. The cast to the listable interface is what exposes SetData
            // on each tile.
            for (int i = 0; i < m_team_members.Length; i++)
            {
                ((DORNEMEX.UI.Elements.MachElements.IMachListable<DORNEMEX.UI.Elements.MachElements.IMachMenuButtonDisplayable>)m_team_members[i]).SetData(data_list[i]);
            }
        }

        private Elements.MachElements.RelationshipTileDataElement create_relationship_data_element(GameState.RelationDisplay rd)
        {
            // The persona is looked up across all leagues only to get the last name shown on the
            // tile. The persona id is also attached as the payload, so the tile carries which
            // persona it stands for.
            IPersona driver = LeagueManager.Instance.GetPersonaFromAnyLeagueByPersonaId(rd.personaId);
            Elements.MachElements.RelationshipTileDataElement round_element = new Elements.MachElements.RelationshipTileDataElement(driver.lastName, rd.headShot, rd.carNumberImg, rd.score);
            round_element.SetPayload<PersonaId>(rd.personaId);
            return round_element;
        }

        private Elements.MachElements.RelationshipTileDataElement create_blank_data_element()
        {
            // A blank slot has an empty name, no images, a score of 0 and all three trailing flags
            // false.
            return new Elements.MachElements.RelationshipTileDataElement(string.Empty, null, null, 0, false, false, false);
        }

        private List<Elements.MachElements.RelationshipTileDataElement> create_relationship_data_list(List<GameState.RelationDisplay> display_list)
        {
            // Relations fill the first slots in order and blank elements fill the rest, so the
            // list always has max_positions entries. For example, three relations give three
            // filled elements and one blank, while six relations keep only the first four.
            int max_positions = 4;
            List<Elements.MachElements.RelationshipTileDataElement> data_elements = new List<Elements.MachElements.RelationshipTileDataElement>();
            // i is declared outside the loops so the padding loop carries on from the slot where
            // the relations ran out.
            int i = 0;
            for (; i < display_list.Count && i < max_positions; i++)
            {
                data_elements.Add(create_relationship_data_element(display_list[i]));
            }
            for (; i < max_positions; i++)
            {
                data_elements.Add(create_blank_data_element());
            }
            return data_elements;
        }

    }
}
