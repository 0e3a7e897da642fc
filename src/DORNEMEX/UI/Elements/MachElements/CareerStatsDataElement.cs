/*
 * Holds one series' career totals for a list row as public fields and exposes them through the
 * numbered int getters. The logo comes back through GetImage and the active flag through GetBool.
 * The getters read the fields live, so changing a field after construction changes what the next
 * read returns.
 */
using UnityEngine;


namespace DORNEMEX.UI.Elements.MachElements
{
    public class CareerStatsDataElement : AMachListDataElement
    {
        public Sprite logo;
        public int series;
        public int races;
        public int seasons;
        public int lapsTotal;
        public int lapsLed;
        public int poles;
        public int top20;
        public int top10;
        public int top5;
        public int wins;
        public int championships;
        /// <summary>
        /// True from the first constructor; the second takes it as an optional argument that
        /// defaults to true.
        /// </summary>
        public bool isActive;

        /// <summary>
        /// Builds an entry with no logo that is always active. Seasons is the last argument here,
        /// yet GetInt2 returns it.
        /// </summary>
        public CareerStatsDataElement(int _series, int _races, int _laps_total, int _laps_led, int _poles, int _top20, int _top10, int _top5, int _wins, int _championships, int _seasons)
        {
            init(null, _series, _races, _laps_total, _laps_led, _poles, _top20, _top10, _top5, _wins, _championships, _seasons, true);
        }

        public CareerStatsDataElement(Sprite _logo, int _series, int _races, int _laps_total, int _laps_led, int _poles, int _top20, int top_10, int top_5, int _wins, int _championships, int _seasons, bool _is_active = true)
        {
            init(_logo, _series, _races, _laps_total, _laps_led, _poles, _top20, top_10, top_5, _wins, _championships, _seasons, _is_active);
        }

        private void init(Sprite _logo, int _series, int _races, int _laps_total, int _laps_led, int _poles, int _top20, int _top10, int _top5, int _wins, int _championships, int _seasons, bool _is_active)
        {
            logo = _logo;
            series = _series;
            races = _races;
            lapsTotal = _laps_total;
            lapsLed = _laps_led;
            poles = _poles;
            top20 = _top20;
            top10 = _top10;
            top5 = _top5;
            wins = _wins;
            championships = _championships;
            seasons = _seasons;
            isActive = _is_active;
        }

        /// <summary>
        /// The id is the series number alone, so series 3 gives "3" and two entries for one series
        /// share an id.
        /// </summary>
        public override string GetId()
        {
            return string.Format("{0}", series);
        }

        public override Sprite GetImage()
        {
            return logo;
        }

        public override bool GetBool()
        {
            return isActive;
        }

        /// <summary>
        /// Slot order: GetInt races, GetInt2 seasons, GetInt3 total laps, GetInt4 laps led, GetInt5
        /// poles, GetInt6 top 20, GetInt7 top 10, GetInt8 top 5, GetInt9 wins, GetInt10
        /// championships.
        /// </summary>
        public override int GetInt()
        {
            return races;
        }

        public override int GetInt2()
        {
            return seasons;
        }

        public override int GetInt3()
        {
            return lapsTotal;
        }

        public override int GetInt4()
        {
            return lapsLed;
        }

        public override int GetInt5()
        {
            return poles;
        }

        public override int GetInt6()
        {
            return top20;
        }

        public override int GetInt7()
        {
            return top10;
        }

        public override int GetInt8()
        {
            return top5;
        }

        public override int GetInt9()
        {
            return wins;
        }

        public override int GetInt10()
        {
            return championships;
        }
    }   // end class CareerStatsDataElement

}   // end namespace DORNEMEX
