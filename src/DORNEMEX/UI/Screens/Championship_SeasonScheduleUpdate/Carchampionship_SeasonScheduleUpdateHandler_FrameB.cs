/*
 * Runs the season schedule update screen shown after a race. Its update runs once and does not
 * loop: it grants any end-of-season awards, asks the screen to play either the season-end or the
 * normal-end animation, then sets an HA_UNPRESENT return to close the screen. The return type adds
 * nothing to HandlerReturn beyond the exit action.
 */
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using System.Collections;

namespace DORNEMEX.UI.Screens.Championship_SeasonScheduleUpdate
{
    public class Championship_SeasonScheduleUpdateReturn : HandlerReturn
    {
        public Championship_SeasonScheduleUpdateReturn(HandlerAction action_to_exit)
            : base(action_to_exit)
        { }
    }

    public class Championship_SeasonScheduleUpdateHandler : AMachScreenHandler<Championship_SeasonScheduleUpdateReturn>
    {
        public Championship_SeasonScheduleUpdateHandler() : base(
            typeof(Championship_SeasonScheduleUpdate).ToString(),
            HandlerAction.HA_PRESENT)
        {;}

        protected override IEnumerator mach_update()
        {
            // Awards are granted before the animation starts, not after it.
            check_for_awards();

            if (GSProxy.gameState.GetSeasonProgress().IsSeasonFinished())
            {
                yield return m_screen.DoAction("PlaySeasonEnd");
            }
            else
            {
                yield return m_screen.DoAction("PlayNormalEnd");
            }
            SetReturnValue(new Championship_SeasonScheduleUpdateReturn(HandlerAction.HA_UNPRESENT));
        }

        public override Championship_SeasonScheduleUpdateReturn GetExitValue()
        {
            Championship_SeasonScheduleUpdateReturn return_value = new Championship_SeasonScheduleUpdateReturn(HandlerAction.HA_EXIT);
            return return_value;
        }

        //add awards in order 
        private void check_for_awards()
        {
            // Awards are given only for a finished season outside career mode.
            ISeasonProgress seasonProgress = GSProxy.gameState.GetSeasonProgress();
            if (!seasonProgress.IsSeasonFinished())
                return;
            if (GSProxy.IsCareerMode())
                return;

            // DIRT, TRUCK and XFINITY map to their own awards; any other league type gets the CUP
            // award.
            LeagueType leagueType = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            AwardManager.NotifyAwardCompleted(
                    leagueType == LeagueType.DIRT ? AwardType.DIRT_ACHIEVEMENTS_COMPLETED :
                    leagueType == LeagueType.TRUCK ? AwardType.TRUCK_ACHIEVEMENTS_COMPLETED :
                    leagueType == LeagueType.XFINITY ? AwardType.XFINITY_ACHIEVEMENTS_COMPLETED :
                    AwardType.CUP_ACHIEVEMENTS_COMPLETED
                );

            int place_position = GSProxy.gameState.GetSeasonProgressPlayerViewModel().GetBracketPos();
            // The bracket position is zero-based, so position 0 becomes finish place 1, the
            // championship.
            int finish_place = place_position + 1;
            if (finish_place == 1)
            {
                AwardManager.NotifyAwardCompleted(
                    leagueType == LeagueType.DIRT ? AwardType.DIRT_CHAMP :
                    leagueType == LeagueType.TRUCK ? AwardType.TRUCK_CHAMP :
                    leagueType == LeagueType.XFINITY ? AwardType.XFINITY_CHAMP :
                    AwardType.CUP_CHAMP);
                // The chase championship award is added only for a champion of a season whose info
                // has a chase.
                if (seasonProgress.GetSeasonInfo().hasChase)
                {
                    AwardManager.NotifyAwardCompleted(
                        leagueType == LeagueType.DIRT ? AwardType.DIRT_CHASE_CHAMP :
                        leagueType == LeagueType.TRUCK ? AwardType.TRUCK_CHASE_CHAMP :
                        leagueType == LeagueType.XFINITY ? AwardType.XFINITY_CHASE_CHAMP :
                        AwardType.CUP_CHASE_CHAMP);
                }
            }
        }
    }
}
