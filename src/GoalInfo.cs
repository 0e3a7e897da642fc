using UnityEngine;

/// <summary>
/// What an incentive goal asks for in a race.
/// </summary>
public enum GoalType
{
    GT_FINISH_POS,
    GT_QUALIFY_POS,
    GT_LED_A_LAP,
    GT_LED_MOST_LAPS,
}

/// <summary>
/// A race goal as set in the editor: its type, name and target position.
/// </summary>
[System.Serializable]
public class GoalInfo : ScriptableObject, IGoalInfo
{
    [SerializeField] GoalId _id;
    [SerializeField] GoalType _type;
    [SerializeField] string _goalName;
    [SerializeField] int _position;

    public GoalId id { get { return _id; } }
    public GoalType type { get { return _type; } }
    public string goalName { get { return _goalName; } }
    public int position { get { return _position; } }
}
