/*
 * Shows the platform marketplace's products as a horizontal store menu with the title, description
 * and price of the selected item, and opens the marketplace product page when an item is chosen.
 * The screen builds its item list once in mach_init and exposes its behaviour as named actions and
 * requests, which the handler drives each frame from input. Each real menu element carries its
 * index into m_store_items as its payload. After every left or right move the handler reads that
 * payload and pushes it back through SetStoreData to refresh the text. When the marketplace has no
 * products, the handler leaves at once with HA_UNPRESENT.
 */
using DORNEMEX.GameState;
using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Common_Store
{
	// Define the screen object
	public class Common_Store : AMachScreen
	{
		[SerializeField]
		StoreHorizontalMenuController m_menu;
		[SerializeField]
		GameObject[] m_visual_els;

		[SerializeField]
		TextMeshProUGUI m_cur_store_title;
		[SerializeField]
		TextMeshProUGUI m_cur_store_info;
		[SerializeField]
		TextMeshProUGUI m_cur_store_price;
		[SerializeField]
		MUI_ButtonPrompt m_store_button_prompt;
		[SerializeField]
		MachTextScroller m_store_text_scroller;

		[SerializeField]
		Animator m_screen_animator;
		[SerializeField]
		ButtonPromptPopOutBar m_button_prompt_pop_out_bar;

		DORNEMEXAnimator store_screen_transition_on;
		DORNEMEXAnimator store_screen_transition_off;
		/// <summary>
		/// True only after update_store has found at least one product and initialized the menu;
		/// every menu call is guarded by it because Initialize runs only in that case.
		/// </summary>
		bool m_has_store_items;

		/// <summary>
		/// Real elements come first, each with a payload equal to its index in m_store_items,
		/// followed by blank padding elements.
		/// </summary>
		List<MachStoreMenuDataElement> m_store_menu_data_list = new List<MachStoreMenuDataElement>();
		List<STORE_ITEM> m_store_items = new List<STORE_ITEM>();
		
		public class STORE_ITEM
		{
			public Sprite store_image;
			public string store_title;
			public string store_info;
			public string store_price;
			public MarketplaceProductPlatformId product_platform_id;
		}

		void set_store_data(int store_idx)
		{
			// Out-of-range indices are ignored and the previous text stays, including the -1
			// payload of blank elements and the -1 returned when there are no items.
			if(store_idx >= 0 && store_idx < m_store_items.Count)
			{
				m_cur_store_title.text = m_store_items[store_idx].store_title;
				m_cur_store_info.text = m_store_items[store_idx].store_info;
				m_cur_store_price.text = m_store_items[store_idx].store_price;
				// New text starts scrolled back to its top.
				m_store_text_scroller.ResetPos();
			}
		}

		void select_left()
		{
			if(m_has_store_items)
				m_menu.SelectLeft();
		}

		void select_right()
		{
			if (m_has_store_items)
				m_menu.SelectRight();
		}

		IEnumerator scroll_store_text_down()
		{
			m_store_text_scroller.ScrollDown();
			yield break;
		}

		IEnumerator scroll_store_text_up()
		{
			m_store_text_scroller.ScrollUp();
			yield break;
		}

		int get_selected_payload()
		{
			if(m_has_store_items)
				return m_menu.GetSelectedPayload<int>();
			// -1 means no selection; set_store_data and select_store_item both reject it by their
			// range checks.
			return -1;
		}

		IEnumerator select_store_item()
		{
			if (m_has_store_items)
			{
				int selected_item = get_selected_payload();
				if (selected_item >= 0 && selected_item < m_store_items.Count)
				{
					STORE_ITEM selected_elem = m_store_items[selected_item];
					// The action completes only after the marketplace product page coroutine
					// finishes.
					yield return PlatformProxy.platformUserFeatures.GetMarketplace().ViewProductPage(selected_elem.product_platform_id);
					yield break;
				}
			}
			else
			{
				yield break;
			}
		}

		MachStoreMenuDataElement make_data_element(string title, Sprite store_pic, int payload)
		{
			// The element id is the payload as a string, so ids run "0", "1", and so on, which is
			// what initial_focus in update_store relies on.
			MachStoreMenuDataElement element = new MachStoreMenuDataElement(payload.ToString(), title, store_pic, true, true, true);
			element.SetPayload(payload);
			return element;
		}

		MachStoreMenuDataElement make_blank_data_element()
		{
			// Blank padding: empty id and title, no image, and payload -1 so it never maps to a
			// store item.
			MachStoreMenuDataElement element = new MachStoreMenuDataElement(string.Empty, string.Empty, null, false, false, true);
			element.SetPayload(-1);
			return element;
		}

		IEnumerator show_button_pop_out_bar(bool show)
		{
			if(show)
				yield return m_button_prompt_pop_out_bar.Anim_ShowButtonPromptBar();
			else
				yield return m_button_prompt_pop_out_bar.Anim_HideButtonPromptBar();
		}

		protected override IEnumerator mach_transition_on()
		{
			// With no products the selected payload is -1, so the text fields are left unchanged.
			set_store_data(get_selected_payload());
			m_store_button_prompt.SetButtonPromptText("View on the " + PlatformProxy.platformUserFeatures.GetMarketplace().GetMarketplaceName() + "  >");
			m_anim_system.PlayDecoration(store_screen_transition_on);
			// The menu and the button bar animate only when there are items to show.
			if (m_has_store_items)
			{
				yield return m_menu.TransitionOn();
				yield return show_button_pop_out_bar(true);
			}
		}

		protected override IEnumerator mach_transition_off()
		{
			// Runs in the reverse order of transition on: the bar hides, the menu leaves, and then
			// the screen transition plays and is waited on.
			if (m_has_store_items)
			{
				yield return show_button_pop_out_bar(false);
				yield return m_menu.TransitionOff();
			}
			yield return m_anim_system.PlayTransition(store_screen_transition_off, false);
		}
		
		IEnumerator on_interact()
		{
			// The menu and button bar interaction animations run side by side, and the action
			// finishes when the parallel coroutine does.
			List<IEnumerator> seq_list = new List<IEnumerator>();
			seq_list.Add(m_menu.Interact());
			seq_list.Add(m_button_prompt_pop_out_bar.OnInteract());
			yield return ParallelCoroutine.StartCoroutine(seq_list);
		}

		void update_store()
		{
			MarketplaceProduct[] products = PlatformProxy.platformUserFeatures.GetMarketplace().GetProducts();
			m_store_menu_data_list.Clear();
			m_store_items.Clear();

			for (int i = 0; i < products.Length; i++)
			{
				STORE_ITEM item = new STORE_ITEM();

				// Wraps the product texture in a sprite that covers the whole image, with a
				// centred pivot; products without an image get a null sprite.
				if (products[i].image != null)
					item.store_image = Sprite.Create(products[i].image, new Rect(0, 0, products[i].image.width, products[i].image.height), new Vector2(0.5f, 0.5f));
				else
					item.store_image = null;

				item.store_title = products[i].name;
				item.store_info	= products[i].description;
				item.store_price = products[i].price;
				item.product_platform_id = products[i].id;

				m_store_items.Add(item);
				m_store_menu_data_list.Add(make_data_element(products[i].name, item.store_image, i));
			}

			// Pads with blanks so the menu has at least its visible number of slots. Example: 2
			// products with a visible size of 5 add 3 blanks, while 7 products add none.
			if(m_store_menu_data_list.Count < m_menu.GetVisibleListSize())
			{
				int num_blanks_to_add = m_menu.GetVisibleListSize() - m_store_menu_data_list.Count;
				for(int i = 0; i < num_blanks_to_add; i++)
				{
					m_store_menu_data_list.Add(make_blank_data_element());
				}
			}

			// Matches the id of the first real element, because ids are payload strings.
			string initial_focus = "0";

			// Fills in the text for the first product; does nothing when there are no products.
			set_store_data(0);
			// The menu is initialized only when there are products, so an all-blank list is never
			// handed to it.
			if (products.Length > 0)
			{
				m_menu.Initialize(m_store_menu_data_list, m_visual_els, initial_focus, m_anim_system);
				m_has_store_items = true;
			}
			else
			{
				m_has_store_items = false;
			}
			m_store_text_scroller.Initialize(m_anim_system);
		}

		protected override void mach_init()
		{
			m_has_store_items = false;

			m_msg_handler_registry.RegisterAction("OnInteract", on_interact);

			m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
			m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterImmediateAction<int>("SetStoreData", set_store_data);
			m_msg_handler_registry.RegisterRequest<int>("GetSelectedPayload", get_selected_payload);
			m_msg_handler_registry.RegisterAction("SelectStoreItem", select_store_item);
			m_msg_handler_registry.RegisterAction("ScrollStoreTextDown", scroll_store_text_down);
			m_msg_handler_registry.RegisterAction("ScrollStoreTextUp", scroll_store_text_up);
			update_store();

			// Both transitions use the same screen animator with different state names.
			store_screen_transition_on = new DORNEMEXAnimator(m_screen_animator, "MachNews_TransitionOn", false);
			store_screen_transition_off = new DORNEMEXAnimator(m_screen_animator, "MachNews_TransitionOff", false);
		}
	}

	public class Common_StoreReturn : DORNEMEX.UI.MachUI.HandlerReturn
	{
		public enum STATE
		{
			NONE
		}
		public STATE next_state;

		public Common_StoreReturn(DORNEMEX.UI.MachUI.HandlerAction action_to_exit) : base(action_to_exit) { }
	}

	public class Common_StoreHandler : DORNEMEX.UI.MachUI.AMachScreenHandler<Common_StoreReturn>
	{
		public Common_StoreHandler()
			: base(typeof(Common_Store).ToString(), DORNEMEX.UI.MachUI.HandlerAction.HA_PRESENT)
		{
		}

		protected override IEnumerator mach_update()
		{
			bool should_exit = false;
			// Scroll input is read directly from player 0's controls rather than from
			// m_input_state.
			DORNEMEX.Input.IPlayerControls pc = DORNEMEX.InputSys.Global().GetPlayerControls(0);

			//exit if there is nothing to put on the screen
			if (PlatformProxy.platformUserFeatures.GetMarketplace().GetProducts().Length <= 0)
			{
				// With no products the loop below never runs, and the transition off does not wait
				// for a next screen.
				SetReturnValue(new Common_StoreReturn(DORNEMEX.UI.MachUI.HandlerAction.HA_UNPRESENT));
				m_trans_off_waits_for_next_screen = false;
				should_exit = true;
			}

			while (!should_exit)
			{
				bool did_yield = false;

				//for both menu types UP and DOWN are just really ways to scroll text
				//by adding the button press here instead of in the input system movement and defines all remain valid
				//and scrolling can easily be added to another key on a menu by menu basis
				if (pc.ButtonDown(DORNEMEX.Input.GameDigitalControlType.UI_SCROLL_DOWN))
				{
					// did_yield is passed by reference to update_yield, and the frame-ending yield
					// at the bottom runs only while it stays false.
					yield return update_yield(m_screen.DoAction("ScrollStoreTextDown"), ref did_yield);
				}
				else if (pc.ButtonDown(DORNEMEX.Input.GameDigitalControlType.UI_SCROLL_UP))
				{
					yield return update_yield(m_screen.DoAction("ScrollStoreTextUp"), ref did_yield);
				}

				// Listen for input 
				if (m_input_state.ACCEPT_BTN)
				{
					// This chain is separate from the scroll chain above, so one pass can both
					// scroll and act. The interact animation completes before the product page
					// opens.
					DORNEMEX.AudioSystem.DORNEMEXAudio.PlayUISound(DORNEMEX.AudioSystem.UISound.Action);
					yield return m_screen.DoAction("OnInteract");
					yield return update_yield(m_screen.DoAction("SelectStoreItem"), ref did_yield);
				}
				else if (m_input_state.CANCEL_BTN)
				{
					// Back exits without waiting for a next screen.
					SetReturnValue(new Common_StoreReturn(DORNEMEX.UI.MachUI.HandlerAction.HA_BACK));
					m_trans_off_waits_for_next_screen = false;
					should_exit = true;
				}
				else if (m_input_state.RIGHT)
				{
					m_screen.DoImmediateAction("SelectRight");
					// Refreshes the details after the move; if the new selection's payload is -1,
					// the previous product's text stays.
					display_store_items();
				}
				else if (m_input_state.LEFT)
				{
					m_screen.DoImmediateAction("SelectLeft");
					display_store_items();
				}
				if (!did_yield) yield return null;
			}
		}

		public override Common_StoreReturn GetExitValue()
		{
			return new Common_StoreReturn(DORNEMEX.UI.MachUI.HandlerAction.HA_EXIT);
		}

		private void display_store_items()
		{
			// Round trip through the screen: reads the selected payload, which is a store item
			// index or -1, and asks the screen to show that item's text.
			int old_idx = m_screen.GetValue<int>("GetSelectedPayload");
			m_screen.DoImmediateAction<int>("SetStoreData", old_idx);
		}
	}
}
