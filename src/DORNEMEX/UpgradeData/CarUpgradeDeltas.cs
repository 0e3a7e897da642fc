/*
 * Holds one upgrade's set of float adjustments to engine, chassis, durability, pit crew, super
 * speedway and dirt behaviour. Unity serializes the values through the private fields, and
 * matching public properties read and write them for ICarUpgradeDeltas. Each property passes the
 * value straight through with no clamping or validation, so any float, including zero or a
 * negative, is stored as given. UpgradeInfo keeps one instance in its serialized data. The CSV
 * import record has one field for each value here.
 */
using UnityEngine;

namespace DORNEMEX.UpgradeData
{
    /// <summary>
    /// Serializable lets this plain class be embedded inside UpgradeInfo's asset data rather than
    /// being an asset of its own. Any field not set in data stays 0.
    /// </summary>
    [System.Serializable]
    public class CarUpgradeDeltas : ICarUpgradeDeltas
    {
        // EngineDeltas

        [SerializeField] private float m_power_factor;
        [SerializeField] private float m_redline_factor;
        [SerializeField] private float m_torque_peak_rpm_factor;
        [SerializeField] private float m_power_peak_rpm_factor;

        // ChassisDeltas

        [SerializeField] private float m_mass_factor;
        [SerializeField] private float m_drag_factor;
        [SerializeField] private float m_front_grip;
        [SerializeField] private float m_rear_grip;
        [SerializeField] private float m_front_downforce;
        [SerializeField] private float m_rear_downforce;
        [SerializeField] private float m_front_compliance;
        [SerializeField] private float m_rear_compliance;
        [SerializeField] private float m_brake_force;

        // RaceCarDurabilityDeltas

        [SerializeField] private float m_damage_factor;
        [SerializeField] private float m_breakdown_factor;

        // PitCrewDeltas

        [SerializeField] private float m_pitcrew_speed;
        [SerializeField] private float m_pitcrew_accuracy;

        // Super Speedway

        [SerializeField] private float m_ss_drag_factor;
        /// <summary>
        /// Super speedway and dirt values are stored apart from the general power, drag and grip
        /// values above. Nothing in this class combines them, so the code that reads them decides
        /// how they interact.
        /// </summary>
        [SerializeField] private float m_ss_power_factor;

        // Dirt

        [SerializeField] private float m_dirt_power_factor;
        [SerializeField] private float m_dirt_front_grip;
        [SerializeField] private float m_dirt_rear_grip;


        // EngineDeltas

        public float power_factor { get { return m_power_factor; } set { m_power_factor = value; } }
        /// <summary>
        /// Setters make every value writable at runtime. Because this is a class, a change here
        /// alters the very object that UpgradeInfo.upgradeDeltas returns, not a copy.
        /// </summary>
        public float redline_factor { get { return m_redline_factor; } set { m_redline_factor = value; } }
        public float torque_peak_rpm_factor { get { return m_torque_peak_rpm_factor; } set { m_torque_peak_rpm_factor = value; } }
        public float power_peak_rpm_factor { get { return m_power_peak_rpm_factor; } set { m_power_peak_rpm_factor = value; } }

        // ChassisDeltas

        public float mass_factor { get { return m_mass_factor; } set { m_mass_factor = value; } }
        public float drag_factor { get { return m_drag_factor; } set { m_drag_factor = value; } }
        public float front_grip { get { return m_front_grip; } set { m_front_grip = value; } }
        public float rear_grip { get { return m_rear_grip; } set { m_rear_grip = value; } }
        public float front_downforce { get { return m_front_downforce; } set { m_front_downforce = value; } }
        public float rear_downforce { get { return m_rear_downforce; } set { m_rear_downforce = value; } }
        public float front_compliance { get { return m_front_compliance; } set { m_front_compliance = value; } }
        public float rear_compliance { get { return m_rear_compliance; } set { m_rear_compliance = value; } }
        public float brake_force { get { return m_brake_force; } set { m_brake_force = value; } }

        // RaceCarDurabilityDeltas

        public float damage_factor { get { return m_damage_factor; } set { m_damage_factor = value; } }
        public float breakdown_factor { get { return m_breakdown_factor; } set { m_breakdown_factor = value; } }

        // PitCrewDeltas

        public float pitcrew_speed { get { return m_pitcrew_speed; } set { m_pitcrew_speed = value; } }
        public float pitcrew_accuracy { get { return m_pitcrew_accuracy; } set { m_pitcrew_accuracy = value; } }

        // Super Speedway

        public float ss_drag_factor { get { return m_ss_drag_factor; } set { m_ss_drag_factor = value; } }
        public float ss_power_factor { get { return m_ss_power_factor; } set { m_ss_power_factor = value; } }

        // Dirt

        public float dirt_power_factor { get { return m_dirt_power_factor; } set { m_dirt_power_factor = value; } }
        public float dirt_front_grip { get { return m_dirt_front_grip; } set { m_dirt_front_grip = value; } }
        public float dirt_rear_grip { get { return m_dirt_rear_grip; } set { m_dirt_rear_grip = value; } }
    }
}
