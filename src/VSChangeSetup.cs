using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using DORNEMEX;
using DORNEMEX.GameState;

public class VSChangeSetup : MonoBehaviour
{
	private GameObject m_root;

	/// <summary>
	/// Competition mode always shows the button; otherwise it depends on the driving aids preset
	/// ordinal reaching NORMAL or higher.
	/// </summary>
	public static bool IsGarageButtonActive()
	{
		if (CompetitionMode.IsCompetitionModeEnabled())
			return true;
		
		var p = GSProxy.playerState.GetSettingsData();
	
		var dap = (int)p.drivingAidsPreset;
		return (dap >= (int)VSDrivingAids.Preset.NORMAL);
	}

	void update_state()
	{
		var active = IsGarageButtonActive();
		// Skips SetActive when unchanged, so the per-frame poll only touches the hierarchy on a
		// change.
		if (active == m_root.activeSelf)
			return;
		m_root.SetActive(active);
	}
	
	void Awake()
	{
		m_root = VSUtil.FindChildComponent<Transform>(this.gameObject, "Root").gameObject;
		update_state();
	}

	void Update()
	{
		update_state();
	}
};
