/// <summary>
/// Describes a goal resource by its id, with a type, a name and a position.
/// </summary>
public interface IGoalInfo : IIdResourceType<GoalId>
{
    GoalType type { get; }
    string goalName { get; }
    int position { get; }
}
