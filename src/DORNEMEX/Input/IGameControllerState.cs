/*
 * Reads a game-level digital control as a bool and an analog control as a float.
 */
namespace DORNEMEX.Input
{
    public interface IGameControllerState
    {
        bool GetButton( GameDigitalControlType c );

        float GetAnalog( GameAnalogControlType c );
    }
}
