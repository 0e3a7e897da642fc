/*
 * Switches a slot between an empty placeholder and an employee card, depending on whether employee
 * data is given. Non-null data is passed on to the card through its IMachListable interface.
 */
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class EmployeeSlot : MonoBehaviour
    {
        [SerializeField] private GameObject m_empty_image;
        [SerializeField] private EmployeeCard m_employee_card;

        public void SetData(IMachMenuButtonDisplayable employee_data)
        {
            // The two objects are always toggled opposite to each other. The card is activated
            // before its SetData runs.
            m_empty_image.SetActive(employee_data == null);
            m_employee_card.gameObject.SetActive(employee_data != null);
            if (employee_data != null)
            {
                ((IMachListable<IMachMenuButtonDisplayable>)m_employee_card).SetData(employee_data);
            }
        }
    }
}
