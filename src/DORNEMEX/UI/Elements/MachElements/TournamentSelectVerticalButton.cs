/*
 * Shows a tournament series entry in a vertical list. When the data has an image, it shows the
 * logo, title and remaining time; otherwise it shows an inactive panel with empty texts. Selection
 * is tracked in m_is_selected and whether the entry has a series in is_active, and both feed
 * set_logo_style, which every state change ends by calling. The logo is in full colour only when
 * the entry is both selected and active; otherwise it uses the grayscale material.
 */
namespace DORNEMEX.UI.Elements.MachElements {
  using System.Collections;
  using System.Collections.Generic;

  using TMPro;

  using UI = UnityEngine.UI;
  using UnityEngine;
  using UnityEngine.UI;

  public class TournamentSelectVerticalButton : AMachVisual, IMachListable<IMachMenuButtonDisplayable> {
    [SerializeField]
    private TextMeshProUGUI m_series_title;

    [SerializeField]
    private TextMeshProUGUI m_minutes_left;

    [SerializeField]
    private Image m_series_logo;

    [SerializeField]
    private GameObject m_active_display;

    [SerializeField]
    private GameObject m_inactive_display;

    private bool m_is_selected;

    /// <summary>
    /// Set only in the enabled branch of SetData; a disabled entry keeps the value from the
    /// previous data.
    /// </summary>
    private bool is_active;

    IMachMenuButtonDisplayable m_data;

    void set_state_to_regular() {
      set_logo_style();
    }

    void set_state_to_disabled() {
      set_logo_style();
    }

    void set_state_to_selected() {
      m_is_selected = true;
      set_logo_style();
    }

    void set_state_to_deselected() {
      if (!m_data.IsEnabled()) {
        set_state_to_disabled();
      } else {
        set_state_to_regular();
      }
      m_is_selected = false;
      // Called again after the flag is cleared, because the regular or disabled call above still
      // saw the entry as selected and drew it at full alpha.
      set_logo_style();
    }

    private void set_logo_style() {
      m_series_logo.material = (m_is_selected && this.is_active) ? null : MachStyleSupplier.grayscaleUIMaterial;
      Color new_color = m_series_logo.color;
      // Alpha is 1 when selected and 0.4 otherwise, whether or not the entry is active.
      new_color.a = m_is_selected ? 1.0f : 0.4f;
      m_series_logo.color = new_color;
    }

    #region implement listable
      void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data) {
        this.m_data = (IMachMenuButtonDisplayable)data;

        if (this.m_data.IsEnabled()) {
          if (this.m_data.GetImage() != null) {
            this.m_series_logo.gameObject.SetActive(true);
            this.m_active_display.SetActive(true);
            this.m_inactive_display.SetActive(false);
            this.m_series_logo.sprite = this.m_data.GetImage();
            m_series_title.text = this.m_data.GetLabel();
            // Appends a fixed suffix to GetLabel2; for example, a label of 12 min becomes 12 min
            // remaining.
            m_minutes_left.text = this.m_data.GetLabel2() + " remaining";
            is_active = true;
          } else {
            this.m_series_logo.gameObject.SetActive(false);
            this.m_active_display.SetActive(false);
            this.m_inactive_display.SetActive(true);
            m_series_title.text = string.Empty;
            m_minutes_left.text = string.Empty;
            is_active = false;
          }

          if (this.m_is_selected) {
            set_state_to_selected();
          } else {
            set_state_to_regular();
          }
        } else {
          set_state_to_disabled();
        }

        this.gameObject.SetActive(this.m_data.IsVisible());
      }
    #endregion

    public void InitVisuals() {
      // Needs an Image component on the active display object, which is tinted with the online
      // mode colour.
      this.m_active_display.GetComponent<Image>().color = MachStyleSupplier.modeColorOnline;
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
