namespace DORNEMEX.GameState
{
    /// <summary>
    /// Usage:
    /// Giving view models thier own interfaces is the preferred way to interact with them.
    /// 
    /// The main recommended approach is to create a incrementing integer variable called "seasonProgressSerialNumber"
    /// on a nav state level (Make sure that it is passed along with nav forwards and back). 
    /// 
    /// Then if the seasonProgressSerialNumber is changed, like from 5 to 10, call "BeginCaching" on the state that created
    /// the ISeasonProgress. Retrieve the needed view models. Then call "EndCaching".
    /// 
    /// BeginCaching stands for the fact that getting these view models triggers a great deal of 
    /// changes to the game state and if they are called outside of the BeginCaching and EndCaching flow
    /// any updates to the game state might trigger certain (not grasped of yet) Nav States to become
    /// broken.
    /// </summary>
    public interface ISeasonProgressPlayerViewModel
    {
        /// <summary>
        /// Answers for the player's own participant only.
        /// </summary>
        bool IsInChase();
        bool JustMadePlayoffs();

        // Has just made bracket with X participants in it. Returns past true for the last bracket. Or phase_2 of bracket one.
        bool JustMadeBracketX(int participant_count);

        // True for the last bracket race
        bool JustMadeChampionshipRace();

        bool JustWonChampionship(LeagueType league);

        //inclusive of points wins and playoffs wins.
        int GetTotalSeasonWins();
        /// <summary>
        /// Takes an event index into the season schedule.
        /// </summary>
        int GetFinishPos(int event_idx);

        int GetPointsPos(); 
        /// <summary>
        /// Position inside the current playoff bracket, as opposed to GetPointsPos for the overall
        /// points table.
        /// </summary>
        int GetBracketPos();

        int GetChampionshipPoints();

        int GetPlayoffPoints();

        /// <summary>
        /// Counts consecutive wins.
        /// </summary>
        int GetWinStreak();
        PersonaId GetPersonaId();

        SPParticipantStandingsDisplayRow GetPreraceStanding();
    }
}
