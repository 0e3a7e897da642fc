/*
 * Takes stage results and race mode restarts, and reports stage wins and points for each car or
 * participant.
 */
using PhysType;

public interface IStageResultHandler
{
    void NotifyRestartNewRaceMode(RaceMode rm);
    void NotifyStageComplete(StageCarID[] r);
    bool DidCarWinAnyStages(int car_idx);

    int FindTotalAccruedStagePoints(ParticipantId p);
    int FindTotalStageWins(ParticipantId p);
}
