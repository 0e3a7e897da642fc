/*
 * Shows either one upcoming track, with its number, name and type, or a next-season panel in its
 * place; each setter turns one panel on and the other off. UpcomingTrackInfo carries the same
 * three values, defaulting to a count of -1 and empty strings.
 */
namespace DORNEMEX.UI.Elements.MachElements {
  using TMPro;

  using UnityEngine;
  using UnityEngine.UI;

  public class UpcomingTrackInfo {
    public int race_count;
    public string track_name;
    public string track_type;

    public UpcomingTrackInfo() {
      this.race_count = -1;
      this.track_name = string.Empty;
      this.track_type = string.Empty;
    }
    public UpcomingTrackInfo(int raceCount, string trackName, string trackType) {
      this.race_count = raceCount;
      this.track_name = trackName;
      this.track_type = trackType;
    }
  }

  public class UpcomingTrackDisplay : MonoBehaviour {
    [SerializeField]
    private GameObject m_track_display;
    [SerializeField]
    private TextMeshProUGUI m_number;
    [SerializeField]
    private TextMeshProUGUI m_track_title;
    [SerializeField]
    private TextMeshProUGUI m_track_type;
    [SerializeField]
    private GameObject m_next_season_display;

    public void SetTrackInfo(int number, string track_name, string track_type) {
      m_track_display.SetActive(true);
      m_next_season_display.SetActive(false);

      // N0 formats with group separators and no decimals in the current culture; for example, 1234
      // becomes 1,234 in en-US.
      m_number.text = number.ToString("N0");
      m_track_title.text = track_name;
      m_track_type.text = track_type;
    }

    public void SetNextSeason() {
      m_track_display.SetActive(false);
      m_next_season_display.SetActive(true);
    }
  }
}
