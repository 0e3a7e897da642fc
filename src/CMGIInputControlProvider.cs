using DORNEMEX;
using DORNEMEX.Input;

/// <summary>
/// The local players' driving controls, as the simulation reads them each tick.
/// </summary>
public class CMGIInputControlProvider
{
    /// <summary>
    /// The player's analog control (steer, throttle, brake...), or 0 without controls.
    /// </summary>
    public float GetAnalog(int player_idx, GameAnalogControlType c)
    {
        IPlayerControls pc = InputSys.Global().GetPlayerControls(player_idx);
        if (pc == null)
        {
            return 0f;
        }
        return pc.GetGameControllerState().GetAnalog(c);
    }
}
