/*
 * Runs a demo-race picker made of a screen component and a handler that drives it through named
 * messages. When the handler transitions on, it sends "SetTracks" so the screen labels up to three
 * buttons with a track name and a lap count, then plays the screen's on animation. The handler
 * then polls input each frame until it sees accept, one of two alternate buttons, or cancel. A
 * selection press fetches the matching DemoInfo through the "GetDemoInfo" request and returns it
 * with an accept action; cancel returns a back action with please_quit set.
 */
using System.Collections;
using UnityEngine;
using DORNEMEX.UI.MachUI;  //  AMachScreen
using DORNEMEX.UI.Elements;  //  MUI_ButtonPrompt

namespace DORNEMEX.UI.Screens.Common_MachDemo
{
    /// <summary>
    /// The B.Info personality instance for this screen.
    /// </summary>
    public class Common_MachDemo : AMachScreen {

        /// <summary>
        /// An array of demo infos. Each info struct describes a track & number of laps associated with a demo button.
        /// </summary>
        [SerializeField] private DemoInfo[] m_demo_info_options;
        /// <summary>
        /// The buttons which are selectable for demo events. 
        /// </summary>
        [SerializeField] MUI_ButtonPrompt[] m_track_buttons;

        [SerializeField] private Animator m_anim;

        private const string ANIM_TRANSITION_ON = "TransitionOn";
        private const string ANIM_TRANSITION_OFF = "TransitionOff";
        /// <summary>
        /// Generates strings for the number of laps a demo track has,
        /// and associates them with button prompts.
        /// </summary>
        private void set_track_buttons()
        {
            // Lap labels are matched to demo entries by position: entry 0 shows "90", entry 1
            // shows "95" and entry 2 shows "100". Any entry past the third gets an empty string,
            // and its button text is left unchanged.
            string[] laps = new string[] { "90", "95", "100" };

            for (int idx = 0; idx < m_demo_info_options.Length; ++idx)
            {
                DemoInfo options = idx < m_demo_info_options.Length ? m_demo_info_options[idx] : null;
                string lap_length = (idx < laps.Length) ? laps[idx] : string.Empty;

                if (options != null && idx < m_track_buttons.Length && lap_length != string.Empty && m_track_buttons[idx] != null)
                {
                    // For example, a first entry whose track is named "Oval" produces the label
                    // "Oval (90)".
                    m_track_buttons[idx].SetButtonPromptText(string.Format("{0} ({1})", options.eventInfo.track.trackName, lap_length));
                }
            }
        }

        /// <summary>
        /// Gets information about a demo, given its ID.
        /// </summary>
        /// <returns></returns>
        private DemoInfo get_demo_info(int button_idx)
        {
            // The index comes from the handler's button mapping: 0 for accept, 1 for the first
            // alternate and 2 for the second alternate.
            return m_demo_info_options[button_idx];
        }

        /// <summary>
        /// Register the message handlers.
        /// </summary>
        protected override void mach_init()
        {
            // Both names are the message keys the handler sends. The request takes an int button
            // index and answers with a DemoInfo.
            m_msg_handler_registry.RegisterImmediateAction("SetTracks", this.set_track_buttons);
            m_msg_handler_registry.RegisterRequest<int, DemoInfo>("GetDemoInfo", this.get_demo_info);
        }

        protected override IEnumerator mach_transition_on()
        {

            DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON);
            // This coroutine does not finish until the yielded PlayTransition enumerator finishes.
            yield return m_anim_system.PlayTransition(transition_on);

            yield break;
        }

        protected override IEnumerator mach_transition_off()
        {

            DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF);
            yield return m_anim_system.PlayTransition(transition_off);

            yield break;
        }
    }

}

namespace DORNEMEX.UI.Screens.Common_MachDemo
{
    public class Common_MachDemoReturn : MachUI.HandlerReturn
    {
        /// <summary>
        /// please_quit is set true only on cancel. demo_info is filled only on an accepted
        /// selection, so it stays null on cancel and in the exit value.
        /// </summary>
        public bool please_quit = false;
        public DemoInfo demo_info = null;

        public Common_MachDemoReturn(MachUI.HandlerAction action_to_exit) : base(action_to_exit) { }
    }

    public class Common_MachDemoHandler : AMachScreenHandler<Common_MachDemoReturn>
    {
        /// <summary>
        /// Set once a selection or a cancel has been handled, and ends the polling loop in
        /// mach_update.
        /// </summary>
        private bool m_should_exit = false;

        /// <summary>
        /// The handler locates its screen by the screen class's full type name and opens it with
        /// the present action.
        /// </summary>
        public Common_MachDemoHandler() : base(typeof(Common_MachDemo).ToString(), MachUI.HandlerAction.HA_PRESENT) { }

        protected override IEnumerator mach_transition_on()
        {
            m_screen.DoImmediateAction("SetTracks");
            // Plays after, because "SetTracks" sets things which do not visibly animate.
            yield return base.mach_transition_on();
        }
        protected override IEnumerator mach_update()
        {
            while (!m_should_exit)
            {
                // Accept, the first alternate and the second alternate all mean "choose a demo";
                // which button was pressed decides the index.
                if (m_input_state.ACCEPT_BTN || m_input_state.ALT1_BTN || m_input_state.ALT2_BTN)
                {
                    int button_idx = 0;
                    // If several buttons are down in the same frame, the first alternate beats the
                    // second, and either alternate beats accept. For example, accept plus the
                    // second alternate gives index 2.
                    if (m_input_state.ALT1_BTN)
                        button_idx = 1;
                    else if (m_input_state.ALT2_BTN)
                        button_idx = 2;

                    ClearInput();

                    Common_MachDemoReturn return_value = new Common_MachDemoReturn(MachUI.HandlerAction.HA_ACCEPT);
                    return_value.please_quit = false;
                    return_value.demo_info = m_screen.GetValue<int, DemoInfo>("GetDemoInfo", button_idx);

                    SetReturnValue(return_value);
                    m_should_exit = true;
                    // Only the accept path asks the screen to skip its off transition; the cancel
                    // path does not set this.
                    m_screen.SetSkipTransitionOff(true);
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    ClearInput();
                    Common_MachDemoReturn return_value = new Common_MachDemoReturn(MachUI.HandlerAction.HA_BACK);
                    return_value.please_quit = true;
                    SetReturnValue(return_value);
                    m_should_exit = true;
                }
                else
                {
                    // The loop yields only when nothing was pressed, so a frame that handles a
                    // press ends the loop without another yield.
                    yield return null;
                }
            }
            yield break;
        }

        public override Common_MachDemoReturn GetExitValue()
        {
            // The exit value carries HA_EXIT, with please_quit false and no demo info.
            return new Common_MachDemoReturn(MachUI.HandlerAction.HA_EXIT);
        }
    }
}
