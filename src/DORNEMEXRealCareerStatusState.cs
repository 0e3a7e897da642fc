/*
 * Answers ICareerStatus from the live game state. Each call fetches the career progress, player
 * state, current league and joined team again, so results reflect the state at the time of the
 * call. HasCareerProgress and HasSponsorPayout guard the other members. The payout getters use the
 * progress and team without checking them, so they need both to exist. Merchandise payout combines
 * league, car count, finish place and fans.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Types;

public class DORNEMEXRealCareerStatusState : ICareerStatus
{
    ICareerProgress get_career_progress()
    {
        ICareerProgress cp = GSProxy.gameState.GetCareerProgress();
        return cp;
    }

    ICareerPlayerState get_career_player_state()
    {
        return get_career_progress().GetCareerPlayerState();
    }

    LeagueType get_current_league()
    {
        return InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
    }

    ITeamDisplay get_team( LeagueType league )
    {
        return get_career_player_state().GetJoinedTeamByLeague( league );
    }

    /// <summary>
    /// Finish place of the player car at index 0, from the record provider.
    /// </summary>
    int get_finish_pos()
    {
        int car_num = CarList.GetGlobal().GetPlayerCarNumber( 0 );
        CRecordProvider record_provider = DORNEMEXProviderManager.GetGlobal().GetRecordProvider();
        return record_provider.GetFinishPlace( car_num );
    }


    // Public methods

    bool ICareerStatus.HasCareerProgress()
    {
        return GSProxy.gameState.GetCareerProgress() != null;
    }

    bool ICareerStatus.HasSponsorPayout()
    {
        // The && stops the team lookup when there is no career progress.
        return GSProxy.gameState.GetCareerProgress() != null && get_team( get_current_league() ) != null;
    }

    TeamPayout ICareerStatus.GetTeamPayout()
    {
        LeagueType league = get_current_league();

        ITeamDisplay team = get_team( league );

        // A player-owned team shows its sponsor's logo; any other team shows its own logo.
        Sprite sprite = team.isPlayerOwned ? team.sponsor.logo : team.teamLogo;
        return new TeamPayout( team.payout, sprite, team.isPlayerOwned );
    }

    TeamPayout ICareerStatus.GetMerchPayout()
    {
        LeagueType league = get_current_league();
        ITeamDisplay team = get_team( league );

        int finish_pos = get_finish_pos();
        int fans = get_career_player_state().GetFans();

        int cars = CarList.GetGlobal().GetRacingCarCount();
        // Passes finish_pos - 1, so a finish place of 1 becomes 0.
        float merch = MerchandiseCalculator.CalcMerchPayout( league, cars, finish_pos - 1, fans );

        CarAppearanceId app_id = CarList.GetGlobal().GetPlayerCar( 0 ).passport.appearance_id;
        // The sprite is the number artwork of the player car's appearance.
        Sprite sprite = CarAppearanceManager.GetCarAppearance( app_id ).car_number_sprite;

        return new TeamPayout( merch, sprite, team.isPlayerOwned );
    }

    int ICareerStatus.GetFinishPosition()
    {
        return get_finish_pos();
    }

    int ICareerStatus.GetMoney()
    {
        ICareerPlayerState cps = get_career_player_state();
        return cps.GetMoney();
    }

    int ICareerStatus.GetGoalPos()
    {
        ICareerPlayerState cps = get_career_player_state();
        // The goal depends on the league being raced now.
        return cps.GetGoalPos( InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType );
    }

    int ICareerStatus.GetPracticeQualifyGoalPos()
    {
        ICareerPlayerState cps = get_career_player_state();
        return cps.GetPracticeQualifyGoalPos( InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType );
    }

    void ICareerStatus.AwardPracticePayout()
    {
        ICareerPlayerState cps = get_career_player_state();
        cps.AwardPracticePayout();
    }

    void ICareerStatus.CancelPracticePayout()
    {
        ICareerPlayerState cps = get_career_player_state();
        cps.CancelPracticePayout();
    }

    int ICareerStatus.CalcPracticePayout()
    {
        ICareerPlayerState cps = get_career_player_state();
        // Maps CalcPracticePayout to the player state's CalcPracticeAwardPayout.
        return cps.CalcPracticeAwardPayout();
    }

    int ICareerStatus.GetPracticeAwardMoney()
    {
        ICareerPlayerState cps = get_career_player_state();
        return cps.GetPracticeAwardMoney();
    }
}
