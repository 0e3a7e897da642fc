/*
 * Shows a car's fuel estimate, oil temperature and damage for the car focused in one viewport,
 * refreshed every frame. Awake binds three text rows and the car diagram's images and
 * critical-damage objects by child name. Each Update reads a component status snapshot for the
 * focus car and fills the rows. The damage row cycles through radiator, engine and aero readings
 * on a timer. The same snapshot sets each diagram part's color band and turns its critical
 * animation on or off.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using DORNEMEX;

public class VSCarStatusPanel : MonoBehaviour, IVisualRequiringViewport
{
	/// <summary>
	/// Each value indexes m_row, so the order here maps to the Label1/Value1 to Label3/Value3 child
	/// pairs built in make_rows; reordering it moves the text to other rows.
	/// </summary>
	private enum RowID
	{
		EstimatedFuel,
		Damage,
		WaterTemp,
	};
	
	/// <summary>
	/// Readings the damage row cycles through; Max is the wrap point for next_damage_state and is
	/// never shown.
	/// </summary>
	private enum Damage
	{
		/// <summary>
		/// Alias for the first value, used by next_damage_state when it wraps back to the start.
		/// </summary>
		First = Radiator,

		Radiator = 0,
		Engine,
		Aero,
		Max,
	};
	
	private class Row
	{
		public TextMeshProUGUI val;
		public TextMeshProUGUI label;
	};

	struct damage_display
	{
		public Image body_front;
		public Image body_left;
		public Image body_right;
		public Image body_rear;
		public Image engine;
		public Image radiator;
		
		public GameObject body_front_critical;
		public GameObject body_left_critical;
		public GameObject body_right_critical;
		public GameObject body_rear_critical;
		
		public GameObject tire_lf_critical;
		public GameObject tire_rf_critical;
		public GameObject tire_lr_critical;
		public GameObject tire_rr_critical;
		
		public GameObject engine_critical;
		public GameObject radiator_critical;
	}

	/// <summary>
	/// Three rows from make_rows, indexed by RowID.
	/// </summary>
	private Row[] m_row;
	private damage_display m_damage_display;
	private bool m_disable_fuel_display;
	/// <summary>
	/// Starts at the default value Radiator, and OnEnable resets only the timer, so the cycle
	/// resumes where it stopped after a re-enable.
	/// </summary>
	private Damage m_dmg_state;
	/// <summary>
	/// Seconds left before the damage row moves to the next reading; counts down in Update.
	/// </summary>
	private float m_dmg_time_remain;

	[SerializeField] private Color m_damage_none;
	[SerializeField] private Color m_damage_light;
	[SerializeField] private Color m_damage_medium;
	[SerializeField] private Color m_damage_heavy;

	/// <summary>
	/// Compared from heavy down to light in get_damage_color, so these need to rise from light to
	/// heavy for every band to be reachable.
	/// </summary>
	[SerializeField] private float m_light_damage_threshold;
	[SerializeField] private float m_medium_damage_threshold;
	[SerializeField] private float m_heavy_damage_threshold;
	
	/// <summary>
	/// Checked on its own, separate from the color bands, to turn the blinking critical objects on.
	/// </summary>
	[SerializeField] private float m_critical_damage_threshold;

	int m_viewport_idx;
	void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) { m_viewport_idx = viewport_idx; }

	/// <summary>
	/// Steps Radiator to Engine to Aero, then back to Radiator once the next value reaches Max.
	/// </summary>
	private static Damage next_damage_state(Damage d)
	{
		var next_state = (int)d + 1;
		if (next_state >= (int)Damage.Max)
			return Damage.First;
		return (Damage)next_state;
	}

	private static string get_damage_label(Damage d)
	{
		switch (d)
		{
		case Damage.Radiator:
			return "Radiator:";
		case Damage.Engine:
			return "Engine:";
		case Damage.Aero:
			return "Aero:";
		};
		return string.Empty;
	}

	/// <summary>
	/// Shows the part that is still intact, not the damage. With f = 0.257, (int)25.7 truncates to
	/// 25, giving "75".
	/// </summary>
	private static string format_pct_damage(float f)
	{
		return string.Format("{0}", 100 - (int)(f * 100.0f) );
	}
	
	private static float get_wheel_damage(ref PhysType.LCarComponentStatus cs)
	{
		float wheel_dmg = (cs.damage_amount[2] + cs.damage_amount[3] + cs.damage_amount[4] + cs.damage_amount[5]);
		return wheel_dmg / 4.0f;
	}

	private static float get_aero_damage(ref PhysType.LCarComponentStatus cs)
	{
		float aero_dmg = (cs.damage_amount[6] + cs.damage_amount[7] + cs.damage_amount[8] + cs.damage_amount[9]);
		return aero_dmg / 4.0f;
	}

	/// <summary>
	/// Radiator and engine read slots 0 and 1, while aero averages slots 6 to 9, the same four
	/// slots the body panels of the diagram use.
	/// </summary>
	private static string get_damage_value(Damage d, ref PhysType.LCarComponentStatus cs)
	{
		switch (d)
		{
		case Damage.Radiator:
			return format_pct_damage(cs.damage_amount[0]);
		case Damage.Engine:
			return format_pct_damage(cs.damage_amount[1]);
		case Damage.Aero:
			float aero_dmg = get_aero_damage(ref cs);  
			return format_pct_damage(aero_dmg);
		};
		return string.Empty;
	}

	private static float get_dmg_switch_time()
	{
		return 3.0f;
	}

	private void set_val(RowID r, string s)
	{
		m_row[(int)r].val.text = s;
	}

	private void set_label(RowID r, string s)
	{
		m_row[(int)r].label.text = s;
	}
	
	/// <summary>
	/// Children must be named Label1 to Label3 and Value1 to Value3; row i uses the suffix i + 1.
	/// </summary>
	Row[] make_rows()
	{
		Row[] r = new Row[3];
		for (int i = 0; i < r.Length; i++)
		{
			r[i] = new Row();
			r[i].label = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "Label" + (i + 1));
			r[i].val = VSUtil.FindChildComponent<TextMeshProUGUI>(this.gameObject, "Value" + (i + 1));
		}
		return r;
	}

	/// <summary>
	/// Each lookup uses a fixed child name; the *Anim objects are stored as GameObjects so they can
	/// be turned on and off as a group.
	/// </summary>
	void make_damage_display()
	{
		m_damage_display.body_front = VSUtil.FindChildComponent<Image>(this.gameObject, "BodyFront");
		m_damage_display.body_left = VSUtil.FindChildComponent<Image>(this.gameObject, "BodyLeft");
		m_damage_display.body_right = VSUtil.FindChildComponent<Image>(this.gameObject, "BodyRight");
		m_damage_display.body_rear = VSUtil.FindChildComponent<Image>(this.gameObject, "BodyRear");
		m_damage_display.engine = VSUtil.FindChildComponent<Image>(this.gameObject, "Engine");
		m_damage_display.radiator = VSUtil.FindChildComponent<Image>(this.gameObject, "Radiator");
		
		m_damage_display.body_front_critical = VSUtil.FindChildComponent<Transform>(this.gameObject, "BodyFrontAnim").gameObject;
		m_damage_display.body_left_critical = VSUtil.FindChildComponent<Transform>(this.gameObject, "BodyLeftAnim").gameObject;
		m_damage_display.body_right_critical = VSUtil.FindChildComponent<Transform>(this.gameObject, "BodyRightAnim").gameObject;
		m_damage_display.body_rear_critical = VSUtil.FindChildComponent<Transform>(this.gameObject, "BodyRearAnim").gameObject;
		
		m_damage_display.tire_lf_critical = VSUtil.FindChildComponent<Transform>(this.gameObject, "TireLFAnim").gameObject;
		m_damage_display.tire_rf_critical = VSUtil.FindChildComponent<Transform>(this.gameObject, "TireRFAnim").gameObject;
		m_damage_display.tire_lr_critical = VSUtil.FindChildComponent<Transform>(this.gameObject, "TireLRAnim").gameObject;
		m_damage_display.tire_rr_critical = VSUtil.FindChildComponent<Transform>(this.gameObject, "TireRRAnim").gameObject;
		
		m_damage_display.engine_critical = VSUtil.FindChildComponent<Transform>(this.gameObject, "EngineAnim").gameObject;
		m_damage_display.radiator_critical = VSUtil.FindChildComponent<Transform>(this.gameObject, "RadiatorAnim").gameObject;
	}

	/// <summary>
	/// Picks the highest band reached, and a value equal to a threshold falls into that band. For
	/// example, with thresholds 0.2, 0.5 and 0.8, a damage of 0.6 fails the heavy check and passes
	/// the medium one.
	/// </summary>
	Color get_damage_color(float damage_val)
	{
		if (damage_val >= m_heavy_damage_threshold)
			return m_damage_heavy;
		else if (damage_val >= m_medium_damage_threshold)
			return m_damage_medium;
		else if (damage_val >= m_light_damage_threshold)
			return m_damage_light;
		else
			return m_damage_none;
	}
	
	bool is_critical(float damage_val)
	{
		return (damage_val >= m_critical_damage_threshold);
	}
	
	/// <summary>
	/// Slots 6 to 9 map to front, rear, left and right panels in that order, so left reads 8 and
	/// rear reads 7.
	/// </summary>
	void update_damage_display_colors(PhysType.LCarComponentStatus cs)
	{
		m_damage_display.body_front.color = get_damage_color(cs.damage_amount[6]);
		m_damage_display.body_left.color = get_damage_color(cs.damage_amount[8]);
		m_damage_display.body_right.color = get_damage_color(cs.damage_amount[9]);
		m_damage_display.body_rear.color = get_damage_color(cs.damage_amount[7]);
		m_damage_display.engine.color = get_damage_color(cs.damage_amount[1]);
		m_damage_display.radiator.color = get_damage_color(cs.damage_amount[0]);
	}
	
	/// <summary>
	/// Uses the same slot-to-part mapping as the colors. The four tire objects found in
	/// make_damage_display are not switched here.
	/// </summary>
	void update_damage_display_animations(PhysType.LCarComponentStatus cs)
	{
		m_damage_display.body_front_critical.SetActive(is_critical(cs.damage_amount[6]));
		m_damage_display.body_left_critical.SetActive(is_critical(cs.damage_amount[8]));
		m_damage_display.body_right_critical.SetActive(is_critical(cs.damage_amount[9]));
		m_damage_display.body_rear_critical.SetActive(is_critical(cs.damage_amount[7]));
		
		m_damage_display.engine_critical.SetActive(is_critical(cs.damage_amount[1]));
		m_damage_display.radiator_critical.SetActive(is_critical(cs.damage_amount[0]));
	}

	/// <summary>
	/// Rows and diagram references must exist before the first Update writes to them. The fuel
	/// display flag is computed once here and not refreshed later.
	/// </summary>
	void Awake()
	{
		m_row = make_rows();
		make_damage_display();
		// When this returns false, the fuel row shows "- -" for the life of the panel.
		m_disable_fuel_display = !VSTireInfoPanel.SlowlyCalculateWhetherPlayerCanPit();
	}

	void OnEnable()
	{
		// Restarts the countdown so each reading stays on screen for the full interval after the
		// panel appears.
		m_dmg_time_remain = get_dmg_switch_time();
	}

	/// <summary>
	/// Rounds to the nearest whole lap, so 7.4 laps shows "7 Laps".
	/// </summary>
	string get_fuel_display(float est_fuel_laps)
	{
		if (m_disable_fuel_display)
		    return "- -";
		
		return string.Format("{0} Laps", Mathf.RoundToInt(est_fuel_laps));
	}

	void Update()
	{
		PhysType.LCarComponentStatus cs;
		// A fresh snapshot is read every frame for whichever car this viewport is currently
		// focused on.
		PhysDLL.LMPhysicsGetCarComponentStatus(out cs, DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx));
		set_val(RowID.EstimatedFuel, get_fuel_display(cs.fuel / cs.est_fuel_per_lap));
		// The row identified as WaterTemp is filled from the oil_temp field and shown as a whole
		// number with a degree sign.
		set_val(RowID.WaterTemp, string.Format("{0}°", Mathf.RoundToInt(cs.oil_temp).ToString()));

		// Once the remaining time drops below zero, the state advances by one step and the full
		// interval is restored, so each reading lasts about three seconds.
		m_dmg_time_remain -= Time.deltaTime;
		if (m_dmg_time_remain < 0.0f)
		{
			m_dmg_state = next_damage_state(m_dmg_state);
			m_dmg_time_remain = get_dmg_switch_time();
		}
		// Label and value are rewritten every frame, so the figure follows live damage even while
		// the label stays on one reading.
		set_label(RowID.Damage, get_damage_label(m_dmg_state));		
		set_val(RowID.Damage, string.Format("{0}%", get_damage_value(m_dmg_state, ref cs)));
		
		update_damage_display_colors(cs);
		update_damage_display_animations(cs);
	}
	
	void NotifySlideOutComplete()
	{
	}
};
