using System.Collections.Generic;

namespace DORNEMEX.Platform.PC
{
    /// <summary>
    /// Records each completed award once, as the platform's achievement list would.
    /// </summary>
    public class PCPlatAchievements : IPlatAchievements
    {
        private HashSet<AwardType> m_completed = new HashSet<AwardType>();

        public bool IsCompleted(AwardType ach)
        {
            return m_completed.Contains(ach);
        }

        void IPlatAchievements.NotifyAchievementCompleted(AwardType ach)
        {
            if (m_completed.Add(ach))
            {
                UnityEngine.Debug.Log("Achievement completed: " + ach);
            }
        }
    }
}
