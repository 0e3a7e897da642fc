namespace AIDebug
{
    /// <summary>
    /// Argument of the "pit" AI debug command (PhysDLL.AIDebugCommand).
    /// </summary>
    public enum PitGoal
    {
        NONE,
        SMART_PIT,
    }
}
