/// <summary>
/// Serializable goal holding a target race count and a success counter hidden from the inspector.
/// The copy constructor copies all three fields from another goal.
/// </summary>
[System.Serializable]
public class IncentiveGoal
{
    [UnityEngine.SerializeField]
    public GoalInfo goal;

    [UnityEngine.SerializeField]
    public int           races;

    [UnityEngine.HideInInspector]
    public int           successes;

    public IncentiveGoal()
    {
    }

    public IncentiveGoal(IncentiveGoal ig)
    {
      goal = ig.goal;
      races = ig.races;
      successes = ig.successes;
    }
}
