namespace DORNEMEX.UI.Elements.MachElements {
  using System.Collections;
  using System.Collections.Generic;

  using TMPro;

  using UI = UnityEngine.UI;
  using UnityEngine;
  using UnityEngine.UI;

  /// <summary>
  /// Shows a message tile: the sender's headshot, name and handle, the message text, an optional
  /// video panel, a relationship badge, a reply-sent banner, and an action panel for reply and
  /// watch choices. Content is rewritten from the bound data on every Update. The
  /// m_animation_running flag pauses that refresh while ShowActionOptions, HideActionOptions or
  /// PlayReplySent change the tile, so the bound data does not overwrite their results
  /// mid-animation. Selection only swaps animator states and is dropped when the tile is disabled.
  /// Of the list-control members, only SetEnabled acts; the rest do nothing or return null.
  /// </summary>
  public class TweetTile : AMachVisual, IMachListable<IMachMenuButtonDisplayable>,  IMachVListControlDisplayable {
    [SerializeField]
    private Image m_headshot;
    [SerializeField]
    private TextMeshProUGUI m_driver_name;
    [SerializeField]
    private TextMeshProUGUI m_driver_handle;
    [SerializeField]
    private TextMeshProUGUI m_message;
    [SerializeField]
    private GameObject m_text_display;
    [SerializeField]
    private GameObject m_video_display;

    [SerializeField]
    private GameObject m_reply_sent_rect;
    [SerializeField]
    private TextMeshProUGUI m_reply_sent_text;

    [SerializeField]
    private Image m_relation_background;
    [SerializeField]
    private TextMeshProUGUI m_relation_text;

    [SerializeField]
    private GameObject m_reply_actions;
    [SerializeField]
    private TextMeshProUGUI m_positive_action_text;
    [SerializeField]
    private TextMeshProUGUI m_negative_action_text;
    [SerializeField]
    private GameObject m_action_divider;
    [SerializeField]
    private GameObject m_watch_action;
    [SerializeField]
    private TextMeshProUGUI m_watch_text;

    [SerializeField]
    private Animator m_button_animator;
    [SerializeField]
    private Animator m_action_animator;

    /// <summary>
    /// Cached so that ShowActionOptions can still decide on the watch action when no data is bound.
    /// </summary>
    private bool m_has_video;
    /// <summary>
    /// True while an action or reply animation runs; Update skips its data refresh during that
    /// time.
    /// </summary>
    private bool m_animation_running;

    int DESELECTED_ANIM = Animator.StringToHash("Deselected");
    int SELECTED_ANIM = Animator.StringToHash("Selected");
    /// <summary>
    /// The action animations are named by string and handed to DORNEMEXAnimator, while the button
    /// states use hashes with Animator.Play.
    /// </summary>
    string SHOW_ACTIONS_ANIM = "ShowActions";
    string HIDE_ACTIONS_ANIM = "HideActions";

    IMachMenuButtonDisplayable m_data;

    private bool m_is_selected;

    void set_state_to_regular() {
      m_button_animator.Play(DESELECTED_ANIM);
      this.m_is_selected = false;
    }

    void set_state_to_selected() {
      m_button_animator.Play(SELECTED_ANIM);
      this.m_is_selected = true;
    }

    void set_state_to_disabled() {
      set_state_to_regular();
    }

    #region implementation 

    private void set_visuals_from_data(bool is_data_valid) {
      if (is_data_valid) {
        m_driver_name.text = m_data.GetTitle();
        m_driver_handle.text = m_data.GetSubHeading();
        m_headshot.sprite = m_data.GetImage();
        m_message.text = m_data.GetLabel();
        // GetBool marks a video, and GetBool2 marks that a reply is still open: the sent banner
        // shows only when GetBool2 is false. The message panel shows only when the label is
        // non-empty.
        m_has_video = m_data.GetBool();
        m_text_display.SetActive(!string.IsNullOrEmpty(m_data.GetLabel()));
        m_video_display.SetActive(m_has_video);

        m_reply_sent_rect.SetActive(!m_data.GetBool2());
        // Appends SENT to GetLabel2, so a label of THANKS becomes THANKS SENT.
        m_reply_sent_text.text = m_data.GetLabel2() + " SENT";

        set_relationship(m_data.GetInt());
      }
      else {
        m_driver_name.text = string.Empty;
        m_driver_handle.text = string.Empty;
        m_headshot.sprite = null;
        m_message.text = string.Empty;
        // With no data, the headshot object is hidden and the text panel is left active with empty
        // text.
        m_headshot.gameObject.SetActive(false);
        m_text_display.SetActive(true);
        m_video_display.SetActive(false);

        m_reply_sent_rect.SetActive(false);
      }
    }

