/// <summary>
/// Queries career results and money, such as team and merch payouts and finish and goal positions,
/// and awards or cancels a practice payout.
/// </summary>
public interface ICareerStatus
{
    bool HasCareerProgress();
    bool HasSponsorPayout();
    TeamPayout GetTeamPayout();
    TeamPayout GetMerchPayout();
    int GetFinishPosition();
    int GetMoney();
    int GetGoalPos();
    int GetPracticeQualifyGoalPos();
    void AwardPracticePayout();
    void CancelPracticePayout();
    int CalcPracticePayout();
    int GetPracticeAwardMoney();
}
