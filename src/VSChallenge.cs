/*
 * Fills a challenge result screen whenever it is enabled. It chooses the success or fail body and
 * action strings from whether the current scenario's result check passes. When the app runs as a
 * game project and a current scenario exists, it also sets the header to the scenario's display
 * name and shows the icon only for sponsored packs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DORNEMEX;

public class VSChallenge : MonoBehaviour
{
	[SerializeField] private UnityEngine.UI.Image m_challenge_icon;
	[SerializeField] private TextMeshProUGUI m_header_text;
	[SerializeField] private TextMeshProUGUI m_body_text;
	[SerializeField] private TextMeshProUGUI m_primary_action_text;
	[SerializeField] private string m_challenge_success_str;
	[SerializeField] private string m_challenge_fail_str;
	[SerializeField] private string m_primary_action_success_str;
	[SerializeField] private string m_primary_action_success_with_video_str;
	[SerializeField] private string m_primary_action_fail_str;
		
	/// <summary>
	/// Returns false when the options hub has no scenario, so a missing scenario reads as a failed
	/// challenge.
	/// </summary>
	public static bool DidPassChallenge()
	{
		var pass = false;
		var scenario = DORNEMEXOptionsHub.GetGlobal().GetScenario();
		if (scenario != null)
		{
			pass = scenario.CheckResult();
		}
		return pass;
	}

	private static Sprite get_sprite( ScenarioDisplayInfo.SpriteType s )
	{
		return null;
	}

	void OnEnable()
	{
		// The result is recomputed on each enable, so reusing the panel reflects the latest
		// scenario outcome.
		var pass = DidPassChallenge();
		if ( pass )
		{
			m_body_text.text = m_challenge_success_str;
			m_primary_action_text.text = m_primary_action_success_str;
		}
		else
		{
			m_body_text.text = m_challenge_fail_str;
			m_primary_action_text.text = m_primary_action_fail_str;
		}
		
		// Outside game project mode the header text and icon keep whatever they already showed.
		if ( DORNEMEX.Globals.AppManager.AppRunModeIsGameProject() )
		{
			var myMgr = DORNEMEX.GameState.GSProxy.gameState.GetScenarioManager();
			var scen = myMgr.GetCurrentScenario();
			if ( scen != null )
			{
				// Visibility depends on the current pack, while the sprite comes from the
				// scenario's titlebar icon type.
				m_challenge_icon.gameObject.SetActive( myMgr.GetCurrentPack().isSponsored );
				m_challenge_icon.sprite = get_sprite( scen.m_display.titlebarIconType );
				m_header_text.text = scen.m_display.friendlyName;
			}
		}
	}
}
