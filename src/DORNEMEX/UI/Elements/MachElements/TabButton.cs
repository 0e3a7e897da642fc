/*
 * Shows one tab in a menu list. The list pushes data in through SetData and selection changes
 * through OnSelected and OnDeselected, and the button turns these into label text and animator
 * states. The selected flag is kept across SetData calls, so binding new data to a highlighted tab
 * keeps it highlighted. Enabled, selectable and visible queries are forwarded to the bound data,
 * so SetData must run before any of them.
 */
namespace DORNEMEX.UI.Elements.MachElements {
  using System.Collections;
  using System.Collections.Generic;

  using TMPro;

  using UnityEngine;
  using UnityEngine.UI;

  public class TabButton : AMachVisual, IMachListable<IMachMenuButtonDisplayable> {
    [SerializeField]
    private TextMeshProUGUI m_tab_selected_text;

    [SerializeField]
    private Animator m_button_animator;

    private bool m_is_selected;

    IMachMenuButtonDisplayable m_data;

    /// <summary>
    /// State names are hashed once per instance so that Play can use its int overload.
    /// </summary>
    int normal_anim = Animator.StringToHash("Button_Normal");
    int highlighted_anim = Animator.StringToHash("Button_Highlighted");

    void set_state_to_regular() {
      m_button_animator.Play(normal_anim);
      // Update(0) makes the animator apply the new state in this frame instead of on its next
      // update, so the tab does not show a frame of the old state.
      m_button_animator.Update(0.0f);
    }

    /// <summary>
    /// Disabled plays the same normal state as regular; the two differ only in which path calls
    /// them.
    /// </summary>
    void set_state_to_disabled() {
      m_button_animator.Play(normal_anim);
      m_button_animator.Update(0.0f);
    }

    void set_state_to_selected() {
      m_button_animator.Play(highlighted_anim);
      m_button_animator.Update(0.0f);
      m_is_selected = true;
    }

    void set_state_to_deselected() {
      if (!m_data.IsEnabled()) {
        set_state_to_disabled();
      }
      else {
        set_state_to_regular();
      }
      m_is_selected = false;
    }

    #region implement listable
		void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data) {
			this.m_data = (IMachMenuButtonDisplayable)data;

			// A disabled tab keeps whatever label text it had from earlier data; only its animator
			// state is reset.
			if (this.m_data.IsEnabled()) {
				this.m_tab_selected_text.text = this.m_data.GetLabel();
        this.m_tab_selected_text.color = MachStyleSupplier.tabSelectedTextColor;

        if (this.m_is_selected) {
          set_state_to_selected();
        }
        else {
          set_state_to_regular();
        }
      }
      else {
        set_state_to_disabled();
      }

      this.gameObject.SetActive(this.m_data.IsVisible());
		}
    #endregion

    public void InitVisuals(DORNEMEXAnimationSystem anim_sys) {
    }

    #region implement listable
		void IMachListable<IMachMenuButtonDisplayable>.OnSelected() {
      set_state_to_selected();
		}

		IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted() {
			yield break;
		}

		void IMachListable<IMachMenuButtonDisplayable>.OnDeselected() {
      set_state_to_deselected();
		}

		bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled() {
			return this.m_data.IsEnabled();
		}

		bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable() {
			return this.m_data.IsSelectable();
		}

		bool IMachListable<IMachMenuButtonDisplayable>.IsVisible() {
			return this.m_data.IsVisible();
		}
    #endregion
  }
}
