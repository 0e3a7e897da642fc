/*
 * Career statistics screen. It shows career totals in a fixed set of stat displays and per-league
 * figures in a vertical list. StatParams carries one set of counts: the handler's SetTitle message
 * fills the totals, and SetSeriesDisplay turns a list of StatParams into list rows. On transition
 * on, the list controller runs first and then the totals container plays its on animation. On
 * transition off, only the list controller's off transition runs.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DORNEMEX.Types;
using DORNEMEX.Utility;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using TMPro;
using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.Screens.Career_Stats
{
    /// <summary>
    /// One set of career counts, used both for the totals and for each league row. series holds the
    /// league as an int index.
    /// </summary>
    public struct StatParams
    {
        public Sprite logo;
        public int seasons;
        public int series;
        public int races;
        public int laps_total;
        public int laps_led;
        public int poles;
        public int top20;
        public int top10;
        public int top5;
        public int wins;
        public int championships;
        public bool isActive;

        /// <summary>
        /// Used for the totals: the logo is null and the row is always active.
        /// </summary>
        public StatParams(int _seasons, int _series, int _races, int _laps_total, int _laps_led, int _poles, int _top20, int _top10, int _top5, int _wins, int _championships)
        {
            this.logo = null;
            this.seasons = _seasons;
            this.series = _series;
            this.races = _races;
            this.laps_total = _laps_total;
            this.laps_led = _laps_led;
            this.poles = _poles;
            this.top20 = _top20;
            this.top10 = _top10;
            this.top5 = _top5;
            this.wins = _wins;
            this.championships = _championships;
            this.isActive = true;
        }

        /// <summary>
        /// Used for league rows; is_active defaults to true when omitted.
        /// </summary>
        public StatParams(Sprite _logo, int _seasons, int _series, int _races, int _laps_total, int _laps_led, int _poles, int _top20, int _top10, int _top5, int _wins, int _championships, bool is_active = true)
        {
            this.logo = _logo;
            this.seasons = _seasons;
            this.series = _series;
            this.races = _races;
            this.laps_total = _laps_total;
            this.laps_led = _laps_led;
            this.poles = _poles;
            this.top20 = _top20;
            this.top10 = _top10;
            this.top5 = _top5;
            this.wins = _wins;
            this.championships = _championships;
            this.isActive = is_active;
        }
    }

    public class Career_Stats : AMachScreen
    {
        [SerializeField] private CareerStatTotalDisplay m_total_races;
        [SerializeField] private CareerStatTotalDisplay m_total_laps;
        [SerializeField] private CareerStatTotalDisplay m_total_laps_led;
        [SerializeField] private CareerStatTotalDisplay m_total_poles;
        [SerializeField] private CareerStatTotalDisplay m_total_top_20s;
        [SerializeField] private CareerStatTotalDisplay m_total_top_10s;
        [SerializeField] private CareerStatTotalDisplay m_total_top_5s;
        [SerializeField] private CareerStatTotalDisplay m_total_wins;
        [SerializeField] private CareerStatTotalDisplay m_total_seasons;
        [SerializeField] private CareerStatTotalDisplay m_total_championships;
        /// <summary>
        /// Its Animator component is looked up on each transition on, so this object must carry
        /// one.
        /// </summary>
        [SerializeField] GameObject m_total_stats_container;

        [SerializeField] Animator m_overall_animator;

        [SerializeField] private CareerStatsVerticalListController m_list_controller;

        [SerializeField] private LeagueStatsPanel[] m_league_stat_panels;

        /// <summary>
        /// Fills only the totals; the logo, series and isActive values in the parameter are not
        /// used here.
        /// </summary>
        private void set_title(StatParams stat_param)
        {
            m_total_races.SetStat(stat_param.races);
            m_total_laps.SetStat(stat_param.laps_total);
            m_total_laps_led.SetStat(stat_param.laps_led);
            m_total_poles.SetStat(stat_param.poles);
            m_total_top_20s.SetStat(stat_param.top20);
            m_total_top_10s.SetStat(stat_param.top10);
            m_total_top_5s.SetStat(stat_param.top5);
            m_total_wins.SetStat(stat_param.wins);
            m_total_seasons.SetStat(stat_param.seasons);
            m_total_championships.SetStat(stat_param.championships);
        }

        /// <summary>
        /// Builds one row per StatParams in list order and selects the first, so the list must not
        /// be empty.
        /// </summary>
        private void set_series_stat_panels(List<StatParams> stat_params)
        {
            List<CareerStatsDataElement> data_elements = new List<CareerStatsDataElement>();

            for(int i = 0; i < stat_params.Count; i++)
            {
                // The data element takes its arguments in a different order from StatParams:
                // seasons comes after championships, just before isActive.
                data_elements.Add(new CareerStatsDataElement(stat_params[i].logo, stat_params[i].series, stat_params[i].races, 
                    stat_params[i].laps_total, stat_params[i].laps_led, stat_params[i].poles, stat_params[i].top20, stat_params[i].top10, stat_params[i].top5, stat_params[i].wins, stat_params[i].championships, stat_params[i].seasons, stat_params[i].isActive));
            }

            m_list_controller.Initialize(data_elements, data_elements[0].GetId(), m_anim_system);
        }

        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterImmediateAction<StatParams>("SetTitle", set_title);
            m_msg_handler_registry.RegisterImmediateAction<List<StatParams>>("SetSeriesDisplay", set_series_stat_panels);
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return m_list_controller.TransitionOn();

            // A fresh wrapper is built on every transition, playing "VisualTransitionOn" on the
            // totals container.
            DORNEMEXAnimator m_anim = new DORNEMEXAnimator(m_total_stats_container.GetComponent<Animator>(), "VisualTransitionOn", false);
            // The totals animate only after the list's transition has completed.
            yield return m_anim_system.PlayTransition(m_anim, false);
        }

        protected override IEnumerator mach_transition_off()
        {
            // The totals container has no off animation here; only the list transitions off.
            yield return m_list_controller.TransitionOff();
        }

    }
}
