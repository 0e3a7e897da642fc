namespace PitAnim
{
    /// <summary>
    /// One crew animation at a pit stop (tasks or damage repair), driven by the stop's status.
    /// </summary>
    public interface IPitAnimInstance
    {
        void Init(int player_idx);
        void NotifyPause(bool pause);
        void AdjustSpeed(PhysType.LCarPitStopStatus ps_status, float start_time);
        void RegisterAnimOverCallback(System.Action anim_over);
        void Terminate();
    }
}
