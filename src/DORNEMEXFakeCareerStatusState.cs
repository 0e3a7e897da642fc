/*
 * Answers every ICareerStatus query with a fixed value. It reports no career progress but does
 * report a sponsor payout, fixed team and merchandise amounts with no sprite, finish 5, money
 * 250000 and goal positions of 20. It reports no practice payout, and the practice award calls do
 * nothing.
 */
using UnityEngine;

public class DORNEMEXFakeCareerStatusState : ICareerStatus
{
    bool ICareerStatus.HasCareerProgress()
    {
        return false;
    }

    bool ICareerStatus.HasSponsorPayout()
    {
        return true;
    }

    TeamPayout ICareerStatus.GetTeamPayout()
    {
        // A null sprite and a false player-owned flag.
        return new TeamPayout( 10000, null, false );
    }

    TeamPayout ICareerStatus.GetMerchPayout()
    {
        return new TeamPayout( 100000, null, false );
    }

    int ICareerStatus.GetFinishPosition()
    {
        return 5;
    }

    int ICareerStatus.GetMoney()
    {
        return 250000;
    }

    int ICareerStatus.GetGoalPos()
    {
        return 20;
    }

    int ICareerStatus.GetPracticeQualifyGoalPos()
    {
        return 20;
    }

    void ICareerStatus.AwardPracticePayout()
    {
    }

    void ICareerStatus.CancelPracticePayout()
    {
    }

    int ICareerStatus.CalcPracticePayout()
    {
        return 0;
    }

    int ICareerStatus.GetPracticeAwardMoney()
    {
        return 0;
    }
}
