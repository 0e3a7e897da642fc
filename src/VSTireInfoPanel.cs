using UnityEngine;
using UnityEngine.Timeline;
using TMPro;

// Top-right of Primary Viewport
// Visible at all times during a Race/Exhibition. Continually updates with tire-related info about the player's car.

public class VSTireInfoPanel : MonoBehaviour, IVisualRequiringViewport
{
	/// <summary>
	/// Tire wear and inner, middle and outer temperatures for the four wheels of the focus car.
	/// </summary>
	void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) { m_viewport_idx = viewport_idx; }

	class WheelInfo
	{
		public TextMeshProUGUI wear;
		public TextMeshProUGUI temp_in;
		public TextMeshProUGUI temp_mid;
		public TextMeshProUGUI temp_out;
	}
  	WheelInfo[] m_wheel;

  	int m_viewport_idx;

  	bool m_disable_tirewear_display;

	WheelInfo[] make_wheelinfo()
	{
		// Index order is [LF,RF,LR,RR]
		string[] wear_names = { "LF_WearText",	"RF_WearText",	"LR_WearText",	"RR_WearText" };
		string[] in_names	= { "LF_TireTempIn","RF_TireTempIn","LR_TireTempIn","RR_TireTempIn" };
		string[] mid_names	= { "LF_TireTempMid","RF_TireTempMid","LR_TireTempMid","RR_TireTempMid" };
		string[] out_names	= { "LF_TireTempOut","RF_TireTempOut","LR_TireTempOut","RR_TireTempOut" };

		// The loop in Update indexes m_wheel by tire_status position, so that array must not
		// exceed these four entries.
		WheelInfo[] ret = new WheelInfo[4];

		for(int i = 0; i < 4; ++i)
		{
			ret[i] = new WheelInfo();
			ret[i].wear 	= VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, wear_names[i]);
			ret[i].temp_in  = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, in_names[i]);
			ret[i].temp_mid = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, mid_names[i]);
			ret[i].temp_out = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, out_names[i]);
		}

		return ret;
	}

	void Awake()
	{
		m_wheel = make_wheelinfo();
		// Runs only once, in Awake, because the lookup is slow; the result holds for the whole
		// session.
		m_disable_tirewear_display = !SlowlyCalculateWhetherPlayerCanPit();
	}

	string get_tirewear_text(float wear)
	{
		if(m_disable_tirewear_display)
		{
			// Wear is hidden on tracks where pitting is not allowed.
			return "- -";
		}
		else
		{
			// Percent format with no decimals, e.g. 0.7 shows as "70%" (exact spacing follows the
			// current culture).
			return string.Format("{0:p0}", wear);
		}
	}

	void Update()
	{
	    PhysType.LCarComponentStatus cs;
	    PhysDLL.LMPhysicsGetCarComponentStatus(out cs, DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx));
	    for(int t = 0; t < cs.tire_status.Length; ++t)
	    {
    		// 0.7f means 70% tire wear.
      		// The wear result from the DLL is a multiplier, which is why it starts at 1.0 and shrinks down, like 0.7

      		m_wheel[t].wear.text = get_tirewear_text(cs.tire_status[t].wear);

    		// Temperatures are rounded to whole numbers with a degree sign, e.g. 201.6 shows as
    		// "202°".
    		m_wheel[t].temp_in.text 	= string.Format("{0:n0}°", cs.tire_status[t].inner_temp);
		    m_wheel[t].temp_mid.text 	= string.Format("{0:n0}°", cs.tire_status[t].middle_temp);
		    m_wheel[t].temp_out.text 	= string.Format("{0:n0}°", cs.tire_status[t].outer_temp);
	    }
	}

	void NotifySlideOutComplete()
	{
	}

	public static bool SlowlyCalculateWhetherPlayerCanPit()
	{
		IValueTable e_tbl = DORNEMEXProviderManager.GetGlobal().CreateTrackInfoValueTable("AI"); // VERY SLOW!!!
	    // A table without a can_pit entry counts as pitting allowed.
	    if(!e_tbl.HasValue("can_pit")) { return true; } // just defaults to true. should never happen

	    return e_tbl.GetBool("can_pit");
	}
}
