/*
 * Describes an incentive by its id: its number of races and its list of goals.
 */
using System.Collections.Generic;

public interface IIncentiveInfo : IIdResourceType<IncentiveId>
{
    int races { get; }
    List<IncentiveGoal> goals { get; }
}