    #endregion

    private void OnAwake() {
      set_state_to_regular();
    }

    void Update() {
      if (!m_animation_running) {
        var is_data_valid = m_data != null;
        set_visuals_from_data(is_data_valid);
      }
    }

    private void set_relationship(int relationship_score) {
      // Both the background colour and the state name come from the style supplier for the same
      // score.
      m_relation_background.color = MachStyleSupplier.relationStateColor(relationship_score);
      m_relation_text.text = MachStyleSupplier.relationStateName(relationship_score);
    }

    #region animatable
      public IEnumerator ShowActionOptions(string postiveText, string negativeText, bool alreadyViewed) {
        m_animation_running = true;

        // Replies show only when there is a positive text. The divider shows only when both the
        // replies and the watch action are visible, and the watch action shows only with a video.
        bool show_replies = !string.IsNullOrEmpty(postiveText);
        m_reply_actions.SetActive(show_replies);
        m_positive_action_text.text = postiveText;
        m_negative_action_text.text = negativeText;

        m_has_video = m_data != null ? m_data.GetBool() : m_has_video;

        m_action_divider.SetActive(show_replies && m_has_video);
        m_watch_action.SetActive(m_has_video);

        // The watch label depends only on alreadyViewed, not on the bound data.
        m_watch_text.text = alreadyViewed ? "Rewatch" : "Watch";

        var transition_actions_on = new DORNEMEXAnimator(m_action_animator, SHOW_ACTIONS_ANIM);
        // Waits for the show animation to finish before Update may refresh the tile again.
        yield return this.m_anim_system.PlayTransition(transition_actions_on);

        m_animation_running = false;
      }

      public IEnumerator HideActionOptions() {
        m_animation_running = true;

        var transition_actions_off = new DORNEMEXAnimator(m_action_animator, HIDE_ACTIONS_ANIM);
        // PlayDecoration starts the hide animation without waiting, so the flag is cleared at once
        // and the coroutine ends after one frame.
        m_anim_system.PlayDecoration(transition_actions_off);

        m_animation_running = false;
        yield return null;
      }


      public IEnumerator PlayReplySent(int newRelationshipScore, string replySent) {
        m_animation_running = true;

        // The fade-out lasts 0.3 seconds and the fade-in twice that, 0.6 seconds.
        float min_alpha = 0.0f;
        float max_alpha = 1.0f;
        float fadeout_speed = 0.3f;
        float fadein_speed = fadeout_speed * 2.0f;

        Color relation_text_color = m_relation_text.color;
        float time = 0.0f;
        while(time < fadeout_speed)
        {
            // Each frame moves alpha from its current value toward 0 by the fraction time /
            // fadeout_speed, so the fade speeds up as time grows; at time 0.15, the remaining
            // alpha is halved in that frame.
            relation_text_color.a = Mathf.Lerp(relation_text_color.a, min_alpha, time / fadeout_speed);
            m_relation_text.color = relation_text_color;
            time += Time.deltaTime;

            yield return null;
        }

        Color new_relation_color = MachStyleSupplier.relationStateColor(newRelationshipScore);

        // The new name and banner are set while the text is faded out, then faded back in. The
        // running flag keeps Update from restoring the old score's name from the bound data.
        m_relation_text.text = MachStyleSupplier.relationStateName(newRelationshipScore);

        m_reply_sent_text.text = replySent + " SENT";
        m_reply_sent_rect.SetActive(true);

        relation_text_color = m_relation_text.color;
        time = 0.0f;
        while(time < fadein_speed)
        {
          // The background starts blending toward the new score's colour only in this second
          // phase, using the same growing fraction as the alpha.
          m_relation_background.color = Color.Lerp(m_relation_background.color, new_relation_color, time / fadein_speed);
          relation_text_color.a = Mathf.Lerp(relation_text_color.a, max_alpha, time / fadein_speed);
          m_relation_text.color = relation_text_color;
          time += Time.deltaTime;

          yield return null;
        }

        m_animation_running = false;
      }
    #endregion

    #region implement listable
		void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data) {
			this.m_data = (IMachMenuButtonDisplayable)data;

			if (this.m_data.IsEnabled()) {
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
