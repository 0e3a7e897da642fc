/*
 * Mirrors the forced track rating from the global options hub into a child text every frame,
 * showing nothing while the rating is negative.
 */
using UnityEngine;
using TMPro;
using DORNEMEX;

public class VSForcedSpeedRatingDisplay : MonoBehaviour {
    TextMeshProUGUI m_speed_rating_display;

    private void Awake() {
        m_speed_rating_display = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "SpeedRatingDisplay");
    }

    private void OnEnable() {
        // Starts blank so a stale value isn't shown before the first Update.
        m_speed_rating_display.text = "";
    }

    private void Update() {
        int rating = DORNEMEXOptionsHub.GetGlobal().GetForcedTrackRatingManager().GetRating();
        if (rating >= 0) {
            m_speed_rating_display.text = DORNEMEXOptionsHub.GetGlobal().GetForcedTrackRatingManager().GetRating().ToString();
        } else {
            m_speed_rating_display.text = "";
        }
    }
}
