/*
 * While enabled, this component turns per-player car physics and race state into telemetry for
 * each player's controls, such as speed, engine ratio, rumble strengths, flag, lap times, fuel
 * laps and a chosen numeric readout. It hooks its start and update methods to the race message
 * relayer's events, not to Unity's own Start and Update. start caches the physics provider, game
 * master, redline and pit ability, and sends ENTER_TRACK to each control slot. update then builds
 * and pushes one TelemetryData per loaded player each tick. OnDisable zeroes that telemetry before
 * unhooking, and OnDestroy sends LEAVE_TRACK.
 */
using DORNEMEX;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;
using DORNEMEX.TrackSupport;
using DORNEMEX.Types;
using UnityEngine;
using UnityEngine.Assertions;
using Input = DORNEMEX.Input;

namespace DORNEMEX {
public class DORNEMEXTelemetryObserver : MonoBehaviour {
    /// <summary>
    /// Number of control slots that get ENTER_TRACK and LEAVE_TRACK, however many racers are
    /// loaded.
    /// </summary>
    private const int MAX_PLAYERS = 2;

    private DORNEMEXPhysXProvider m_px;
    private DORNEMEXGameMaster m_gm;
    private float m_redline_rpm;
    private bool m_can_pit;
        
    /// <summary>
    /// Mean of the four wheels' skid amounts; for example 0.2, 0.4, 0.6 and 0.8 give 0.5.
    /// </summary>
    private float get_avg_skid(PhysType.LCarPacket cp)
    {
        float sum = cp.wheel_lf.skid_amount;
        sum += cp.wheel_rf.skid_amount;
        sum += cp.wheel_lr.skid_amount;
        sum += cp.wheel_rr.skid_amount;
        sum /= 4;
        return sum;
    }

    private void start()
    {
        m_px = DORNEMEXPhysXProvider.GetGlobal();
        m_gm = DORNEMEXGameMaster.GetGlobal();
        // Read once per start; it becomes the divisor of the engine ratio in update.
        m_redline_rpm = (float)DORNEMEXProviderManager.GetGlobal().GetExampleEngine().ui_damage_redline;
        // Evaluated once per start, and the result gates the fuel lookup on every later tick.
        m_can_pit = VSTireInfoPanel.SlowlyCalculateWhetherPlayerCanPit();
        for ( int i = 0; i < MAX_PLAYERS; ++i ) {

            Input.IPlayerControls pc = InputSys.Global().GetPlayerControls( i );
            pc.NotifyEvent( Input.PlayerControlsEvent.ENTER_TRACK );
        }
    }

