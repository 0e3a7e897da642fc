/*
 * Watches player cars each frame and raises a disconnect flag when players look idle. Two
 * independent checks run from Update. One adds up time while no player car counts as engaged and
 * fires after a minute. The other arms a short countdown when a green flag appears in race mode,
 * and fires unless some player operates the controls first. The game master's race-mode and flag
 * events feed the second check, so the race mode must arrive before the green flag for the
 * countdown to arm. Once set, the flag is never cleared here; callers poll
 * ShouldPlayerBeDisconnected.
 */
using System;
using UnityEngine;

namespace DORNEMEX
{
    
public class UnengagedPlayerDetector
{
    const float UNENGAGED_DURATION = 60.0f;
    const float GREEN_FLAG_INITIAL_GRACE_PERIOD = 10.0f;

    float m_unengaged_duration;
    float m_green_flag_engagement_timer;
    bool m_should_disconnect;

    DORNEMEXGameMaster m_gm;
    DORNEMEXPhysXProvider m_px;
    PhysType.RaceMode m_rm;

    public UnengagedPlayerDetector(
        DORNEMEXGameMaster gm
        )
    {
        m_unengaged_duration = 0.0f;
        // A negative timer means the green-flag check is disarmed; notify_new_flag arms it and
        // update_gf_unengagement disarms it.
        m_green_flag_engagement_timer = -1.0f;
        m_should_disconnect = false;

        m_gm = gm;
        // Starts invalid so a green flag seen before any race-mode event does not arm the
        // countdown.
        m_rm = PhysType.RaceMode.RM_INVALID;

        m_px = DORNEMEXPhysXProvider.GetGlobal();
        
        m_gm.FlagStateChangedEvent += notify_new_flag;
        m_gm.RestartNewRaceModeEvent += notify_new_racemode;
    }
        
    /// <summary>
    /// Fetches the car's stats from the physics library and tests the player bit in driver_status.
    /// </summary>
    static bool IsPlayerDriving(int pcar)
    {
        PhysType.LCarStats stats = new PhysType.LCarStats();
        PhysDLL.LMPhysicsGetCarStats(stats, pcar); 
        bool is_player = (stats.driver_status & PhysType.DriverStatus.DRIVERSTATUS_IS_PLAYER) != 0;
        return is_player;
    }
    static bool is_car_engaged(DORNEMEXPhysXProvider px, int pcar)
    {
        if (px.IsCarEngaged(pcar))
            return true;
        // If the car isn't "engaged", but it doesn't belong to a player, this 
        // should count as "engaged" from our perspective.  In particular, AI cars can
        // be so far away that they're assessed as "unengaged", but this shouldn't count.
        // We only care about unengaged players.
        if (!IsPlayerDriving(pcar))
            return true;
        return false;
    }

    /// <summary>
    /// Returns true at the first player car that passes the test. With zero players it returns
    /// false, so update_unengaged_players treats everyone as unengaged and its timer grows.
    /// </summary>
    static bool any_players(DORNEMEXGameMaster gm, Func<int,bool> test)
    {
        for (int i = 0; i < gm.GetPlayerCount(); i ++)
        {			
            if (test(gm.GetPlayerCar(i)))
                return true;
        }
        return false;
    }
    bool any_players_engaged()
    {
        return any_players(m_gm, (int car) =>
                                 {
                                 	return is_car_engaged(m_px, car);
                                 }                    
        );
    }
    bool any_players_operating_controls()
    {
        return any_players(m_gm, (int car) =>
                                 {
                                     return m_px.IsCarOperatingControls(car);
                                 }                    
        );
    }

    void trigger()
    {
        m_should_disconnect = true;
    }

    /// <summary>
    /// A single engaged player resets the idle time to zero. Otherwise frame time accumulates, and
    /// the flag trips once it strictly exceeds 60 seconds of continuous idleness.
    /// </summary>
    void update_unengaged_players()
    {
        if (any_players_engaged())
        {
            m_unengaged_duration = 0;
        }
        else
        {
            m_unengaged_duration += Time.deltaTime;
            {
                if (m_unengaged_duration > UNENGAGED_DURATION)
                {
                    trigger();
                }
            }
        }
    }
    /// <summary>
    /// Counts the armed grace period down by frame time. Any player operating the controls disarms
    /// it until the next green flag, while dropping below zero without input sets the flag. For
    /// example, armed at 10, it trips on the first frame after 10 s with no player input.
    /// </summary>
    void update_gf_unengagement()
    {
        if (m_green_flag_engagement_timer < 0.0f)
        {
            return;
        }

        if (any_players_operating_controls())
        {
            m_green_flag_engagement_timer = -1.0f;
        }
        else
        {
            m_green_flag_engagement_timer -= Time.deltaTime;
            if (m_green_flag_engagement_timer < 0.0f)
            {
                trigger();
            }
        }
    }

    void notify_new_racemode(PhysType.RaceMode rm)
    {
        m_rm = rm;
    }
    void notify_new_flag(PhysType.RaceFlag rf)
    {
        //
        // if we're in a race with the green flag out, we start trying to mandate that the player is moving
        //
        if (rf == PhysType.RaceFlag.RF_GREEN && m_rm == PhysType.RaceMode.RM_RACE)
        {
            m_green_flag_engagement_timer = GREEN_FLAG_INITIAL_GRACE_PERIOD;
        }
        else
        {
            //
            // otherwise it's irrelevant - reset our timer
            //
            m_green_flag_engagement_timer = -1;
        }
    }

    /// <summary>
    /// Both checks run every frame and share only m_should_disconnect, so their order does not
    /// change the result.
    /// </summary>
    public void Update()
    {
        update_unengaged_players();
        update_gf_unengagement();
    }
    
    public bool ShouldPlayerBeDisconnected()
    {
        return m_should_disconnect;
    }

}

} // end namespace
