/*
 * Gathers each racing car's AI rank and high-line preference for the given categories and packs
 * them into a cup.val value-file collection, one Driver object per car.
 */
using UnityEngine;

class GameObjects
{
    public class LeagueDriverInfo
    {
        public int car_idx;
        public int rank;
        public int highline_preference;
    }


    /// <summary>
    /// The array index always equals car_idx, and with no racing cars the result is an empty array.
    /// </summary>
    static LeagueDriverInfo[] make_league_driver_infos(DORNEMEX.TrackData.DriverRankingCategory drs, DORNEMEX.TrackData.HighLineCategory hrc)
    {
        CarList cars = CarList.GetGlobal();
        int num_cars = cars.GetRacingCarCount();
        LeagueDriverInfo[] dst = new LeagueDriverInfo[num_cars];

        for (int i = 0; i < num_cars; ++i)
        {

            dst[i] = new LeagueDriverInfo();

            IPersona driver = cars[i].persona;

            dst[i].car_idx = i;
            dst[i].rank = driver.aiSkill.GetRank(drs);
            dst[i].highline_preference = (int)driver.aiSkill.GetHighlinePreference(hrc);
        }

        return dst;
    }


    public static NHostData.IValueFileObjectCollection MakeLeagueVAL(DORNEMEX.TrackData.DriverRankingCategory drs, DORNEMEX.TrackData.HighLineCategory hrc)
    {
        LeagueDriverInfo[] info = make_league_driver_infos(drs, hrc);

        CValueFileObjectCollection dst = new CValueFileObjectCollection("cup.val");
        for (int i = 0; i < info.Length; i++)
        {
            // Every entry is added under the same name, Driver, in car-index order.
            dst.AddObject("Driver", info[i]);
        }

        return dst;
    }

}
