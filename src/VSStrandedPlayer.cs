/*
 * Shows the first child only after the focus car has been flagged stranded for more than 8 seconds
 * in a row.
 */
using UnityEngine;

public class VSStrandedPlayer : MonoBehaviour, IVisualRequiringViewport
{
	void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) { m_viewport_idx = viewport_idx; }


	float m_wait;
	int m_viewport_idx;

	void set_active(bool b)
	{
		transform.GetChild(0).gameObject.SetActive(b);
	}

	void Start()
	{
		set_active(false);
	}

	void Update()
  	{
	    PhysType.LCarStats s = DORNEMEXGameMaster.GetGlobal().GetFocusCarStats(m_viewport_idx);
	    bool stranded = (0 != (s.driver_status & PhysType.DriverStatus.DRIVERSTATUS_PLAYER_STRANDED));
	    // Any frame without the stranded flag resets the timer to zero.
	    if(stranded) { m_wait += Time.deltaTime; } else { m_wait = 0.0f; }

	    bool need_active = (m_wait > 8.0f); // don't show this until the player is well-and-truly stranded
	    set_active(need_active);
	}
}
