/*
 * Shows a bracket's badges, the top and bottom race times, and the player's place in the bracket
 * on a slider. Both public overloads call set_display; the one-badge form passes the same sprite
 * for top and bottom.
 */
namespace DORNEMEX.UI.Elements.MachElements {
  using TMPro;

  using UnityEngine;
  using UnityEngine.UI;

  public class TournamentPositionDisplay : MonoBehaviour {
    [SerializeField]
    private Image m_top_badge;
    [SerializeField]
    private Image m_bottom_badge;
    [SerializeField]
    private MachVerticalList_Slider m_slider;
    [SerializeField]
    private TextMeshProUGUI m_bottom_time;
    [SerializeField]
    private TextMeshProUGUI m_top_time;

    #region implementation

    private void set_display(Sprite top_badge, Sprite bottom_badge, float top_time, float bottom_time, int personal_rank, int bracket_size) {
      // A missing top badge or a negative top time hides the display and leaves the texts and
      // slider as they were.
      if (top_badge == null || top_time < 0.0f) {
        this.gameObject.SetActive(false);
        return;
      }
      this.gameObject.SetActive(true);
      m_top_badge.sprite = top_badge;
      m_bottom_badge.sprite = bottom_badge == null ? top_badge : bottom_badge;
      m_top_time.text = VSUtil.FormatRaceTime(top_time);
      // A bottom time below the top time is replaced by -1 before formatting; for example, top
      // 62.5 with bottom 61.0 passes -1.0.
      float bottom_time_to_use = top_time <= bottom_time ? bottom_time : -1.0f;
      m_bottom_time.text = VSUtil.FormatRaceTime(bottom_time_to_use);

      int min_rank = -bracket_size;
      int max_rank = 0;
      int rank_to_compare = -personal_rank; // Since the slider shows from -N to 0, this flip helps with visualizing the slider
      // With bracket_size 10 and personal_rank 3 the value is -3, which lies inside -10..0, so the
      // slider shows -3. Rank 12 gives -12 and rank -1 gives 1, and both hide the slider.
      if ((rank_to_compare >= min_rank) && (rank_to_compare <= max_rank)) {
        m_slider.gameObject.SetActive(true);
        m_slider.SetData(new MachVListSubDataElement("id", string.Empty, MachDataElementUtil.CreateControlNodes(min_rank, 0, 1), rank_to_compare.ToString()));
      }
      else {
        m_slider.gameObject.SetActive(false);
      }
    }

    #endregion 

    #region Interface
    public void SetDisplay(Sprite bracket_badge, float top_time, float bottom_time, int personal_rank, int bracket_size) {
      set_display(bracket_badge, bracket_badge, top_time, bottom_time, personal_rank, bracket_size);
    }

    public void SetDisplay(Sprite top_badge, Sprite bottom_badge, float top_time, float bottom_time, int personal_rank, int bracket_size) {
      set_display(top_badge, bottom_badge, top_time, bottom_time, personal_rank, bracket_size);
    }

    #endregion 
  }
}
