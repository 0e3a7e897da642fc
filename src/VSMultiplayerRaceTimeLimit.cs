/*
 * Shows a countdown of the game master's hard time limit and hides its root when no limit applies.
 * Each frame, GetTimeRemaining feeds update_active, which toggles the root, and the text is then
 * filled or cleared to match.
 */
using UnityEngine;
using TMPro;

public class VSMultiplayerRaceTimeLimit : MonoBehaviour
{
	GameObject m_root;
	TextMeshProUGUI m_time_limit_text;

	void update_active(float time_remaining)
	{
		// In splitscreen qualify the clock is handled by another visual, so this one stays hidden
		// there even with time left.
		bool should_be_active = !someone_else_is_handling_time_remaining () && time_remaining > 0f;
		if (should_be_active != m_root.activeSelf) {
			m_root.SetActive (should_be_active);
		}
	}

	void Awake()
	{
		m_root = VSUtil.FindChildComponent<Transform> (gameObject, "Root").gameObject;
		m_time_limit_text = VSUtil.FindChildComponent<TextMeshProUGUI> (gameObject, "TimeRemainingText");
	}

	void OnEnable()
	{
		update_active (GetTimeRemaining ());
	}

	void Update()
	{
		float time_remaining = GetTimeRemaining ();

		update_active (time_remaining);

		if (time_remaining > 0f) {
			m_time_limit_text.text = VSUtil.FormatTimeLimit (time_remaining);
		} else {
			m_time_limit_text.text = string.Empty;
		}
	}

	static bool someone_else_is_handling_time_remaining()
	{
		bool splitscreen = Overlay.OverlayHelper.IsSplitscreen ();
		PhysType.RaceMode race_mode = PhysDLL.GetRaceMode();

		bool is_qualify_mode = race_mode == PhysType.RaceMode.RM_QUALIFY;
		bool handled_by_qualify_visual = is_qualify_mode && splitscreen;

		return handled_by_qualify_visual;
	}

	public static float GetTimeRemaining()
	{
		float r = DORNEMEXGameMaster.GetGlobal().GetHardTimeRemaining();
		// Only values up to 120 are shown. For example, 150 returns -1, which hides the root and
		// blanks the text.
		if (r <= 120f) {
			return r;
		}
		return -1f;
	}
}
