/*
 * Lets the player pick a challenge source from a horizontal list: one card per scenario pack,
 * padded with store cards to fill the visible slots. mach_init builds the list before registering
 * the messages the handler sends. Each card carries an EventOrShop payload that tells the handler
 * whether a pack or the store was chosen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Screens.Challenge_MachSourceSelection
{
    public class Challenge_MachSourceSelection : AMachScreen
    {
        /// <summary>
        /// Card payload: a pack with is_store false, or a null pack with is_store true for store
        /// cards.
        /// </summary>
        public class EventOrShop
        {
            public IScenarioPack scenario_pack;
            public bool is_store;
        }
        [SerializeField] GameObject[] m_visual_els = null;
        [SerializeField] MachChallengeSourceSelectionHorizontalListController m_source_list = null;
        [SerializeField] Transform m_button_attach_point = null;

        void select_left()
        {
            m_source_list.SelectLeft();
        }

        void select_right()
        {
            m_source_list.SelectRight();
        }

        ChallengeSourceDataElement make_challenge_card_data(string title, Sprite track_logo, EventOrShop payload, int completed, int total)
        {
            var el = new ChallengeSourceDataElement(title, track_logo, false, completed, total);
            el.SetPayload<EventOrShop>(payload);
            return el;
        }

        ChallengeSourceDataElement make_store_card_data()
        {
            EventOrShop payload = new EventOrShop();
            payload.scenario_pack = null;
            payload.is_store = true;
            // Store cards have no title or logo, and -1 for both counts.
            var el = new ChallengeSourceDataElement(string.Empty, null, true, -1, -1, true, false, true);
            el.SetPayload<EventOrShop>(payload);
            return el;
        }

        /// <summary>
        /// Both branches count the same way: the total is the number of unlocked scenarios, and
        /// completed is every completed scenario in the pack, locked or not.
        /// </summary>
        void init_season_schedule()
        {
            var pack_list = new List<ChallengeSourceDataElement>();
            for(int i = 0; i < ScenarioWarehouse.GetNumScenarioPacks(); ++i)
            {
                var pack = ScenarioWarehouse.GetScenarioPack(i);
                EventOrShop payload = new EventOrShop();
                payload.scenario_pack = pack;
                payload.is_store = false;
                int completedCount = 0;
                int totalCount = 0;
                if(pack.scenarioSet != ScenarioSet.Standard)
                {
                    for (int j = 0; j < pack.GetNumberOfScenarios(); j++)
                    {
                        if (pack.IsScenarioUnlocked(j))
                        {
                            ++totalCount;
                        }
                        if (DORNEMEX.GameState.GSProxy.gameState.GetScenarioManager().IsScenarioCompleted(pack.id, j))
                        {
                            ++completedCount;
                        }
                    }
                }
                else
                {
                    totalCount = 0;
                    for (int j = 0; j < pack.GetNumberOfScenarios(); j++)
                    {
                        if (pack.IsScenarioUnlocked(j))
                        {
                            ++totalCount;
                        }
                        if (DORNEMEX.GameState.GSProxy.gameState.GetScenarioManager().IsScenarioCompleted(pack.id, j))
                        {
                            ++completedCount;
                        }
                    }
                }
                pack_list.Add(make_challenge_card_data(pack.packName, pack.packIcon, payload, completedCount, totalCount));
            }
            // Fills the remaining visible slots with store cards; 2 packs and a visible size of 4
            // add 2 store cards, while 4 or more packs add none.
            if (pack_list.Count < m_source_list.GetVisibleListSize())
            {
                var num_stores = m_source_list.GetVisibleListSize() - pack_list.Count;
                for(int i = 0; i < num_stores; ++i)
                {
                    pack_list.Add(make_store_card_data());
                }
            }
            // The first pack card becomes the default selection, or a store card when there are no
            // packs.
            var header_element = pack_list[0] as IMachMenuButtonDisplayable;
            string default_id = header_element.GetId();
            m_source_list.Initialize(pack_list, m_visual_els, default_id, m_anim_system);
        }

        EventOrShop get_selected_payload()
        {
            return m_source_list.GetSelectedPayload<EventOrShop>();
        }

        protected override void mach_init()
        {
            // The list is built before the handlers are registered.
            init_season_schedule();

            m_msg_handler_registry.RegisterAction("OnInteract", m_source_list.Interact);
            m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
            m_msg_handler_registry.RegisterRequest<EventOrShop>("GetSelectedPayload", get_selected_payload);
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return m_source_list.TransitionOn();
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return m_source_list.TransitionOff();
        }
    }
}
