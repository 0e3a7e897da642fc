/*
 * On enable, shows the viewport focus car's qualifying place as an ordinal, falling back to the
 * racing car count, the last place, when no valid result exists.
 */
using UnityEngine;
using TMPro;

// Think: start-of-session information about the stage before it starts

public class VSStartingPosition : MonoBehaviour, IVisualRequiringViewport
{
	void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) { m_viewport_idx = viewport_idx; }

	TextMeshProUGUI m_pos;
	int m_viewport_idx;

	void Awake()
	{
		m_pos = transform.GetComponent<TextMeshProUGUI>();
	}

	void OnEnable()
	{
      	int playerCar = DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx);
	    PhysType.DetailedQualifyResult r;
	    PhysDLL.QMGetQualifyResult(out r, playerCar);

	    int digit = 0;
	    if(r.is_valid) {
		    digit = r.place;
	    } else {
	      digit = CarList.GetGlobal().GetRacingCarCount();
	    }

	    m_pos.text = VSUtil.FormatOrdinal(digit);
	}
}