    private void update() {

        // These fields are only set in start, so update does nothing until start has run.
        if ( m_px == null || m_gm == null )
            return;

        int racers_loaded = m_gm.GetPlayerCount();
        for ( int i = 0; i < racers_loaded; ++i ) {

            PerPlayerSettings ppsd = GSProxy.playerState.GetPerPlayerSettingsData(i);

            int car_idx = m_gm.GetPlayerCar(i);
            PhysType.LCarPacket cp = m_px.GetCarPacket( car_idx );

            int _rpm = (int) cp.ui_damage_redline_adjusted_rpm;
            // The rounded value is made absolute, so moving backwards also gives a positive speed;
            // a car speed of 20 gives 45.
            int _speed = (int) DORNEMEXMath.Abs(Mathf.Round( cp.speed / 0.44444445f ));

            Input.IPlayerControls pc = InputSys.Global().GetPlayerControls( i );

            // For example, 6000 rpm against a redline of 8000 gives 0.75.
            float rpm_mod = (float)_rpm / m_redline_rpm;

            var td = new Input.TelemetryData();

            td.speed = _speed;
            td.rpm = rpm_mod;
            if (ppsd.engineRumble)
            {
                // Passes the 0.6 to 1.0 band and the 0 to 1 range to Map with the engine ratio,
                // which ties engine rumble to nearness to redline.
                td.throttle_rumble = DORNEMEXMath.Map(0.6f, 1.0f, 0.0f, 1.0f, td.rpm);
            }
            else
            {
                td.throttle_rumble = 0.0f;
            }

            float avg_skid = get_avg_skid(cp);
            if (ppsd.skidRumble)
            {
                td.brake_rumble = DORNEMEXMath.Map(0.1f, 0.6f, 0.0f, 1.0f, avg_skid); // skid_amount
            } 
            else
            {
                td.brake_rumble = 0.0f;
            }

            // Applied after the settings checks, so pausing silences both rumbles whatever the
            // settings are; all other fields still update.
            if ( DORNEMEXPauseController.GetGlobal().IsPaused() ) {
                td.throttle_rumble = td.brake_rumble = 0.0f;
            }

            td.num_disp_type = ppsd.numDisplayType;
            td.gear = cp.gear;

            // If no game master is found, the flag stays at TelemetryData's default.
            DORNEMEXGameMaster gm = DORNEMEXGameMaster.TryGlobal();
            if ( gm != null ) {

                // Stage and mayhem yellows both become YELLOW, while rolling start and end of race
                // become MINOR_YELLOW.
                switch ( gm.GetRaceFlag() ) {

                    case PhysType.RaceFlag.RF_GREEN:
                        td.flag = Input.TelemetryData.FlagType.GREEN;
                        break;
                    case PhysType.RaceFlag.RF_YELLOW_STAGE:
                    case PhysType.RaceFlag.RF_YELLOW_MAYHEM:
                        td.flag = Input.TelemetryData.FlagType.YELLOW;
                        break;
                    case PhysType.RaceFlag.RF_YELLOW_ROLLING_START:
                    case PhysType.RaceFlag.RF_YELLOW_END_OF_RACE:
                        td.flag = Input.TelemetryData.FlagType.MINOR_YELLOW;
                        break;
                    default:
                        td.flag = Input.TelemetryData.FlagType.NONE;
                        break;
                }
            }

            PhysType.LCarStats cs = new PhysType.LCarStats();
            // The physics library fills a fresh stats object for this car index on each player's
            // pass of each tick.
            PhysDLL.LMPhysicsGetCarStats( cs, car_idx );
            td.last_lap_t = cs.last_laptime;
            td.best_lap_t = cs.fastest_lap;

            // Fuel is shown as laps left, for example 12.5 fuel at 2.5 per lap gives 5; -1 marks
            // it as unavailable when pitting is off.
            if ( m_can_pit ) {

                PhysType.LCarComponentStatus ccs;
                PhysDLL.LMPhysicsGetCarComponentStatus( out ccs, car_idx );

                // db2-5224: Display the fuel in the number of laps left
                td.fuel_laps_remaining = Mathf.RoundToInt(ccs.fuel / ccs.est_fuel_per_lap);
            } else {
                td.fuel_laps_remaining = -1;
            }

            int laps_to_go = VSLapPanelHelper.GetLapsToGo(m_gm, cs);
            // A count of 999 or more is treated as having no lap count and becomes -1.
            if(laps_to_go < 999) {
                td.laps_remaining = VSLapPanelHelper.GetLapsToGo(m_gm, cs);
            } else {
                td.laps_remaining = -1;
            }

            // Any display type not matched below keeps this -1.
            td.num_display = -1;
            switch ( td.num_disp_type ) {

                case Input.TelemetryData.NumericDisplayType.SPEED:
                    td.num_display = td.speed;
                    break;
                case Input.TelemetryData.NumericDisplayType.FUEL_REMAINING:
                    td.num_display = td.fuel_laps_remaining;
                    break;
                case Input.TelemetryData.NumericDisplayType.LAPS_REMAINING:
                    td.num_display = td.laps_remaining;
                    break;
            }

            pc.UpdateTelemetry( td );
        }
    }

    /// <summary>
    /// Only speed, rpm and flag are set explicitly; every other field keeps the default of a new
    /// TelemetryData. This runs for each loaded player.
    /// </summary>
    private void reset() {

        if ( !InputSys.isInstantiated || m_px == null || m_gm == null )
            return;

        int racers_loaded = m_gm.GetPlayerCount();
        for ( int i = 0; i < racers_loaded; ++i ) {

            Input.IPlayerControls pc = InputSys.Global().GetPlayerControls( i );
            var td = new Input.TelemetryData();
            td.speed = 0;
            td.rpm = 0.0f;
            td.flag = Input.TelemetryData.FlagType.NONE;
            pc.UpdateTelemetry( td );
        }
    }

    private void OnEnable() {

        // These events drive start and update for as long as the component is enabled.
        DORNEMEXRaceMessageRelayer.Instance.e_OnStart += start;
        DORNEMEXRaceMessageRelayer.Instance.e_OnUpdate += update;
    }

    private void OnDisable() {

        // Zeroes telemetry before unhooking, and unhooks only while the relayer instance still
        // exists.
        reset();

        if ( DORNEMEXRaceMessageRelayer.IsInstantiated ) {

            DORNEMEXRaceMessageRelayer.Instance.e_OnStart -= start;
            DORNEMEXRaceMessageRelayer.Instance.e_OnUpdate -= update;
        }
    }
    
    private void OnDestroy() {
        
        if ( InputSys.isInstantiated ) {

            for ( int i = 0; i < MAX_PLAYERS; ++i ) {

                Input.IPlayerControls pc = InputSys.Global().GetPlayerControls( i );
                // Pairs with the ENTER_TRACK sent in start and covers every slot.
                pc.NotifyEvent( Input.PlayerControlsEvent.LEAVE_TRACK );
            }
        }
    }
}

}
