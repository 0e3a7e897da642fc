/*
 * The hire screen's view, driven by its handler through named actions and requests in the message
 * registry. It builds a horizontal list of employee cards and shows the selected employee's
 * portrait, skills, specialty and hire cost. init_buttons turns each HireableEmployee into card
 * data that carries the employee as its payload, creates only as many card visuals as the list
 * controller shows, then sets up the controller. GetSelectedEmployee reads the selected payload
 * back for the handler. Career_EmployeeHireReturn carries the handler's result.
 */
using DORNEMEX.Types;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.Elements;
using System.Collections;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Career_EmployeeHire
{
    public class Career_EmployeeHire : AMachScreen
    {
        [SerializeField] TextMeshProUGUI m_wallet_text;
        /// <summary>
        /// Holds the card data and the selection; left, right, interact and the selected payload
        /// all go through it.
        /// </summary>
        [SerializeField] HireableEmployeeHorizontalListController m_list_controller;
        [SerializeField] Transform m_button_attach_point;
        [SerializeField] EmployeeCard_Hireable m_visual_prefab;

        [SerializeField] TextMeshProUGUI m_applicant_count;

        [SerializeField] Image m_selected_headshot;
        [SerializeField] TextMeshProUGUI m_selected_name;
        [SerializeField] TextMeshProUGUI m_selected_specialist_name;
        [SerializeField] Image m_selected_specialist_dot;
        [SerializeField] StatDisplay m_engine_stat;
        [SerializeField] StatDisplay m_aero_stat;
        [SerializeField] StatDisplay m_susp_stat;

        [SerializeField] Image m_cost_background;
        [SerializeField] TextMeshProUGUI m_cost_value;

        /// <summary>
        /// Shown or hidden together by SetPostSeasonDisplay.
        /// </summary>
        [SerializeField] GameObject[] m_postseason_items;
        [SerializeField] MUI_ButtonPrompt m_select_button;
        [SerializeField] Animator m_anim;

        private void select_left() { m_list_controller.SelectLeft(); }
        private void select_right() { m_list_controller.SelectRight(); }
        private IEnumerator on_interact() { yield return m_list_controller.Interact(); }
        private HireableEmployee get_selected_payload() { return m_list_controller.GetSelectedPayload<HireableEmployee>(); }

        protected override void mach_init()
        {
            // These names must match the strings the handler passes to DoImmediateAction, DoAction
            // and GetValue.
            m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowHireButton", show_accept_button);
            m_msg_handler_registry.RegisterImmediateAction<int>("SetWallet", set_wallet_value);
            m_msg_handler_registry.RegisterImmediateAction<EmployeeButtonInfo>("InitializeEmployees", init_buttons);
            m_msg_handler_registry.RegisterImmediateAction<HireableEmployee>("SetSelectedEmployeeDisplay", set_selected_display);
            m_msg_handler_registry.RegisterImmediateAction<bool>("SetPostSeasonDisplay", set_postseason_display);
            m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
            m_msg_handler_registry.RegisterRequest<HireableEmployee>("GetSelectedEmployee", get_selected_payload);
        }

        void set_postseason_display(bool activate)
        {
            foreach(GameObject game_object in m_postseason_items)
            {
                game_object.SetActive(activate);
            }
        }
        /// <summary>
        /// Hiding the button also switches the cost background to the lowered color.
        /// </summary>
        void show_accept_button(bool show)
        {
            m_select_button.gameObject.SetActive(show);
            m_cost_background.color = show? MachStyleSupplier.modeTopBarCareerColor: MachStyleSupplier.loweredStatColor;
        }

        void init_buttons(EmployeeButtonInfo button_info)
        {
            var hireable_list_element = new System.Collections.Generic.List<EmployeeCardDataElement>();
            // One card per employee. A card is marked as unaffordable only when the hire cost is
            // above the wallet, so an equal amount counts as affordable.
            for (int i = 0; i < button_info.employeeList.Count; ++i)
            {
                hireable_list_element.Add(create_hireable_employee_card_data(button_info.employeeList[i], button_info.walletTotal));

            }

            // Visuals are capped at the visible slot count, and a shorter list shrinks it. For
            // example, 3 employees and 5 slots give 3 visuals and a visible size of 3.
            int max_size = m_list_controller.GetVisibleListSize();
            int iter = 0;
            for (; iter < hireable_list_element.Count && iter < max_size; ++iter)
            {
                instantiate_visual_element();
            }

            if(iter < max_size)
            {
                m_list_controller.SetVisibleListSize(iter);
            }

            // The count shown is the number of applicants, which can be more than the number of
            // visible cards.
            m_applicant_count.text = hireable_list_element.Count + " APPLICANTS";
            // Selects the first applicant at start; an empty list is not initialized.
            if (hireable_list_element.Count > 0)
            {
                m_list_controller.Initialize(hireable_list_element, hireable_list_element[0].GetId(), m_anim_system);
            }
        }

        EmployeeCardDataElement create_hireable_employee_card_data(HireableEmployee emp_info, int wallet_total)
        {
            EmployeeCardDataElement data_element = new EmployeeCardDataElement(emp_info.employee.name, emp_info.employee.photo,
                emp_info.employee.engineSkill, emp_info.employee.engineSkillCap,
                emp_info.employee.aerodynamicsSkill, emp_info.employee.aerodynamicsSkillCap,
                emp_info.employee.suspensionSkill, emp_info.employee.suspensionSkillCap,
                emp_info.hireCost, (emp_info.hireCost > wallet_total));

            // The payload is what get_selected_payload returns for the chosen card.
            data_element.SetPayload(emp_info);

            return data_element;
        }

        EmployeeCard_Hireable instantiate_visual_element()
        {
            // SetParent keeps the world position by default, so the local position and scale are
            // reset to sit the card at the attach point at unit scale.
            EmployeeCard_Hireable new_object = Instantiate(m_visual_prefab);
            new_object.transform.SetParent(m_button_attach_point);
            new_object.transform.localPosition = Vector3.zero;
            new_object.transform.localScale = Vector3.one;
            return new_object;
        }

        void set_wallet_value(int wallet_amount) { m_wallet_text.text = DORNEMEX.Utility.StringUtil.MakeCashString(wallet_amount); }

        void set_selected_display(HireableEmployee hireable_employee_info)
        {
            m_cost_value.text = DORNEMEX.Utility.StringUtil.MakeCashString(hireable_employee_info.hireCost);

            m_selected_headshot.sprite = hireable_employee_info.employee.photo;
            m_selected_name.text = hireable_employee_info.employee.name;
            m_engine_stat.Initialize(hireable_employee_info.employee.engineSkillCap, hireable_employee_info.employee.engineSkill, TeamDepartmentType.TDT_ENGINE);
            m_aero_stat.Initialize(hireable_employee_info.employee.aerodynamicsSkillCap, hireable_employee_info.employee.aerodynamicsSkill, TeamDepartmentType.TDT_AERODYNAMICS);
            m_susp_stat.Initialize(hireable_employee_info.employee.suspensionSkillCap, hireable_employee_info.employee.suspensionSkill, TeamDepartmentType.TDT_SUSPENSION);

            // The highest of the three skill caps picks the specialty.
            int max_skill = DORNEMEXMath.iMax(hireable_employee_info.employee.suspensionSkillCap,
                DORNEMEXMath.iMax(hireable_employee_info.employee.engineSkillCap, hireable_employee_info.employee.aerodynamicsSkillCap));

            // Ties go to aerodynamics, then engine, then suspension; for example, engine 8, aero 8
            // and suspension 5 show an aerodynamics specialist. One branch always matches, because
            // the maximum equals one of the caps.
            if (max_skill == hireable_employee_info.employee.aerodynamicsSkillCap)
            {
                m_selected_specialist_name.text = "AERODYNAMICS SPECIALIST";
                m_selected_specialist_name.color = MachStyleSupplier.chassisAeroColor;
                m_selected_specialist_dot.color = MachStyleSupplier.chassisAeroColor;
            }
            else if (max_skill == hireable_employee_info.employee.engineSkillCap)
            {
                m_selected_specialist_name.text = "ENGINE SPECIALIST";
                m_selected_specialist_name.color = MachStyleSupplier.chassisEngineColor;
                m_selected_specialist_dot.color = MachStyleSupplier.chassisEngineColor;
            }
            else if (max_skill == hireable_employee_info.employee.suspensionSkillCap)
            {
                m_selected_specialist_name.text = "SUSPENSION SPECIALIST";
                m_selected_specialist_name.color = MachStyleSupplier.chassisSuspensionColor;
                m_selected_specialist_dot.color = MachStyleSupplier.chassisSuspensionColor;
            }

        }
    }

    /// <summary>
    /// selectedEmployee is set on every accept; accept is true only on the in-season hire path.
    /// </summary>
    public class Career_EmployeeHireReturn : UI.MachUI.HandlerReturn
    {
        public bool accept;
        public EmployeeId selectedEmployee;
        public Career_EmployeeHireReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
    }
}
