/*
 * Drives the special-offer popup from game state. On init the handler builds a greeting from the
 * player's driver name and the inviting team. It then sends the greeting, the team info and one
 * relation per team member to the screen by message name. After that it polls each frame until the
 * accept button is pressed, then records an accept result. The accept button is hidden during the
 * base transition-on and shown once it finishes. Whether transition-off blocks depends on the
 * is_last_popup flag given at construction.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Popups.Career_SpecialOffer
{
    public class Career_SpecialOfferReturn : DORNEMEX.UI.MachUI.HandlerReturn
    {
        public bool accept;
        public Career_SpecialOfferReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
    }

    public class Career_SpecialOfferHandler : AMachScreenHandler<Career_SpecialOfferReturn>
    {
        private GameState.TeamInviteDisplay m_team_invite;
        /// <summary>
        /// This defaults to true, so a handler built with the two-argument constructor blocks on
        /// transition off. The three-argument constructor lets a caller pass false when more popups
        /// follow.
        /// </summary>
        private bool m_close_darkener = true;

        public Career_SpecialOfferHandler(HandlerAction action_to_enter, GameState.TeamInviteDisplay invite)
            : base(typeof(Career_SpecialOffer).ToString(), action_to_enter)
        {
            m_team_invite = invite;
        }

        public Career_SpecialOfferHandler(HandlerAction action_to_enter, GameState.TeamInviteDisplay invite, bool is_last_popup)
            : base(typeof(Career_SpecialOffer).ToString(), action_to_enter)
        {
            m_team_invite = invite;
            m_close_darkener = is_last_popup;
        }

        protected override void mach_init()
        {
            base.mach_init();
            // The cast assumes the game data provider holds a career persona list, which is needed
            // to reach the player's own persona.
            CareerPersonaList persona_list = (CareerPersonaList)GameState.GSProxy.gameState.GetGameDataProvider().personaList;
            var player_persona = persona_list.GetPlayerPersona();
            string greeting = "Hi " + player_persona.driverName + "! We've been watching you for a while now here at " + m_team_invite.team.teamName + ", and we think you'd make a great addition to our team. Please consider joining us at the end of this season!";

            m_screen.DoImmediateAction<string>("SetTextMessage", greeting);
            m_screen.DoImmediateAction<GameState.TeamDisplay>("SetTeamInfo", m_team_invite.team);
            List<GameState.RelationDisplay> relations = new List<GameState.RelationDisplay>();
            // The relations come out in the order of the team's members. Each one is fetched from
            // career progress by member id. The screen then pads or trims this list to four tiles.
            for (int i = 0; i < m_team_invite.team.members.Count; i++)
            {
                relations.Add(get_career_progress().GetCurrentRelation(m_team_invite.team.members[i].id));
            }

            m_screen.DoImmediateAction<List<GameState.RelationDisplay>>("SetTeamMembers", relations);
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            while (!should_exit)
            {
                // Only the accept button ends the loop. Each pass yields null, so input is checked
                // once per frame.
                if (m_input_state.ACCEPT_BTN)
                {
                    SetReturnValue(new Career_SpecialOfferReturn(HandlerAction.HA_ACCEPT));
                    should_exit = true;
                }
                yield return null;
            }
            yield break;
        }

        protected override IEnumerator mach_transition_on()
        {
            // The button is hidden before the base transition runs and re-enabled after it
            // completes, so it is not visible while the popup animates in.
            m_screen.DoImmediateAction<bool>("ShowAcceptButton", false);
            yield return base.mach_transition_on();
            m_screen.DoImmediateAction<bool>("ShowAcceptButton", true);
        }

        protected override IEnumerator mach_transition_off()
        {
            // This copies the last-popup flag into the base class's blocking flag before the base
            // transition reads it.
            m_should_block_on_transtion_off = m_close_darkener;
            yield return base.mach_transition_off();
        }

        public override Career_SpecialOfferReturn GetExitValue()
        {
            // Leaving through the exit path always reports HA_EXIT, unlike the HA_ACCEPT value set
            // in mach_update.
            return new Career_SpecialOfferReturn(HandlerAction.HA_EXIT);
        }

        private GameState.ICareerProgress get_career_progress()
        {
            GameState.ICareerProgress progress = GameState.GSProxy.gameState.GetCareerProgress();
            return progress;
        }
    }
}
