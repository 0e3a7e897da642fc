/*
 * Read-only float factors for an upgraded car: engine, mass, drag, grip, downforce, compliance,
 * braking, damage, breakdown and pit crew values, plus ss_ and dirt_ prefixed variants.
 */
namespace DORNEMEX.UpgradeData
{
    public interface ICarUpgradeDeltas {
        float power_factor { get; }

        float redline_factor { get; }

        float torque_peak_rpm_factor { get; }

        float power_peak_rpm_factor { get; }

        float mass_factor { get; }

        float drag_factor { get; }

        float front_grip { get; }

        float rear_grip { get; }

        float front_downforce { get; }

        float rear_downforce { get; }

        float front_compliance { get; }

        float rear_compliance { get; }

        float brake_force { get; }

        float damage_factor { get; }

        float breakdown_factor { get; }

        float pitcrew_speed { get; }

        float pitcrew_accuracy { get; }

        /// <summary>
        /// These five ss_ and dirt_ properties have no matching field in CarUpgrades; the other
        /// seventeen match its field names and order.
        /// </summary>
        float ss_drag_factor { get; }

        float ss_power_factor { get; }

        float dirt_power_factor { get; }

        float dirt_front_grip { get; }

        float dirt_rear_grip { get; }
    }
}
