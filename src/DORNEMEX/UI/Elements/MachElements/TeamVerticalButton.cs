/*
 * Shows a team entry in a vertical list, with a title and a completion checkbox, driven by the
 * list through SetData, OnSelected and OnDeselected. The bound data supplies the title through
 * GetTitle and, through GetBool, whether the checkbox shows as completed. On each enabled SetData
 * the checkbox animator snaps to its end state. PlayCheckMark instead plays the transition through
 * the animation system stored by InitVisuals, so InitVisuals must run before it. The interface
 * queries read the bound data and need SetData first.
 */
namespace DORNEMEX.UI.Elements.MachElements {
  using System.Collections;
  using System.Collections.Generic;
  using TMPro;

  using UI = UnityEngine.UI;
  using UnityEngine;

  public class TeamVerticalButton : AMachVisual, IMachListable<IMachMenuButtonDisplayable> {

		[SerializeField]
    TextMeshProUGUI m_title;

    [SerializeField]
    private Animator m_signed_animator;

    [SerializeField]
    private Animator m_button_animator;

    private bool m_is_selected;
	private DORNEMEXAnimationSystem m_anim_sys;

    IMachMenuButtonDisplayable m_data;

    int normal_anim = Animator.StringToHash("Button_Normal");
    int highlighted_anim = Animator.StringToHash("Button_Highlighted");

    void set_state_to_regular() {
      // No Update(0) follows Play here, so the new state appears on the animator's next evaluation
      // rather than at once.
      m_button_animator.Play(normal_anim);
    }

    void set_state_to_disabled() {
      m_button_animator.Play(normal_anim);
    }

    void set_state_to_selected() {
      m_button_animator.Play(highlighted_anim);      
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

			if (this.m_data.IsEnabled()) {
        m_title.text = m_data.GetTitle();      

        // Player the checkbox
        if (m_data.GetBool()) {
            DoCheckboxCompleteAnim();
        }
        else {
            DoCheckboxNotCompletedAnim();
        }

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
			this.m_anim_sys = anim_sys;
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
		/// <summary>
		/// Plays the DisplayComplete animation and waits for it to end, for callers that want the
		/// mark drawn rather than snapped.
		/// </summary>
		public IEnumerator PlayCheckMark() {
			var transition_on = new DORNEMEXAnimator(m_signed_animator, "DisplayComplete");
			yield return this.m_anim_sys.PlayTransition(transition_on);
		}
    
    public void DoCheckboxCompleteAnim() {
      m_signed_animator.Play("Completed");
    }
    public void DoCheckboxNotCompletedAnim() {
      m_signed_animator.Play("NotCompleted");
    }
  }
}
