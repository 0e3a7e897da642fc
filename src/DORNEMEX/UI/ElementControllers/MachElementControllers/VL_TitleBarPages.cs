/*
 * Pages a vertical list: each page is a set of selectable option ids plus category ids that are
 * shown but cannot be selected. Init supplies the animation system and list controller, AddPage
 * registers pages, and StartMenu draws the dots and the current page. NextPage and PrevPage move a
 * wrapping page index, update the dots and arrow decoration, then run a sequence. That sequence
 * hides the list, swaps in the new page's items, runs the caller's refresh, and plays the show
 * animation. page_idx is shared by paging, SetStartingPage, SelectTopSelectable and
 * PageHasThisOption.
 */
using DORNEMEX.AudioSystem;
using DORNEMEX.UI.Elements;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace DORNEMEX.UI.ElementControllers.MachElementControllers {
    public class VL_TitleBarPages : MonoBehaviour {
		/// <summary>
		/// The constructor copies both arrays into new lists, so later changes to the arrays do not
		/// affect the page; a null array throws from the List constructor.
		/// </summary>
		[System.Serializable]
		public class PageDisplayInfo {
            public bool enabled;
			public string title_bar_text;
            public List<string> categories;
            public List<string> options;
            public PageDisplayInfo(bool page_enabled, string page_title, string[] page_options, string[] page_categories) {
                enabled = page_enabled;
				title_bar_text = page_title;
				options = new List<string>(page_options);
                categories = new List<string>(page_categories);
			}
		}

        [SerializeField]
        TextMeshProUGUI m_category_text;

        [SerializeField]
        Image[] m_category_dots;
        [SerializeField]
        Sprite m_filled_dot_sprite;
        [SerializeField]
        Sprite m_empty_dot_sprite;

        [SerializeField]
        Animator m_anim;
        [SerializeField]
        GameObject[] m_no_pages_objects_to_hide;

        /// <summary>
        /// Dots at index total_dots and above are deactivated: five dot images with three enabled
        /// pages leave dots 0 to 2 visible.
        /// </summary>
        void set_total_dots(int total_dots) {
            for (int a = 0; a < m_category_dots.Length; a++) {
                m_category_dots[a].gameObject.SetActive((a < total_dots));
            }
        }

		/// <summary>
		/// Only the dot at active_dot gets the filled sprite; an index beyond the array leaves
		/// every dot empty.
		/// </summary>
		void set_active_dot(int active_dot) {
            for (int a = 0; a < m_category_dots.Length; a++) {
                m_category_dots[a].sprite = (a == active_dot) ? m_filled_dot_sprite : m_empty_dot_sprite;
            }
		}

        public void set_category_title(string new_title) {
            m_category_text.text = new_title;
        }

        DORNEMEXAnimationSystem m_anim_system;
        [SerializeField]
        Animator paging_mask;
		MachBasicVerticalListController m_list_controller;
		/// <summary>
		/// Filled by AddPage; the page order here is the order used for paging and dot indices.
		/// </summary>
		List<PageDisplayInfo> m_pages = new List<PageDisplayInfo>();
		Animator m_menu_controller_anim;
		int page_idx = 0;
		
        /// <summary>
        /// Unlike the two helpers below, this one uses the controller's selectability call that
        /// does not redo bounds.
        /// </summary>
        void set_as_hidden_without_adjusting_window(string id) {
            m_list_controller.SetIsEnabledById(id, false);
            m_list_controller.SetIsSelectableByIdWithoutRedoingBounds(id, false);
            m_list_controller.SetIsVisibleById(id, false);
        }

        void set_as_visible_but_not_selectable(string id) {
            m_list_controller.SetIsEnabledById(id, true);
            m_list_controller.SetIsSelectableById(id, false);
            m_list_controller.SetIsVisibleById(id, true);
        }

        void set_as_visible(string id) {
            m_list_controller.SetIsEnabledById(id, true);
            m_list_controller.SetIsSelectableById(id, true);
            m_list_controller.SetIsVisibleById(id, true);
        }

        /// <summary>
        /// The item named by except_this is skipped so the currently selected entry is never
        /// disabled.
        /// </summary>
        void hide_list(List<string> list_options, string except_this) {
		    for (int a = 0; a < list_options.Count; a++) {
		    	if (list_options[a] != except_this) {
                    set_as_hidden_without_adjusting_window(list_options[a]);
				}
			}
		}

        // if the command failed we'll choose the first page
        void select_top_selectable(List<string> selectable_list_options)
        {
            int index = 0;
            for (int a = 0; a < selectable_list_options.Count; a++)
            {
                if (m_list_controller.GetIsSelectableById(selectable_list_options[a]))
                {
                    index = a;
                    break;
                }
            }
            set_as_visible(selectable_list_options[index]);
            m_list_controller.SetSelectedById(selectable_list_options[index]);
        }
        /// <summary>
        /// Selection moves to the first selectable option before anything is hidden, and that item
        /// is passed as the exception, so the selected entry stays enabled throughout. An empty
        /// options list throws.
        /// </summary>
        void show_list(List<string> selectable_list_options, List<string> category_list_options) {
            int index = 0;
            for (int a = 0; a < selectable_list_options.Count; a++) {
                if (m_list_controller.GetIsSelectableById(selectable_list_options[a])) {
                    index = a;
                    break;
                }
            }
            set_as_visible(selectable_list_options[index]);
            m_list_controller.SetSelectedById(selectable_list_options[index]);

			// This also hides this page's own items; the loops below turn them back on.
			hide_all_categories(selectable_list_options[index]);

            for (int a = 0; a < selectable_list_options.Count; a++) {
                set_as_visible(selectable_list_options[a]);
            }

            // Categories become visible but not selectable, so navigation passes over them.
            for (int b = 0; b < category_list_options.Count; b++) {
				set_as_visible_but_not_selectable(category_list_options[b]);
			}
		
			// reset our defaults her to the first options, in case it has already been scrolled.
			m_list_controller.ResetListsPosition(selectable_list_options[0]);
		}

		void hide_all_categories(string except_this) {
            for (int a = 0; a < m_pages.Count; a++) {
                hide_list(m_pages[a].options, except_this);
                hide_list(m_pages[a].categories, except_this);
            }
		}

		void hide_page(string anim_name) {
			DORNEMEXAnimator new_anim = new DORNEMEXAnimator(m_menu_controller_anim, anim_name, false);
			m_anim_system.PlayDecoration(new_anim);
		}

		/// <summary>
		/// The page_idx parameter shadows the field. In the sequence, HideAll plays first, the list
		/// contents are swapped while hidden, then the caller's refresh runs before the show
		/// animation.
		/// </summary>
		void show_one_category(int page_idx, string anim_name, Action refresh_choices) {
			bool block = false;
			DORNEMEXAnimator show_page_anim = new DORNEMEXAnimator(m_menu_controller_anim, anim_name, block);
			DORNEMEXAnimator hide_page_anim = new DORNEMEXAnimator(m_menu_controller_anim, "HideAll", block);
			DORNEMEXAnimSequence anim_sequence = new DORNEMEXAnimSequence(new List<IAnimatableSequenceBlock> {
				new DORNEMEXAnimSequenceAnimator(hide_page_anim, false),
				new DORNEMEXAnimSequenceAction(() => { show_category(page_idx); }),
				new DORNEMEXAnimSequenceAction(refresh_choices),
				new DORNEMEXAnimSequenceAnimator(show_page_anim, true)
			}, block);
			m_anim_system.PlayDecoration(anim_sequence);
		}

		void show_category(int page_idx) {
			set_category_title(m_pages[page_idx].title_bar_text);
            show_list(m_pages[page_idx].options, m_pages[page_idx].categories);
		}

		void decrement_animation() {
			DORNEMEXAnimator anim = new DORNEMEXAnimator(m_anim, "PageDecreaseDecoration", false);
			m_anim_system.PlayDecoration(anim);
		}

		void increment_animation() {
			DORNEMEXAnimator anim = new DORNEMEXAnimator(m_anim, "PageIncreaseDecoration", false);
			m_anim_system.PlayDecoration(anim);
		}

   		public void Init(DORNEMEXAnimationSystem anim_sys, MachBasicVerticalListController our_list_controller) {
			m_anim_system = anim_sys;
			m_list_controller = our_list_controller;
			m_menu_controller_anim = m_list_controller.gameObject.GetComponent<Animator>();
			if (paging_mask != null) {
				DORNEMEXAnimator setup_anim = new DORNEMEXAnimator(paging_mask, "VL_Masker_Normal", false);
				m_anim_system.PlayDecoration(setup_anim);
			}
		}

		public void AddPage(PageDisplayInfo page_info) {
			m_pages.Add(page_info);
		}

        /// <summary>
        /// Counts only enabled pages; the dot count and the paging threshold both use this value.
        /// </summary>
        int active_page_count() {
            int number_of_pages = 0;
            for (int a = 0; a < m_pages.Count; a++) {
                if (m_pages[a].enabled) {
                    number_of_pages++;
                }
            }
            return number_of_pages;
        }

		/// <summary>
		/// Does nothing with zero or one enabled pages. The mask first switches to its clipping
		/// animation, then reveals after the index changes.
		/// </summary>
		public void NextPage(Action update_choices) {
            if (active_page_count() > 1) {
                AudioSystem.DORNEMEXAudio.PlayUISound(UISound.PageFlipRight);
                if (paging_mask != null) {
                    DORNEMEXAnimator clip_to_anim = new DORNEMEXAnimator(paging_mask, "VL_Masker_NormalToClip", false);
                    m_anim_system.PlayDecoration(clip_to_anim);
                }

                page_idx++;
                // Wrapping uses the full page count: with three pages, index 2 advances to 0.
                if (page_idx >= m_pages.Count) {
                    page_idx = 0;
                }
                set_active_dot(page_idx);

                increment_animation();
                if (paging_mask != null) {
                    DORNEMEXAnimator anim = new DORNEMEXAnimator(paging_mask, "VL_Masker_Reveal", false);
                    m_anim_system.PlayDecoration(anim);
                }
                show_one_category(page_idx, "ShowPageRight", update_choices);
            }
		}

		/// <summary>
		/// Mirrors NextPage with the left-hand sound, decoration and show animation.
		/// </summary>
		public void PrevPage(Action update_choices) {
            if (active_page_count() > 1) {
                AudioSystem.DORNEMEXAudio.PlayUISound(UISound.PageFlipLeft);
                if (paging_mask != null) {
                    DORNEMEXAnimator clip_to_anim = new DORNEMEXAnimator(paging_mask, "VL_Masker_NormalToClip", false);
                    m_anim_system.PlayDecoration(clip_to_anim);
                }

                page_idx--;
                // With three pages, index 0 steps back to 2.
                if (page_idx < 0) {
                    page_idx = m_pages.Count - 1;
                }
                set_active_dot(page_idx);

                decrement_animation();
                if (paging_mask != null) {
                    DORNEMEXAnimator anim = new DORNEMEXAnimator(paging_mask, "VL_Masker_Reveal", false);
                    m_anim_system.PlayDecoration(anim);
                }
                show_one_category(page_idx, "ShowPageLeft", update_choices);
			}
		}

		public int GetPage() {
			return page_idx;
		}

        /// <summary>
        /// Not range-checked; call before StartMenu so the dots and the list start on the same
        /// page.
        /// </summary>
        public void SetStartingPage(int page)
        {
            page_idx = page;
        }

        public void SelectTopSelectable()
        {
            // Needs at least one page and a valid page_idx.
            select_top_selectable(m_pages[page_idx].options);
        }

        /// <summary>
        /// Requires Init and at least one AddPage first, because show_category indexes m_pages and
        /// uses the list controller.
        /// </summary>
        public void StartMenu() {
            set_total_dots(active_page_count());
            set_active_dot(page_idx);
            show_category(page_idx);
            // With one or no enabled page, the paging-only objects are hidden, matching NextPage
            // and PrevPage doing nothing.
            if (active_page_count() <= 1)
            {
                for (int i = 0; i < m_no_pages_objects_to_hide.Length; ++i)
                    m_no_pages_objects_to_hide[i].SetActive(false);
            }
        }

        /// <summary>
        /// With no pages registered, every name counts as present; otherwise this is an exact
        /// string match against the current page's options only.
        /// </summary>
        public bool PageHasThisOption(string option_name)
        {
            if (m_pages.Count == 0)
                return true;
            for (int a = 0; a < m_pages[page_idx].options.Count; a++)
            {
                if (m_pages[page_idx].options[a] == option_name)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
