/*
 * Shows one reply option as a list tile. A selected tile turns on its highlight and shows
 * full-opacity text; other tiles hide the highlight and show text at 0.4 opacity. The text is not
 * set in SetData but is rewritten from the bound data's title on every Update, or cleared while no
 * data is bound. Of the list-control interface members, only SetEnabled has an effect; the value,
 * arrow, title and attach-point members do nothing or return null.
 */
namespace DORNEMEX.UI.Elements.MachElements {
  using System.Collections;
  using System.Collections.Generic;
  using TMPro;

  using UI = UnityEngine.UI;
  using UnityEngine;

  public class TweetResponseTile : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMachVListControlDisplayable {
    [SerializeField]
    private TextMeshProUGUI m_response_message;

    [SerializeField]
    private GameObject m_highlight;

    IMachMenuButtonDisplayable m_data;

    private bool m_is_selected;

    void set_state_to_regular() {
      // Clearing the flag here means the disabled state, which reuses this method, also drops the
      // selection.
      m_is_selected = false;
      m_highlight.SetActive(false);
      m_response_message.alpha = 0.4f;
    }

    void set_state_to_selected() {
      m_is_selected = true;
      m_highlight.SetActive(true);
      m_response_message.alpha = 1.0f;
    }

    void set_state_to_disabled() {
      set_state_to_regular();
    }

    #region implementation 

    private void set_visuals_from_data(bool is_data_valid) {
      if (is_data_valid) {
        m_response_message.text = m_data.GetTitle();
      }
      else {
        m_response_message.text = string.Empty;
      }
    }

    #endregion

    #region monobehaviors

    private void OnAwake() {
      set_state_to_regular();
    }

    void Update() {
      // Runs every frame, so the text follows the data's title even if the title changes after
      // SetData.
      set_visuals_from_data(m_data != null);
    }

    #endregion

    #region implement listable
		void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data) {
			this.m_data = (IMachMenuButtonDisplayable)data;

			if (this.m_data.IsEnabled()) {
        // The flag survives rebinding only for enabled data; a disabled item goes through
        // set_state_to_regular and loses it.
        if (this.m_is_selected) {
          set_state_to_selected();
        }
        else {
          set_state_to_regular();
        }
      } else {
        set_state_to_disabled();
      }

      this.gameObject.SetActive(this.m_data.IsVisible());
		}

		void IMachListable<IMachMenuButtonDisplayable>.OnSelected() {
      set_state_to_selected();
		}

		IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted() {
			yield break;
		}

		void IMachListable<IMachMenuButtonDisplayable>.OnDeselected() {
      // Checks the data's enabled state, but both paths end in the unselected look.
      if (m_data.IsEnabled()) {
        set_state_to_regular();
      }
      else {
        set_state_to_disabled();
      }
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

  #region implement IMachVListControlDisplayable
    IEnumerator IMachVListControlDisplayable.Increment(bool value) {
      // Add hook for custom value 
      yield break;
    }

    IEnumerator IMachVListControlDisplayable.Decrement(bool value) {
      // Add hook for custom value 
      yield break;
    }

    void IMachVListControlDisplayable.InitVisuals(bool value1, bool value2, DORNEMEXAnimationSystem anim_system) {
      // Add hook for custom visual init
    }
    void IMachVListControlDisplayable.SetArrowStatus(bool value1, bool value2) {
      // Add hook for custom custom value
    }

		void IMachVListControlDisplayable.SetEnabled(bool enable) {
      if (enable) {
        // Both branches give the same result, since disabled maps to regular.
        set_state_to_regular();
      }
      else {
        set_state_to_disabled();
      }
		}

    void IMachVListControlDisplayable.SetTitle(string title) {
    }

    GameObject IMachVListControlDisplayable.GetAttachPoint() {
      return null;
    }
  #endregion
  }
}
