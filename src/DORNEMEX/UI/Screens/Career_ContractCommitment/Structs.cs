/*
 * Plain value types for the contract screen. TeamJoinParams is the payload on each contract slot.
 * It carries the driver id to replace, the team to join, and the slot's index into the handler's
 * contract list.
 */
using System.Collections.Generic;
using DORNEMEX.Types;
using UnityEngine;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Career_ContractCommitment
{
    /// <summary>
    /// Groups a team's logo, rating, payout, car number, description and members in one value.
    /// </summary>
    public struct TeamDisplayStruct
    {
        public Sprite team_logo;
        public int team_rating;
        public long team_payout;
        public Sprite car_number;

        public string description;
        public List<IPersona> members;

        public TeamDisplayStruct(Sprite logo, int rating, long payout, Sprite car_num, string _description, List<IPersona> _members)
        {
            team_logo = logo;
            team_rating = rating;
            team_payout = payout;
            car_number = car_num;
            description = _description;
            members = _members;
        }
    }

    /// <summary>
    /// Describes one slot button: its title, team name and logo, rating, and the join payload
    /// returned when it is chosen.
    /// </summary>
    public struct ButtonInfo
    {
        public string slot_title;
        public string team_name;
        public Sprite team_logo;
        public int team_rating;
        public TeamJoinParams button_payload;

        public ButtonInfo(string slot_title, string team_name, Sprite team_logo, int team_rating, TeamJoinParams payload)
        {
            this.slot_title = slot_title;
            this.team_name = team_name;
            this.team_logo = team_logo;
            this.team_rating = team_rating;
            button_payload = payload;
        }
    }

    public struct TeamJoinParams
    {
        public PersonaId driver_to_replace;
        public TeamId team_to_join;
        /// <summary>
        /// Position of this team in the list of offered contracts. The handler uses it to fetch the
        /// matching contract on accept.
        /// </summary>
        public int available_team_display_idx;

        public TeamJoinParams(PersonaId d_to_replace, TeamId team_id, int team_display_idx)
        {
            driver_to_replace = d_to_replace;
            team_to_join = team_id;
            available_team_display_idx = team_display_idx;
        }
    }
}
