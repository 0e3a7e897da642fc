/*
 * Race story categories, each with a chance, flags, an instance limit, an apply time and its story
 * definitions.
 */
using System.Collections.Generic;

namespace DORNEMEX
{
    /// <summary>
    /// Each flag is a separate bit, so flags combine with |; for example REQ_RIVAL | REQ_FRIEND is
    /// 1 + 8 = 9, and HasFlag tests one bit.
    /// </summary>
    [System.Flags]
    public enum RaceStoryCategoryFlags
    {
        NONE = 0,

        REQ_RIVAL = (1 << 0),

        REQ_OFFICIAL_LEAGUE = (1 << 1),

        EXCLUSIVE = (1 << 2),

        REQ_FRIEND = (1 << 3),
    }

    public enum RaceStoryApplyTime
    {
        BEFORE_PRACTICE = 0,
        BEFORE_RACE
    }

    public interface IRaceStoryCategory
    {
        string GetName();
        int GetChance();
        bool HasFlag(RaceStoryCategoryFlags f);
        int GetMaximumInstances();
        RaceStoryApplyTime GetApplyTime();
        IList<IRaceStoryDefinition> GetStoryDefs();
    }
}
