/*
 * Runs a horizontal row of tabs in which each tab owns a sub-screen that slides on and off as the
 * selection moves. LoadSubScreens registers each handler together with an update iterator and a
 * freshly duplicated slider, which keeps the handler, iterator and slider lists index-aligned.
 * CreateTabs then builds one tab per handler, with that index as the tab's payload, and every
 * later lookup uses the selected payload to reach all three lists. Initialize must supply the
 * animation system before any slider is created. Input, updates and quit checks go only to the
 * selected sub-screen, while save, cancel, change and network queries go to every handler.
 */
using DORNEMEX.AudioSystem;
using DORNEMEX.Types;
using DORNEMEX.UI;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens;
using DORNEMEX.Utility;
using DORNEMEX.Utility.Coroutines;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{

	public class TabHorizontalMenuController : MachHorizontalListController<MachBasicMenuDataElement, TabButton>
	{
		/// <summary>
		/// Set by Initialize and passed to each new slider, to the list controller and to the
		/// fade-out transition, so Initialize has to run before loading or creating tabs.
		/// </summary>
		private DORNEMEXAnimationSystem m_anim_system;

		[SerializeField] private TabButton m_tab_prefab;
		[SerializeField] private Transform m_tab_attach_point;

		[SerializeField] private Transform m_sub_screen_attach_point;
		[SerializeField] private GameObject m_sub_screen_mover_to_dupe;

		[SerializeField] private Animator m_tab_animator;

		/// <summary>
		/// Tab data and tab buttons, built by CreateTabs in the same order as
		/// m_sub_screen_handlers.
		/// </summary>
		private List<MachBasicMenuDataElement> m_tab_menu_data = new List<MachBasicMenuDataElement>();
		private List<TabButton> m_tab_menu_visuals = new List<TabButton>();

		/// <summary>
		/// Fixed prompt slots on the tab screen itself; UpdateButtonBar copies the selected
		/// sub-screen's prompts into them.
		/// </summary>
		[SerializeField] private MUI_ButtonPrompt[] m_tab_screen_button_prompts;
		/// <summary>
		/// These three lists grow together, one entry per handler, so index i in each of them
		/// refers to the same sub-screen.
		/// </summary>
		private List<SubScreenSlider> sub_screen_sliders = new List<SubScreenSlider>();
		private List<IMachScreenHandler> m_sub_screen_handlers = new List<IMachScreenHandler>();
		private List<NestedCoroutineIterator> m_sub_screen_update_funcs = new List<NestedCoroutineIterator>();

		private ButtonPromptController m_current_button_bar;
		/// <summary>
		/// Prompts found under the selected sub-screen's ButtonPromptController;
		/// update_sub_screen_button_bar rebuilds this list.
		/// </summary>
		private List<MUI_ButtonPrompt> m_sub_screen_button_prompts = new List<MUI_ButtonPrompt>();

		public void Initialize(DORNEMEXAnimationSystem anim_sys)
		{
			m_anim_system = anim_sys;
		}

		private MachBasicMenuDataElement make_data_element(int button_idx, string id, string label)
		{
			MachBasicMenuDataElement basicMenuData = new MachBasicMenuDataElement(id, label, true, true, true);
			// The payload is the tab's index into the parallel sub-screen lists and is read back
			// with GetSelectedPayload<int>.
			basicMenuData.SetPayload(button_idx);
			return basicMenuData;
		}

		public void ActivateCurrentSubScreen()
		{
			int idx = GetSelectedPayload<int>();
			// Snaps the sliders to the current selection: only the selected index moves on screen
			// and every other slider moves off. The prompt list is then re-read and mirrored into
			// the tab's own prompts.
			for(int ii = 0; ii < sub_screen_sliders.Count; ii++)
			{
				if(ii == idx)
				{
					sub_screen_sliders[ii].MoveOnScreen();
				}
				else
				{
					sub_screen_sliders[ii].MoveOffScreen();
				}
			}
			update_sub_screen_button_bar();
			UpdateButtonBar();
		}

		private void animate_page_right()
		{
			// Order matters: both slide helpers find their screen through the current selection,
			// so the outgoing screen must slide off before the selection changes. Moving right
			// slides the old screen with false and the new one with true.
			slide_off_current_screen(false);
			SelectRightSilently();
			slide_on_current_screen(true);
		}

		private void animate_page_left()
		{
			// Mirror of animate_page_right, with the direction flags swapped.
			slide_off_current_screen(true);
			SelectLeftSilently();
			slide_on_current_screen(false);
		}

		private void change_page(bool right)
		{
			if(right)
			{
				animate_page_right();
			}
			else
			{
				animate_page_left();
			}
		}

		private IEnumerator add_new_sub_screen_handler(IMachScreenHandler new_screen_handler)
		{
			// The handler and its iterator are added before the slider is created, so all three
			// lists reach the same count. The coroutine then waits while MachUIWindowManager loads
			// the handler's screen into the slider's object.
			m_sub_screen_handlers.Add(new_screen_handler);

			NestedCoroutineIterator sub_screen_update = new NestedCoroutineIterator(new_screen_handler.Update());
			m_sub_screen_update_funcs.Add(sub_screen_update);

			SubScreenSlider slider = CreateSubScreenSlider();
			yield return MachUIWindowManager.LoadSubScreen(new_screen_handler, slider.gameObject);
		}

		protected override string screen_history_get_selection()
		{
			// The remembered tab selection is kept in UIScreenHistory's tab selection storage.
			return BaseSingleton<UIScreenHistory>.Instance.SelectionStorageTabGetSelected();
		}

		protected override void screen_history_set_selection(string selection)
		{
			BaseSingleton<UIScreenHistory>.Instance.SelectionStorageTabSetSelected(selection);
		}

		public IEnumerator UnloadScreens()
		{
			DORNEMEXAnimator fade_out_sub_screens_and_tabs = new DORNEMEXAnimator(m_tab_animator, "TabRootFader_FadeOut", false);
			// The fade-out is awaited before any sub-screen is unloaded.
			yield return m_anim_system.PlayTransition(fade_out_sub_screens_and_tabs, false);

			for(int ii = 0; ii < m_sub_screen_handlers.Count; ii++)
			{
				MachUIWindowManager.UnloadSubScreen(m_sub_screen_handlers[ii]);
			}
		}

		public bool ChangesWereMade()
		{
			// Returns true as soon as any handler reports changes, and false when there are no
			// handlers.
			for(int ii = 0; ii < m_sub_screen_handlers.Count; ii++)
			{
				if(m_sub_screen_handlers[ii].ChangesWereMade())
				{
					return true;
				}
			}

			return false;
		}

		public bool SubscreenPopupIsUp()
		{
			// Returns true if any handler has a popup up, and false when there are no handlers.
			for(int ii = 0; ii < m_sub_screen_handlers.Count; ii++)
			{
				if(m_sub_screen_handlers[ii].SubscreenPopupIsUp())
				{
					return true;
				}
			}

			return false;
		}

		public IEnumerator SaveChanges(bool save)
		{
			// Each handler is called with false. The memory card save runs at most once, after all
			// handlers finish, and only when save is true.
			for(int ii = 0; ii < m_sub_screen_handlers.Count; ii++)
			{
				yield return m_sub_screen_handlers[ii].SaveChanges(false);
			}
			if(save)
			{
				yield return DORNEMEX.Utility.MemCard.MemCardSystem.Save();
			}
		}

		public IEnumerator CancelChanges(bool save)
		{
			// Same pattern as SaveChanges: every handler cancels with false, followed by one
			// optional save.
			for(int ii = 0; ii < m_sub_screen_handlers.Count; ii++)
			{
				yield return m_sub_screen_handlers[ii].CancelChanges(false);
			}
			if(save)
			{
				yield return DORNEMEX.Utility.MemCard.MemCardSystem.Save();
			}
		}

		public void UpdateSubScreen(MachUIInputState input_state)
		{
			// Only the selected sub-screen receives input and has its update iterator stepped; the
			// other sub-screens are not ticked while they are not selected.
			int idx = GetSelectedPayload<int>();
			m_sub_screen_handlers[idx].NotifyInput(input_state);
			m_sub_screen_update_funcs[idx].Update();
		}

		private bool has_enough_tabs_to_wrap()
		{
			// With three or more tabs, TabRight and TabLeft allow a move from any position; with
			// one or two tabs they refuse at the ends.
			return m_tab_menu_data.Count > 2;
		}

		public void TabRight()
		{
			// Example: with two tabs and tab 1 selected, 1 < 1 is false, so the Bonk sound plays
			// instead of a page change.
			bool can_change = has_enough_tabs_to_wrap() || GetSelectedPayload<int>() < m_tab_menu_data.Count - 1;
			if(can_change)
			{
				DORNEMEXAudio.PlayUISound(UISound.PageFlipRight);
				change_page(true);
			}
			else
			{
				DORNEMEXAudio.PlayUISound(UISound.Bonk);
			}
		}

		public void TabLeft()
		{
			// Without wrapping, a move left is refused only at index 0.
			bool can_change = has_enough_tabs_to_wrap() || GetSelectedPayload<int>() > 0;
			if(can_change)
			{
				DORNEMEXAudio.PlayUISound(UISound.PageFlipLeft);
				change_page(false);
			}
			else
			{
				DORNEMEXAudio.PlayUISound(UISound.Bonk);
			}
		}

		public void SelectSubScreenById(string screen_id)
		{
			int cur_idx = GetSelectedPayload<int>();
			int new_idx = m_sub_screen_handlers.FindIndex(h => h.GetScreenId() == screen_id);
			if(cur_idx == new_idx)
			{
				return;
			}

			// Moving to a higher index slides the old screen with false and the new one with true,
			// matching animate_page_right; a lower index matches animate_page_left. Selecting the
			// current id does nothing.
			bool go_right = cur_idx < new_idx;
			slide_off_current_screen(!go_right);
			SetSelectedById(screen_id);
			slide_on_current_screen(cur_idx < new_idx);
		}

		public void UpdateButtonBar()
		{
			// Slot ii copies visibility, button and text from the sub-screen's prompt ii and then
			// refreshes itself, and slots beyond the sub-screen's prompt count are hidden.
			// Example: four tab slots and two sub-screen prompts leave slots 2 and 3 inactive.
			for(int ii = 0; ii < m_tab_screen_button_prompts.Length; ii++)
			{
				if(ii < m_sub_screen_button_prompts.Count)
				{
					m_tab_screen_button_prompts[ii].gameObject.SetActive(m_sub_screen_button_prompts[ii].gameObject.activeSelf);
					m_tab_screen_button_prompts[ii].buttonPromptButton = m_sub_screen_button_prompts[ii].buttonPromptButton;
					m_tab_screen_button_prompts[ii].buttonPromptText = m_sub_screen_button_prompts[ii].buttonPromptText;

					// ShowImageAndText runs only when the hidden states differ, which brings the
					// slot in line with its source prompt.
					if(m_tab_screen_button_prompts[ii].HasHiddenTextOrImage() != m_sub_screen_button_prompts[ii].HasHiddenTextOrImage())
					{
						m_tab_screen_button_prompts[ii].ShowImageAndText(!m_sub_screen_button_prompts[ii].HasHiddenTextOrImage());
					}

					m_tab_screen_button_prompts[ii].UpdateData();
				}
				else
				{
					m_tab_screen_button_prompts[ii].gameObject.SetActive(false);
				}
			}
		}

		public bool CurrentScreenCanQuit()
		{
			int idx = GetSelectedPayload<int>();
			// Only the selected sub-screen decides whether quitting is allowed.
			return m_sub_screen_handlers[idx].TabShouldAllowQuit();
		}

		public bool ScreensDoingNetCommunications()
		{
			// Returns true if any handler is communicating, and false when there are no handlers.
			for(int ii = 0; ii < m_sub_screen_handlers.Count; ii++)
			{
				if(m_sub_screen_handlers[ii].TabDoingNetworkCommunication())
				{
					return true;
				}
			}

			return false;
		}

		private TabButton instantiate_button()
		{
			// SetParent keeps the world position, so the local position and scale are reset
			// afterwards to place the tab exactly at the attach point.
			TabButton visual_button = GameObject.Instantiate(m_tab_prefab) as TabButton;
			visual_button.transform.SetParent(m_tab_attach_point);
			visual_button.transform.localPosition = Vector3.zero;
			visual_button.transform.localScale = Vector3.one;
			return visual_button;
		}

		public IEnumerator LoadSubScreens(List<IMachScreenHandler> screen_handlers)
		{
			bool was_ignoring = BaseSingleton<UIScreenHistory>.Instance.GetSelectionStorageIgnoreInput();
			// Selection storage ignores input while the sub-screens load, and afterwards the
			// previous setting is restored rather than simply switched off.
			BaseSingleton<UIScreenHistory>.Instance.SelectionStorageIgnoreInput(true);

			for(int ii = 0; ii < screen_handlers.Count; ++ii)
			{
				yield return add_new_sub_screen_handler(screen_handlers[ii]);
			}

			BaseSingleton<UIScreenHistory>.Instance.SelectionStorageIgnoreInput(was_ignoring);
		}

		public void CreateTabs()
		{
			// Requires LoadSubScreens to have run, because tabs are built from
			// m_sub_screen_handlers. At least one handler is needed, since the first tab becomes
			// the starting selection.
			for(int ii = 0; ii < m_sub_screen_handlers.Count; ++ii)
			{
				m_tab_menu_data.Add(make_data_element(ii, m_sub_screen_handlers[ii].GetScreenId(), m_sub_screen_handlers[ii].GetTabName()));
				m_tab_menu_visuals.Add(instantiate_button());
			}

			IMachMenuButtonDisplayable starting_tab = m_tab_menu_data[0];
			string starting_id = starting_tab.GetId();

			for(int ii = 0; ii < m_tab_menu_visuals.Count; ii++)
			{
				m_tab_menu_visuals[ii].InitVisuals(m_anim_sys);
			}

			// Hands the data, the buttons and the first tab's id to the base list controller.
			init_list_controller(m_tab_menu_data, m_tab_menu_visuals, starting_id, m_anim_system);
		}

		public SubScreenSlider CreateSubScreenSlider()
		{
			GameObject holder = GameObject.Instantiate(m_sub_screen_mover_to_dupe) as GameObject;
			// Passing false keeps the duplicate's local layout relative to the attach point.
			holder.transform.SetParent(m_sub_screen_attach_point, false);

			SubScreenSlider src = holder.GetComponent<SubScreenSlider>();
			src.Init(m_anim_system);
			// Sliders are appended in handler order, which keeps the slider index equal to the tab
			// payload.
			sub_screen_sliders.Add(src);
			return src;
		}

		private void slide_off_current_screen(bool right)
		{
			// Reads the current selection, so callers must call this before they change the
			// selection.
			int idx = GetSelectedPayload<int>();
			m_sub_screen_handlers[idx].ChildScreenDeactivated();
			sub_screen_sliders[idx].AnimOff(right);
		}
		private void slide_on_current_screen(bool right)
		{
			int idx = GetSelectedPayload<int>();
			m_sub_screen_handlers[idx].ChildScreenActivated();
			sub_screen_sliders[idx].AnimOn(right);
			// Refreshes only the collected prompt list; the tab's visible prompts change only when
			// UpdateButtonBar runs.
			update_sub_screen_button_bar();
		}

		private void update_sub_screen_button_bar()
		{
			int idx = GetSelectedPayload<int>();
			// Finds the prompt bar under the selected slider and collects MUI_ButtonPrompt
			// components from its attach point's direct children in child order, skipping children
			// without one. With no bar, the list stays empty and UpdateButtonBar hides every tab
			// slot.
			m_current_button_bar = sub_screen_sliders[idx].GetComponentInChildren<ButtonPromptController>();

			m_sub_screen_button_prompts.Clear();
			if(m_current_button_bar != null)
			{
				for(int ii = 0; ii < m_current_button_bar.AttachPoint.transform.childCount; ii++)
				{
					MUI_ButtonPrompt button_prompt = m_current_button_bar.AttachPoint.transform.GetChild(ii).GetComponent<MUI_ButtonPrompt>();
					if(button_prompt != null)
					{
						m_sub_screen_button_prompts.Add(button_prompt);
					}
				}
			}
		}
	}
}
