/*
 * Screen side of the tabbed options menu. It registers named messages that the handler sends, and
 * forwards nearly all of them to a TabHorizontalMenuController that loads sub-screens, switches
 * tabs, and saves or cancels changes. It also plays its own transition-on and fade-out animations,
 * and shows or hides a corners object on request.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using DORNEMEX.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Types;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
namespace DORNEMEX.UI.Screens.Options_TabRoot
{
    public class Options_TabRoot : AMachScreen
    {
        [SerializeField]
        Animator m_anim;

        const string ANIM_TRANSITION_ON = "TransitionOn";
        const string ANIM_TRANSITION_OFF = "TransitionOff";

        protected override void mach_init()
        {
            // The tab menu gets the animation system before any message is registered, so
            // forwarded calls find it set up.
            m_tab_menu.Initialize(m_anim_system);

            m_msg_handler_registry.RegisterImmediateAction("FadeScreenOut", fade_screen_out);

            m_msg_handler_registry.RegisterAction<List<IMachScreenHandler>>("LoadSubScreens", m_tab_menu.LoadSubScreens);
            m_msg_handler_registry.RegisterImmediateAction("CreateTabs", m_tab_menu.CreateTabs);
            m_msg_handler_registry.RegisterAction("UnloadScreens", m_tab_menu.UnloadScreens);
            m_msg_handler_registry.RegisterAction<bool>("SaveChanges", m_tab_menu.SaveChanges);
            m_msg_handler_registry.RegisterAction<bool>("CancelChanges", m_tab_menu.CancelChanges);
            m_msg_handler_registry.RegisterRequest<bool>("ChangesWereMade", m_tab_menu.ChangesWereMade);
            m_msg_handler_registry.RegisterRequest<bool>("SubscreenPopupIsUp", m_tab_menu.SubscreenPopupIsUp);
            m_msg_handler_registry.RegisterImmediateAction<MachUIInputState>("UpdateSubScreen", m_tab_menu.UpdateSubScreen);

            m_msg_handler_registry.RegisterImmediateAction("RightBumper", m_tab_menu.TabRight);
            m_msg_handler_registry.RegisterImmediateAction("LeftBumper", m_tab_menu.TabLeft);

            m_msg_handler_registry.RegisterImmediateAction("UpdateButtonBar", m_tab_menu.UpdateButtonBar);

            // The selected tab's payload is read as an int. The handler compares it with tab
            // indices, so payloads act as indices.
            m_msg_handler_registry.RegisterRequest<int>("GetSelectedTab", m_tab_menu.GetSelectedPayload<int>);
            m_msg_handler_registry.RegisterImmediateAction("ActivateCurrentSubscreen", m_tab_menu.ActivateCurrentSubScreen);

            m_msg_handler_registry.RegisterImmediateAction<bool>("TurnOnCorners", turn_on_corners);
        }


        protected override IEnumerator mach_transition_on()
		{
            // The base transition runs first; the TransitionOn animation is then awaited as a
            // transition.
            yield return base.mach_transition_on();

            DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON);

            yield return m_anim_system.PlayTransition(transition_on);
        }

		protected override IEnumerator mach_transition_off()
		{
            yield return base.mach_transition_off();
        }

        public void fade_screen_out()
		{
            DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF);
            // Played as a decoration and not awaited, so callers can continue, for example to
            // unload screens, while it fades.
            m_anim_system.PlayDecoration(transition_off);
		}

        [SerializeField]
        private UnityEngine.GameObject m_corners;
        public void turn_on_corners(bool enable)
        {
            // Only flips the active state of the serialized corners object; the handler decides
            // when to call it.
            m_corners.SetActive(enable);
        }

        [SerializeField]
        TabHorizontalMenuController m_tab_menu;
    }
}
