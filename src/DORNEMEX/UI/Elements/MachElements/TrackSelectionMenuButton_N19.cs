/*
 * Shows a track entry in a selection list, with its selected look driven by an overlapping-button
 * animation system rather than a local flag. SetData reads the current selection back from that
 * system, so binding new data keeps the selection. Interaction is forwarded to the same system as
 * a coroutine. The list drives the entry through SetData, OnSelected, OnDeselected and
 * OnInteracted.
 */
namespace DORNEMEX.UI.Elements.MachElements {
  using System.Collections;
  using System.Collections.Generic;
  using TMPro;

  using UI = UnityEngine.UI;
  using UnityEngine;

  public class TrackSelectionMenuButton_N19 : AMachVisual, IMachListable<IMachMenuButtonDisplayable> {

    [SerializeField]
    TextMeshProUGUI m_title;

    [SerializeField]
    OverlapingButtonAnimationSystem m_overlaping_button_anim_sys;

    IMachMenuButtonDisplayable m_data;

    void set_state_to_regular(bool instant) {
      m_overlaping_button_anim_sys.SetSelected(false, instant);
    }

    void set_state_to_disabled(bool instant) {
      m_overlaping_button_anim_sys.SetSelected(false, instant);
    }

    void set_state_to_selected(bool instant) {
      m_overlaping_button_anim_sys.SetSelected(true, instant);
    }

    /// <summary>
    /// Deselection by the list animates (instant is false), while SetData snaps straight to regular
    /// or disabled.
    /// </summary>
    void set_state_to_deselected() {
      if (!m_data.IsEnabled()) {
        set_state_to_disabled(false);
      }
      else {
        set_state_to_regular(false);
      }
    }

    void Start() {
      m_overlaping_button_anim_sys.Init();
    }

    #region implement listable
		void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data) {
			this.m_data = (IMachMenuButtonDisplayable)data;
			if (this.m_data.IsEnabled()) {
				m_title.text = m_data.GetLabel();
        // A selected entry animates back to selected on rebinding, while unselected and disabled
        // entries snap instantly and take their look at once.
        if (this.m_overlaping_button_anim_sys.GetSelected()) {
          set_state_to_selected(false);
        }
        else {
          set_state_to_regular(true);
        }
      }
      else {
        set_state_to_disabled(true);
      }
      this.gameObject.SetActive(this.m_data.IsVisible());
		}

		void IMachListable<IMachMenuButtonDisplayable>.OnSelected() {
      set_state_to_selected(false);
		}

		IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted() {
      // Waits on the animation system's interaction coroutine, so the list's interaction yields
      // until it ends.
      yield return m_overlaping_button_anim_sys.OnInteracted(); 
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
