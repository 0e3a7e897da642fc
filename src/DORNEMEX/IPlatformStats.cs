/*
 * Pushes the race count, win count and miles driven to the platform stats.
 */
namespace DORNEMEX
{
    public interface IPlatformStats
    {
        void UpdateStats(int races, int wins, float miles);
    }
}
