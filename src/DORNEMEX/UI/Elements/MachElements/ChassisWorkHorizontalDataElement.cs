/*
 * Describes one work bay for a horizontal list. It holds a bay number, an availability flag and,
 * when built from a work plan, that plan plus the per-department maximums for engine, aero and
 * suspension at indexes 0, 1 and 2. The plan is held by reference, so SetSelectedType writes into
 * the same object that GetWorkPlanDisplay hands out.
 */
using UnityEngine;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class ChassisWorkHorizontalDataElement : AMachListDataElement
    {
        protected int m_bay_designation;
        protected ChassisWorkPlanDisplay m_chassis_work_plan;
        protected bool m_is_available;
        protected int[] m_department_maxes;

        private const int ENGINE_IDX = 0;
        private const int AERO_IDX = 1;
        private const int SUSP_IDX = 2;
        private const int NUM_DEPARTMENTS = 3;


        /// <summary>
        /// The bay-only constructors leave the plan null and the maximum array unset, so GetInt2 to
        /// GetInt4 need an element built from a plan.
        /// </summary>
        public ChassisWorkHorizontalDataElement(int bay_number, bool is_available) : base()
        {
            m_bay_designation = bay_number;
            m_is_available = is_available;
            m_chassis_work_plan = null;
        }

        public ChassisWorkHorizontalDataElement(int bay_number, bool is_available, bool is_enabled, bool is_selectable, bool is_visible) 
                : base(is_enabled, is_selectable, is_visible)
        {
            m_bay_designation = bay_number;
            m_is_available = is_available;
            m_chassis_work_plan = null;
        }


        /// <summary>
        /// Takes the bay number from the plan's slotIdx, always marks the bay available, and needs
        /// a non-null plan. department_maxes must hold at least three entries.
        /// </summary>
        public ChassisWorkHorizontalDataElement(ChassisWorkPlanDisplay chassis_work_plan, int[] department_maxes) : base()
        {
            m_bay_designation = chassis_work_plan.slotIdx;
            m_is_available = true;
            m_chassis_work_plan = chassis_work_plan;
            m_department_maxes = department_maxes;
        }

        public ChassisWorkHorizontalDataElement(ChassisWorkPlanDisplay chassis_work_plan, int[] department_maxes, bool is_enabled, bool is_selectable, bool is_visible)
            : base(is_enabled, is_selectable, is_visible)
        {
            m_bay_designation = chassis_work_plan.slotIdx;
            m_is_available = true;
            m_chassis_work_plan = chassis_work_plan;
            m_department_maxes = department_maxes;
        }


        /// <summary>
        /// Does nothing when there is no plan.
        /// </summary>
        public void SetSelectedType(TeamDepartmentType type)
        {
            if (m_chassis_work_plan != null) {
                m_chassis_work_plan.selectedType = type;
            }
        }


        #region AMachListDataElement

        /// <summary>
        /// The id is the bay number as text, so bay 2 gives "2".
        /// </summary>
        public override string GetId()
        {
            return m_bay_designation.ToString();
        }


        public override int GetInt()
        {
            return m_bay_designation;
        }


        public override int GetInt2()
        {
            return m_department_maxes[ENGINE_IDX];
        }


        public override int GetInt3()
        {
            return m_department_maxes[AERO_IDX];
        }


        public override int GetInt4()
        {
            return m_department_maxes[SUSP_IDX];
        }


        public override bool GetBool()
        {
            return m_is_available;
        }


        public override ChassisWorkPlanDisplay GetWorkPlanDisplay()
        {
            return m_chassis_work_plan;
        }
        #endregion  // AMachListDataElement
    }
}
