/*
 * Fills one chassis work card from a ChassisWorkPlanDisplay. It writes the chassis name and its
 * three stat values, then tints the accents and worker bonus text with the per-category colors
 * from MachStyleSupplier. For each of engine, aerodynamics and suspension, it shows or hides the
 * worker photo and bonus box depending on whether a worker is assigned. The card keeps no state
 * beyond its serialized scene references, so SetData can be called again whenever the plan
 * changes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Elements.MachElements {
    public class ChassisWorkCard : MonoBehaviour {

        [SerializeField]
        TextMeshProUGUI m_type_name;

        [SerializeField]
        Image m_engine_accent_color;

        [SerializeField]
        Image m_aero_accent_color;

        [SerializeField]
        Image m_suspension_accent_color;

        [SerializeField]
        TextMeshProUGUI m_engine_stat;

        [SerializeField]
        TextMeshProUGUI m_aero_stat;

        [SerializeField]
        TextMeshProUGUI m_suspension_stat;

        [SerializeField]
        Image m_engine_slot;

        [SerializeField]
        GameObject m_engine_worker_stat_box;

        [SerializeField]
        TextMeshProUGUI m_engine_worker_stat_value;

        /// <summary>
        /// Each object here is switched on while the engine worker's work is complete and off
        /// otherwise. An empty array simply leaves no darkening shown.
        /// </summary>
        [SerializeField]
        GameObject[] m_engine_darkeners;

        [SerializeField]
        Image m_aero_slot;

        [SerializeField]
        GameObject m_aero_worker_stat_box;

        [SerializeField]
        TextMeshProUGUI m_aero_worker_stat_value;

        [SerializeField]
        GameObject[] m_aero_darkeners;

        [SerializeField]
        Image m_suspension_slot;

        [SerializeField]
        GameObject m_suspension_worker_stat_box;

        [SerializeField]
        TextMeshProUGUI m_suspension_worker_stat_value;

        [SerializeField]
        GameObject[] m_suspension_darkeners;

        /// <summary>
        /// work_plan and its chassis are dereferenced directly, so both must be non-null. A null
        /// worker field means that slot has no worker.
        /// </summary>
        public void SetData(ChassisWorkPlanDisplay work_plan) {

            // chassis name
            m_type_name.text              = work_plan.chassis.name;
            // chassis stats
            m_engine_stat.text      = work_plan.chassis.engine.ToString();
            m_aero_stat.text        = work_plan.chassis.aerodynamics.ToString();
            m_suspension_stat.text  = work_plan.chassis.suspension.ToString();

            // colors
            m_engine_accent_color.color         = MachStyleSupplier.chassisEngineColor;
            // Each worker bonus value takes the same color as its category accent, so the bonus
            // reads as belonging to that stat.
            m_engine_worker_stat_value.color    = MachStyleSupplier.chassisEngineColor;
            m_aero_accent_color.color           = MachStyleSupplier.chassisAeroColor;
            m_aero_worker_stat_value.color      = MachStyleSupplier.chassisAeroColor;
            m_suspension_accent_color.color     = MachStyleSupplier.chassisSuspensionColor;
            m_suspension_worker_stat_value.color= MachStyleSupplier.chassisSuspensionColor;

            // engine worker
            bool engine_assigned = work_plan.engineWorker != null;
            // The bonus box and the photo slot share one active flag, so they always appear or
            // disappear together. The sprite, text and darkeners below are written only when a
            // worker is present.
            m_engine_worker_stat_box.SetActive(engine_assigned);
            m_engine_slot.gameObject.SetActive(engine_assigned);
            if (engine_assigned) {
                m_engine_slot.sprite          = work_plan.engineWorker.photo;
                // String concatenation prefixes the skill with a plus sign, so an engineSkill of 3
                // shows as "+3".
                m_engine_worker_stat_value.text = "+" + work_plan.engineWorker.engineSkill;
                foreach (var o in m_engine_darkeners)
                    o.SetActive(work_plan.engineWorker.workComplete);
            }

            // aero worker
            bool aero_assigned = work_plan.aerodynamicsWorker != null;
            // Same pattern as the engine slot, driven by aerodynamicsWorker and its
            // aerodynamicsSkill.
            m_aero_worker_stat_box.SetActive(aero_assigned);
            m_aero_slot.gameObject.SetActive(aero_assigned);
            if (aero_assigned) {
                m_aero_slot.sprite              = work_plan.aerodynamicsWorker.photo;
                m_aero_worker_stat_value.text   = "+" + work_plan.aerodynamicsWorker.aerodynamicsSkill;
                foreach (var o in m_aero_darkeners)
                    o.SetActive(work_plan.aerodynamicsWorker.workComplete);
            }

            // suspension worker
            bool suspension_assigned = work_plan.suspensionWorker != null;
            // Same pattern as the engine slot, driven by suspensionWorker and its suspensionSkill.
            m_suspension_worker_stat_box.SetActive(suspension_assigned);
            m_suspension_slot.gameObject.SetActive(suspension_assigned);
            if (suspension_assigned) {
                m_suspension_slot.sprite            = work_plan.suspensionWorker.photo;
                m_suspension_worker_stat_value.text = "+" + work_plan.suspensionWorker.suspensionSkill;
                foreach (var o in m_suspension_darkeners)
                    o.SetActive(work_plan.suspensionWorker.workComplete);
            }

        }


    }
}
