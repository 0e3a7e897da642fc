/*
 * Shows the win-jingle choice as a vertical list with one setting, which holds every jingle and is
 * preselected to the player's current jingle. The screen registers named actions for moving left
 * and right and for interacting, plus a request that returns the selected jingle; the handler
 * calls these by name. Every frame, the test icon is shown only while a jingle is playing.
 */
using UnityEngine;
using System.Collections;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using System.Collections.Generic;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Game;
using DORNEMEX.GameState;


using DORNEMEX.Utility.MemCard;
using DORNEMEX.Input;
using DORNEMEX.AudioSystem;

namespace DORNEMEX.UI.Screens.Common_MachWinJingle
{
    public class Common_MachWinJingle : AMachScreen
    {
        [SerializeField]
        private MachBasicVerticalListController m_sound_settings_controller;

		[SerializeField]
		private GameObject m_jingle_test_icon;

        /// <summary>
        /// Used as both the title and the id of the single setting, and as the key for reading its
        /// payload back.
        /// </summary>
        private const string JINGLE_ID = "Jingle";

        private IEnumerator select_left()
        {
            yield return m_sound_settings_controller.SelectLeft();
        }

        private IEnumerator select_right()
        {
            yield return m_sound_settings_controller.SelectRight();
        }

        private IEnumerator on_interact()
        {
            yield return m_sound_settings_controller.Interact();
        }

        /// <summary>
        /// Returns the string payload of the selected node; nodes are built with the jingle id as
        /// their first and third arguments.
        /// </summary>
        private string get_jingle()
        {
            return m_sound_settings_controller.GetPayloadById<string>(JINGLE_ID);
        }

        /// <summary>
        /// One node per jingle, in the order GetAllJingles returns them, labelled with the jingle's
        /// name.
        /// </summary>
        private List<MachVListBasicControlNode> create_control_nodes(List<JingleFontendInfo> jingles)
        {
            List<MachVListBasicControlNode> control_nodes = new List<MachVListBasicControlNode>();
            for (int i = 0; i < jingles.Count; i++)
            {
                control_nodes.Add(new MachVListBasicControlNode(
                    jingles[i].id,
                    jingles[i].name,
                    jingles[i].id));
            }
            return control_nodes;
        }

        private List<MachVListBasicControlNode> create_slider_control_nodes(int min_value, int max_value, int step_value)
        {
            List<MachVListBasicControlNode> control_nodes = new List<MachVListBasicControlNode>();
            int ctr = 0;
            for (int i = min_value; i <= max_value; i += step_value)
            {
                control_nodes.Add(MachDataElementUtil.CreateControlNode<int>(ctr, i.ToString()));
                ctr++;
            }
            return control_nodes;
        }

        private MachVListSubDataElement make_data_element(string title, List<MachVListBasicControlNode> values, string selected_id)
        {
            MachVListSubDataElement setting_node = new MachVListSubDataElement(title, title, values, selected_id);
            return setting_node;
        }

        private MachVListCategory make_category(string title)
        {
            MachVListCategory sound_category = new MachVListCategory(title, title);
            return sound_category;
        }

        private void init_settings_controller()
        {
            List<MachVListSubDataElement> list_of_settings = new List<MachVListSubDataElement>();

            // The third argument preselects the node whose id matches the player's current jingle.
            list_of_settings.Add(make_data_element(JINGLE_ID, create_control_nodes(AudioSystem.DORNEMEXAudio.jinglePlayer.GetAllJingles()), AudioSystem.DORNEMEXAudio.jinglePlayer.GetSelectedPlayerJingle()));

            m_sound_settings_controller.Initialize(list_of_settings, JINGLE_ID, m_anim_system);
        }

        /// <summary>
        /// These names must match the strings the handler passes to DoAction and GetValue.
        /// </summary>
        protected override void mach_init()
        {
            init_settings_controller();

            m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterAction("SelectRight", select_right);
            m_msg_handler_registry.RegisterAction("OnInteract", on_interact);

            m_msg_handler_registry.RegisterRequest<string>("GetJingle", get_jingle);

        }

        /// <summary>
        /// Runs every Unity frame, so the icon follows playback without any handler calls.
        /// </summary>
        private void Update()
        {
            m_jingle_test_icon.gameObject.SetActive(AudioSystem.DORNEMEXAudio.jinglePlayer.IsPlaying());
        }



        
    }
}
