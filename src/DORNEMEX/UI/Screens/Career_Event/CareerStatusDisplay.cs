/*
 * Holds a career status snapshot: the season count, money and fan totals as 64-bit longs, and a
 * momentum flag, all set by the constructor.
 */
namespace DORNEMEX.UI.Screens.Career_Event
{
    public class CareerStatusDisplay
    {
        public CareerStatusDisplay(int season_count, long money_count, long fan_count, bool has_momentum)
        {
            seasonCount = season_count;
            moneyCount = money_count;
            fanCount = fan_count;
            hasMomentum = has_momentum;
        }

        public int seasonCount;
        public long moneyCount;
        public long fanCount;
        public bool hasMomentum;
    }
}
