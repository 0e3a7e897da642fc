/*
 * Tracks which player's controller is disconnected, given the number of players.
 */
namespace DORNEMEX
{
    public interface IDisconnectedControllerMonitor
    {
        void SetNumberPlayers(int num);
        int GetDisconnectedControllerPlayerIdx();
    }
}
