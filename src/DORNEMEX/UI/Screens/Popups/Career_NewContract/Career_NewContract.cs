/*
 * Shows a two-choice popup menu and reports which choice the player confirmed. The handler builds
 * a list of ButtonInfo title/option pairs in mach_init and sends it to the screen as the
 * "InitializeButtons" message. The screen turns each pair into a menu element carrying its
 * ButtonOptions as payload and hands them to m_menu. After that the handler polls input every
 * frame and forwards up and down as selection messages. On accept it reads the selected payload
 * back through the "GetSelectedPayload" request to build its return value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.ElementControllers.MachElementControllers;

namespace DORNEMEX.UI.Screens.Popups.Career_NewContract
{
    /// <summary>
    /// Pairs a button's label with the ButtonOptions value that becomes that button's payload and
    /// is read back when the player accepts.
    /// </summary>
    public struct ButtonInfo
    {
        public string buttonTitle;
        public ButtonOptions designatedOption;

        public ButtonInfo(string title, ButtonOptions option)
        {
            buttonTitle = title;
            designatedOption = option;
        }
    }

    public class Career_NewContract : AMachScreen
    {
        [SerializeField] PopupVerticalMenuController_N19 m_menu;

        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterImmediateAction<List<ButtonInfo>>("InitializeButtons", initalize_menu);

            m_msg_handler_registry.RegisterImmediateAction("SelectUp", m_menu.SelectUp);
            m_msg_handler_registry.RegisterImmediateAction("SelectDown", m_menu.SelectDown);
            m_msg_handler_registry.RegisterAction("OnInteract", m_menu.Interact);

            m_msg_handler_registry.RegisterRequest("GetSelectedPayload", m_menu.GetSelectedPayload<ButtonOptions>);
        }

        /// <summary>
        /// Converts the pairs, in order, into menu elements and hands them to m_menu along with the
        /// first element's id. An empty list makes buttons[0] throw, so the message must carry at
        /// least one entry.
        /// </summary>
        void initalize_menu(List<ButtonInfo> buttonInfos)
        {
            List<PopupMenuDataElement_N19> buttons = new List<PopupMenuDataElement_N19>();
            for(int i = 0; i < buttonInfos.Count; ++i)
            {
                buttons.Add(make_data_element(buttonInfos[i].designatedOption, buttonInfos[i].buttonTitle));
            }
            string id = buttons[0].GetId();
            m_menu.Initialize(buttons, id, m_anim_system);    // must also set animation system reference
        }

        PopupMenuDataElement_N19 make_data_element(ButtonOptions option, string button_text)
        {
            PopupMenuDataElement_N19 data = new PopupMenuDataElement_N19(button_text);
            data.SetPayload(option);
            return data;
        }
    }

    /// <summary>
    /// Result handed back to the previous handler; accept stays false for every exit except an
    /// accept made on the first option.
    /// </summary>
    public class Career_NewContractReturn : HandlerReturn
    {
        public bool accept = false;
            
        public Career_NewContractReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {

        }

    }

    public class Career_NewContractHandler : AMachScreenHandler<Career_NewContractReturn>
    {

        public Career_NewContractHandler(HandlerAction action_to_enter) : base(typeof(Career_NewContract).ToString(), action_to_enter)
        {
        }

        protected override void mach_init()
        {
            List<ButtonInfo> buttonList = new List<ButtonInfo>();
            buttonList.Add(new ButtonInfo("View Contracts", ButtonOptions.OPTION1));
            buttonList.Add(new ButtonInfo("Continue", ButtonOptions.OPTION2));
            m_screen.DoImmediateAction("InitializeButtons", buttonList);
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            // Inputs are checked in priority order, so a frame acts on at most one of them:
            // accept, then cancel, then up, then down. Accept and cancel set a return value and
            // end the loop after that frame's yield; movement keeps the loop running.
            while (!should_exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    Career_NewContractReturn accept = new Career_NewContractReturn(HandlerAction.HA_ACCEPT);
                    // Choosing "Continue" (OPTION2) still exits with HA_ACCEPT, but with accept
                    // false.
                    accept.accept = (m_screen.GetValue<ButtonOptions>("GetSelectedPayload") == ButtonOptions.OPTION1); //view contract accepted
                    SetReturnValue(accept);
                    should_exit = true;
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    SetReturnValue(new Career_NewContractReturn(HandlerAction.HA_BACK));
                    should_exit = true;
                }
                else if (m_input_state.UP)
                {
                    m_screen.DoImmediateAction("SelectUp");
                }
                else if (m_input_state.DOWN)
                {
                    m_screen.DoImmediateAction("SelectDown");
                }
                yield return null;
            }
            yield break;
        }

        public override Career_NewContractReturn GetExitValue()
        {
            //return the correct value to the previous handler
            return new Career_NewContractReturn(HandlerAction.HA_EXIT);
            
        }

    }
}
