using UnityEngine;
using DORNEMEX;

namespace DORNEMEX
{
    /// <summary>
    /// Each value identifies one tutorial step; changing the order changes the stored integer
    /// values.
    /// </summary>
    public enum TutorialType
    {
        MESSAGES,               //manage friends
        INCENTIVES,             //select a random event

        CHOOSE_CAR,

        FACILITIES,
        TEAM_PICKS,
        HOT_SEAT_COMPLETE,
        PURCHASE_CAR,
        EMPLOYEE_MANAGEMENT,
        EMPLOYEE,
        EMPLOYEE_TRAINING,
        WORK_PLAN,
        WORK_PLAN_2, //part 2 because setup_key is already full, an enum is more appropriate, but its too late
        WORK_PLAN_3,
        AWARD_MOMENTUM,
        REPUTATION,
        GARAGE_SETUP,
        SPECIAL_OFFER,              //LEGACY: first time they see a card with a Legacy Reg special
    };
}
