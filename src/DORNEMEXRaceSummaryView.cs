/*
 * Builds and drives a post-race summary screen: finish-position lines for one or two players, an
 * optional season standing, and a rotating "best of race" stat panel. GrabRaceStats fills m_stats
 * from the physics race summary, and it must run before the first NotifyRaceStatUpdate, which
 * reads that list. OnEnable resets the rotation to the first panel, clears the animator flag and
 * fills the result lines. It then starts a coroutine that sets the flag after 4.8 seconds. Each
 * NotifyRaceStatUpdate copies one StatPanel into the shared text and image fields and moves to the
 * next panel, wrapping around.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Overlay;
using DORNEMEX;
using DORNEMEX.Game;
using UnityEngine.UI;

public class DORNEMEXRaceSummaryView : MonoBehaviour
{
    [SerializeField]
    private GameObject m_lower_bar;
    [SerializeField]
    private TextMeshProUGUI m_player1_name;
    [SerializeField]
    private TextMeshProUGUI m_player1_pos;
    [SerializeField]
    private GameObject m_player2_group;
    [SerializeField]
    private TextMeshProUGUI m_player2_name;
    [SerializeField]
    private TextMeshProUGUI m_player2_pos;
    [SerializeField]
    private TextMeshProUGUI m_race_summary_season_standing_text;
    [SerializeField]
    private TextMeshProUGUI m_best_of_race_title_text;
    [SerializeField]
    private TextMeshProUGUI m_best_of_race_name_text;
    [SerializeField]
    private TextMeshProUGUI m_best_of_race_msg_text;
    [SerializeField]
    private GameObject m_best_of_race_player_tag;
    [SerializeField]
    private GameObject m_race_summary_season_standing_group;
    [SerializeField]
    private Image m_best_of_race_driver_head_shot;

    private Animator m_animator;
    private const string ANIM_BOOL_IS_READY_FOR_STATS = "IsReadyForStats";

    /// <summary>
    /// Plain holder for one stat panel's content; make_stats builds them and update_stat_panel_ui
    /// copies them into the UI.
    /// </summary>
    class StatPanel
    {
        public StatPanel(String title, String driver_name, String message, Sprite driver_headshot, Sprite driver_number, bool is_player_tag_active)
        {
            this.title = title;
            this.message = message;
            this.driver_headshot = driver_headshot;
            this.driver_number = driver_number;
            this.is_player_tag_active = is_player_tag_active;
            this.driver_name = driver_name;
        }

        public String title;
        public String driver_name;
        public String message;
        public Sprite driver_headshot;
        public Sprite driver_number;
        public bool is_player_tag_active;
    }

    /// <summary>
    /// Null until GrabRaceStats runs; holds zero to four panels in the order make_stats adds them.
    /// </summary>
    private List<StatPanel> m_stats;
    /// <summary>
    /// Index of the next panel to show; OnEnable resets it to 0 so each showing starts from the
    /// first stat.
    /// </summary>
    private int m_cur_stat = 0;

    /// <summary>
    /// Writes one panel's title, headshot, name, message and player-tag visibility into the shared
    /// best-of-race widgets.
    /// </summary>
    private void update_stat_panel_ui(StatPanel p)
    {
        m_best_of_race_title_text.text = p.title;
        m_best_of_race_driver_head_shot.sprite = p.driver_headshot;
        update_best_of_race_name(p.driver_name);
        m_best_of_race_msg_text.text = p.message;
        m_best_of_race_player_tag.SetActive(p.is_player_tag_active);
    }

    public void update_best_of_race_name(String best_of_race_name)
    {
        m_best_of_race_name_text.text = best_of_race_name;
    }

    private static IPersona get_persona_for_car(int car)
    {
        return CarList.GetGlobal()[car].persona;
    }

    /// <summary>
    /// Reads a fresh LRaceSummary from the physics library and adds a panel for each category with
    /// a winner. The order is fastest lap, most laps led, most improved, then unluckiest. A
    /// negative car index means that category has no car and no panel is added, so the list can be
    /// empty.
    /// </summary>
    private static List<StatPanel> make_stats()
    {
        List<StatPanel> result = new List<StatPanel>(8);

        PhysType.LRaceSummary raceSummary = new PhysType.LRaceSummary();

        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();

        PhysDLL.LMPhysicsGetRaceSummary(raceSummary);

        // For example, fastest_lap_car = 2 adds a panel for car 2, with its tag shown only if gm
        // reports car 2 as a player car.
        if (raceSummary.fastest_lap_car >= 0)
        {
            var p = get_persona_for_car(raceSummary.fastest_lap_car);

            result.Add(new StatPanel(
                "Fastest Lap",
                p.driverName,
                VSUtil.FormatLapTime(raceSummary.fastest_lap_time),
                PersonaAssetWarehouse.GetHeadshot(p),
                PersonaAssetWarehouse.GetCarNumberImage(p),
                gm.IsPlayerCar(raceSummary.fastest_lap_car)));
        }

        if (raceSummary.most_laps_led_car >= 0)
        {
            var p = get_persona_for_car(raceSummary.most_laps_led_car);

            result.Add(new StatPanel(
                "Most Laps Led",
                p.driverName,
                string.Format("{0} Laps", raceSummary.most_laps_led),
                PersonaAssetWarehouse.GetHeadshot(p),
                PersonaAssetWarehouse.GetCarNumberImage(p),
                gm.IsPlayerCar(raceSummary.most_laps_led_car)));
        }

        // The most-improved and unluckiest panels show start and finish places side by side on two
        // lines.
        if (raceSummary.most_improved.car >= 0)
        {
            var p = get_persona_for_car(raceSummary.most_improved.car);

            result.Add(new StatPanel(
                "On The Move",
                p.driverName,
                string.Format("Started: {0}\nFinished: {1}",
                                VSUtil.FormatOrdinal(raceSummary.most_improved.starting_place),
                                VSUtil.FormatOrdinal(raceSummary.most_improved.current_place)),
                PersonaAssetWarehouse.GetHeadshot(p),
                PersonaAssetWarehouse.GetCarNumberImage(p),
                gm.IsPlayerCar(raceSummary.most_improved.car)));

        }


        if (raceSummary.unluckiest.car >= 0)
        {
            var p = get_persona_for_car(raceSummary.unluckiest.car);

            result.Add(new StatPanel(
                "Tough Break",
                p.driverName,
                string.Format("Started: {0}\nFinished: {1}",
                                VSUtil.FormatOrdinal(raceSummary.unluckiest.starting_place),
                                VSUtil.FormatOrdinal(raceSummary.unluckiest.current_place)),
                PersonaAssetWarehouse.GetHeadshot(p),
                PersonaAssetWarehouse.GetCarNumberImage(p),
                gm.IsPlayerCar(raceSummary.unluckiest.car)));
        }

        return result;
    }
    private void Awake()
    {
        m_animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Takes a new snapshot of the race stats; calling it again replaces the previous list.
    /// </summary>
    public void GrabRaceStats()
    {
        m_stats = make_stats();
    }

    /// <summary>
    /// Fills one finish line from the record provider's place for the car, which is zero-based.
    /// use_persona_name prefixes the driver name so the two split-screen lines can be told apart.
    /// </summary>
    void set_result_line(TextMeshProUGUI name, TextMeshProUGUI pos, int car, bool use_persona_name)
    {
        RaceResultsHandler rrh = DORNEMEXOptionsHub.GetGlobal().GetRaceResultsHandler();
        var result = rrh.GetResultByParticipantId(CarList.GetGlobal()[car].passport.participant_id);

        var rp = DORNEMEXProviderManager.GetGlobal().GetRecordProvider();

        // The zero-based place gets 1 added, so the leader at place 0 is formatted as ordinal 1.
        pos.text = VSUtil.FormatOrdinal(rp.GetPlaceByCar(car) + 1);

        if (use_persona_name)
        {
            name.text = get_persona_for_car(car).driverName + " Finish Position";
        }
        else
        {
            name.text = "Finish Position";
        }
    }

    /// <summary>
    /// The lower bar is shown only when season standings exist or the game is split-screen, as
    /// tracked by make_interdependent.
    /// </summary>
    void OnEnable()
    {
        bool make_interdependent = false;
        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
        m_cur_stat = 0;

        // Cleared on each enable so the animator holds back the stat panels until
        // delay_stat_panels sets the flag again.
        m_animator.SetBool(ANIM_BOOL_IS_READY_FOR_STATS, false);


        var ss = gm.GetSeasonStandingState();
        m_race_summary_season_standing_group.SetActive(ss.HasSeasonStandings());
        if (ss.HasSeasonStandings())
        {
            make_interdependent = true;
        }


        var splitscreen = OverlayHelper.IsSplitscreen();
        m_player2_group.SetActive(splitscreen);

        if (splitscreen)
        {
            var recordProvider = DORNEMEXProviderManager.GetGlobal().GetRecordProvider();
            int place0 = recordProvider.GetPlaceByCar(gm.GetPlayerCar(0));
            int place1 = recordProvider.GetPlaceByCar(gm.GetPlayerCar(1));

            // A lower place value is further ahead, so the leading player takes the top line. On a
            // tie player 0 stays on top. For example, place0 = 3 and place1 = 1 put player 1's car
            // on the top line.
            if (place0 <= place1)
            {
                set_result_line(m_player1_name, m_player1_pos, gm.GetPlayerCar(0), true);
                set_result_line(m_player2_name, m_player2_pos, gm.GetPlayerCar(1), true);
            }
            else
            {
                set_result_line(m_player1_name, m_player1_pos, gm.GetPlayerCar(1), true);
                set_result_line(m_player2_name, m_player2_pos, gm.GetPlayerCar(0), true);
            }
            make_interdependent = true;
        }
        else
        {
            // With one player the focus car is shown under the generic "Finish Position" label,
            // without a driver name.
            set_result_line(m_player1_name, m_player1_pos, gm.GetDefaultFocusCar(0), false);
        }

        if (ss.HasSeasonStandings())
        {
            // The player's standing position is shown with 1 added to it, just as finish places
            // are.
            m_race_summary_season_standing_text.text = VSUtil.FormatOrdinal(SeasonStandingsHelper.GetPlayerPos() + 1);
        }

        m_lower_bar.SetActive(make_interdependent);

        StartCoroutine(delay_stat_panels());
    }

    /// <summary>
    /// Waits 4.8 seconds after enable, then sets the animator flag that lets the stat panels begin.
    /// </summary>
    IEnumerator delay_stat_panels()
    {
        yield return new WaitForSeconds(4.8f);
        m_animator.SetBool(ANIM_BOOL_IS_READY_FOR_STATS, true);
    }

    /// <summary>
    /// Shows the current panel and then advances the index. m_stats must hold at least one panel,
    /// because the index is used before the modulo.
    /// </summary>
    private void NotifyRaceStatUpdate()
    {
        update_stat_panel_ui(m_stats[m_cur_stat]);
        // Wraps around the list: with 3 panels, index 2 goes back to 0.
        m_cur_stat = (m_cur_stat + 1) % m_stats.Count;
        OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Present);
    }

    private void SignalUnpresent()
    {
        OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Unpresent);
    }
}
