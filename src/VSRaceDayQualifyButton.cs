/*
 * Sets the race-day qualify button label on enable from the qualify status, adding the round
 * number only when there is more than one round.
 */
using TMPro;
using UnityEngine;

public class VSRaceDayQualifyButton : MonoBehaviour
{
	void OnEnable()
	{
		PhysType.QualifyStatus qStatus;
		PhysDLL.QMGetQualifyStatus(out qStatus);
		TextMeshProUGUI cTextMesh = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "ButtonText");

		if(qStatus.round_cnt > 1)
		{
			// current_round is zero-based, so round 1 of 3 shows "START QUALIFY 2 >".
			cTextMesh.text = "START QUALIFY " + (qStatus.current_round+1) + " >";
		}
		else
		{
			cTextMesh.text = "START QUALIFY  >";
		}
	}
}
