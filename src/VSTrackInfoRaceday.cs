using UnityEngine;
using UnityEngine.UI;
using TMPro;

// Bottom-left of Primary Viewport
// Visible at all times during a Race/Exhibition. Continually updates with track-related info.

public class VSTrackInfoRaceday : MonoBehaviour
{
	Image m_track_logo;

	/// <summary>
	/// The logo is set once; the event's track is not expected to change while this panel lives.
	/// </summary>
	void Awake()
	{
		m_track_logo = VSUtil.FindChildComponent<Image>(gameObject, "TrackLogo");
		m_track_logo.sprite = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.logoTexture;
	}

	void Update()
	{
	}
}
