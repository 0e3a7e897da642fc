/*
 * Hosts the multiplayer tab menu and exposes it to its handler through named messages. mach_init
 * hands the animation system to the tab controller and then registers each message. Immediate
 * actions run at once, actions are coroutines the handler yields on, and requests return a value.
 * Most messages forward straight to the tab controller; FadeScreenOut plays the off animation on
 * this screen's own animator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.ElementControllers.MachElementControllers;

namespace DORNEMEX.UI.Screens.Multiplayer_TabRoot
{

    public class Multiplayer_TabRoot : AMachScreen
    {



        [SerializeField]
        private Animator m_anim;
        private const string ANIM_TRANSITION_ON = "TransitionOn";
        private const string ANIM_TRANSITION_OFF = "TransitionOff";

        [SerializeField]
        private TabHorizontalMenuController m_tab_menu;

        protected override void mach_init()
        {
            m_tab_menu.Initialize(m_anim_system);
            m_msg_handler_registry.RegisterImmediateAction("FadeScreenOut", (Action)fade_screen_out);
            // Message names are matched by string with the handler's DoAction, DoImmediateAction
            // and GetValue calls, so renaming one side alone breaks that link.
            m_msg_handler_registry.RegisterAction("LoadSubScreens", (MessageHandlerRegistry.CrtAction<List<IMachScreenHandler>>)m_tab_menu.LoadSubScreens);
            m_msg_handler_registry.RegisterImmediateAction("CreateTabs", (Action)m_tab_menu.CreateTabs);
            m_msg_handler_registry.RegisterAction("UnloadScreens", (MessageHandlerRegistry.CrtAction)m_tab_menu.UnloadScreens);
            m_msg_handler_registry.RegisterAction("SaveChanges", (MessageHandlerRegistry.CrtAction<bool>)m_tab_menu.SaveChanges);
            m_msg_handler_registry.RegisterAction("CancelChanges", (MessageHandlerRegistry.CrtAction<bool>)m_tab_menu.CancelChanges);
            m_msg_handler_registry.RegisterRequest("ChangesWereMade", (Func<bool>)m_tab_menu.ChangesWereMade);
            m_msg_handler_registry.RegisterRequest("SubscreenPopupIsUp", (Func<bool>)m_tab_menu.SubscreenPopupIsUp);
            m_msg_handler_registry.RegisterImmediateAction("UpdateSubScreen", (Action<MachUIInputState>)m_tab_menu.UpdateSubScreen);
            m_msg_handler_registry.RegisterImmediateAction("RightBumper", (Action)m_tab_menu.TabRight);
            m_msg_handler_registry.RegisterImmediateAction("LeftBumper", (Action)m_tab_menu.TabLeft);
            m_msg_handler_registry.RegisterImmediateAction("UpdateButtonBar", (Action)m_tab_menu.UpdateButtonBar);
            // GetSelectedTab reads the selected tab's payload as an int.
            m_msg_handler_registry.RegisterRequest("GetSelectedTab", (Func<int>)m_tab_menu.GetSelectedPayload<int>);
            m_msg_handler_registry.RegisterImmediateAction("ActivateCurrentSubscreen", (Action)m_tab_menu.ActivateCurrentSubScreen);
            m_msg_handler_registry.RegisterRequest("CurrentScreenCanQuit", (Func<bool>)m_tab_menu.CurrentScreenCanQuit);
            m_msg_handler_registry.RegisterRequest("ScreensDoingNetCommunications", (Func<bool>)m_tab_menu.ScreensDoingNetCommunications);
        }

        /// <summary>
        /// Runs the base transition before playing the TransitionOn animator state, and waits for
        /// that animation to finish.
        /// </summary>
        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();
            DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON);
            yield return m_anim_system.PlayTransition(transition_on);
        }

        /// <summary>
        /// Plays no animation of its own; the TransitionOff state is played only through
        /// FadeScreenOut.
        /// </summary>
        protected override IEnumerator mach_transition_off()
        {
            yield return base.mach_transition_off();
        }

        /// <summary>
        /// Played as a decoration and not yielded on, so the caller goes on while the fade runs.
        /// </summary>
        public void fade_screen_out()
        {
            DORNEMEXAnimator fade_anim = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF);
            m_anim_system.PlayDecoration(fade_anim);
        }
    }
}
