/*
 * Describes one chassis slot for a list row: its type index, limit, unmodified amount and modified
 * amount, plus any employee assigned to it. GetInt4 chooses which amount to show. The at-max flag
 * is computed once at construction.
 */
using UnityEngine;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class ChassisSlotListDataElement : AMachListDataElement
    {
        private int m_type_index;
        private int m_max_limit;
        private int m_base_amount; // Unmodified number, as it exists
        private int m_final_amount; // Modified number after factoring in assigned employee and everything else
        private bool m_at_max;
        private EmployeeDisplay m_assigned_employee;

        public ChassisSlotListDataElement(int type_index, int max_limit, int base_amount)
            : base()
        {
            // Without an employee the final amount equals the base, and the slot counts as at max
            // once the base reaches the limit. With limit 5 and base 5, GetBool returns true.
            init(type_index, max_limit, base_amount, base_amount, (base_amount >= max_limit), null );
        }

        public ChassisSlotListDataElement(int type_index, int max_limit, int base_amount, int final_amount, EmployeeDisplay assigned_employee)
            : base()
        {
            // At max is judged on the final amount, so limit 5, base 3 and final 5 marks the slot
            // at max.
            init(type_index, max_limit, base_amount, final_amount, (final_amount >= max_limit), assigned_employee);
        }

        private void init(int type, int max, int base_amount, int final, bool at_max, EmployeeDisplay employee)
        {
            m_type_index = type;
            m_max_limit = max;
            m_base_amount = base_amount;
            m_final_amount = final;
            m_at_max = at_max;
            m_assigned_employee = employee;
        }

        public override string GetId()
        {
            return m_type_index.ToString();
        }

        public override int GetInt()
        {
            return m_type_index;
        }

        public override int GetInt2()
        {
            return m_max_limit;
        }

        public override int GetInt3()
        {
            return m_base_amount;
        }

        /// <summary>
        /// Shows the final amount unless an assigned employee's work is complete, in which case it
        /// shows the base amount. With no employee it always shows the final amount.
        /// </summary>
        public override int GetInt4()
        {
            if (m_assigned_employee != null) {

                if (m_assigned_employee.workComplete) {
                    return m_base_amount;
                }
                else {
                    return m_final_amount;
                }

            }
            else {
                return m_final_amount;
            }
        }

        public override bool GetBool()
        {
            return m_at_max;
        }

        public override EmployeeDisplay GetEmployeeDisplay()
        {
            return m_assigned_employee;
        }

    }   // end class ChassisSlotListDataElement

}   // end namespace DORNEMEX
