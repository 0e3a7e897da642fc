using System;

/// <summary>
/// Strongly typed id of a race goal.
/// </summary>
[Serializable]
public class GoalId : BaseIdType< string, GoalId >
{
    public GoalId() { }
    public GoalId( string val ) : base( val ) { }
}
