/// <summary>
/// Holds pit-task settings for four player slots, filled by NotifyInit or Set and read through Get.
/// Get returns a no-op task set instead whenever the current race mode has pit tasks disabled.
/// Damage-repaired notices from the host are forwarded to the DamageRepaired event.
/// </summary>
public class CPitTasksProvider : NHostData.IPitTasksProvider
{
    private NHostData.PitTasks[] m_pt;

    public CPitTasksProvider()
    {
        m_pt = new NHostData.PitTasks[4];

        for (int i = 0; i < m_pt.Length; i++) {
            m_pt[i] = new NHostData.PitTasks();
        }

        // A do-nothing handler keeps DamageRepaired non-null, so NotifyDamageRepaired can invoke
        // it with no subscribers.
        DamageRepaired += (int i) => { /* nothing */ };
    }
    private static System.Action<int> ewc;

    public event System.Action<int> DamageRepaired;

    private static void
    set_nop_pit_tasks(out NHostData.PitTasks p)
    {
        p.fuel = NHostData.PitFuel.PIT_FUEL_NONE;
        p.tires = NHostData.PitTires.PIT_TIRES_NONE;
        p.damage = NHostData.PitDamage.PIT_DAMAGE_NOREPAIR;

        // Every numeric adjustment gets the same 1e31 value, while fuel, tires and damage get
        // their NONE or NOREPAIR options.
        const float PINF = (float) 1e31;
        p.wedge         = PINF;
        p.pressure_lf   = PINF;
        p.pressure_rf   = PINF;
        p.pressure_lr   = PINF;
        p.pressure_rr   = PINF;
        p.tape          = PINF;

        p.debug_force_pit_task_duration = 0f;
    }

    private static bool
    are_pit_tasks_enabled()
    {
        return OverlayFactory.ArePitTasksEnabled(PhysDLL.GetRaceMode());
    }

    void
    NHostData.IPitTasksProvider.
    NotifyInit(NHostData.PitTasks p, int player_id)
    {
        // Only player ids 0 to 3 fit the slot array.
        DORNEMEXDebug.Assert(player_id >= 0 && player_id < m_pt.Length);
        m_pt[player_id] = p;
    }

    void
    NHostData.IPitTasksProvider.
    NotifyFinished(int player_id)
    {
    }

    void
    NHostData.IPitTasksProvider.
    NotifyDamageRepaired(int car_idx)
    {
        this.DamageRepaired(car_idx);
    }

    public void
    Get(out NHostData.PitTasks p, int player_id)
    {
        DORNEMEXDebug.Assert(player_id >= 0 && player_id < m_pt.Length);

        if (!are_pit_tasks_enabled()) {
            set_nop_pit_tasks(out p);
            return;
        }

        p = m_pt[player_id];
    }

    public void
    Set(NHostData.PitTasks p, int player_id)
    {
        m_pt[player_id] = p;
    }
}
