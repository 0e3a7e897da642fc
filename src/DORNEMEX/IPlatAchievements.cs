/*
 * Lets game code tell the platform that an award has been completed.
 */
using DORNEMEX;

namespace DORNEMEX
{
    public interface IPlatAchievements
    {
        void NotifyAchievementCompleted(AwardType ach);
    }
}
