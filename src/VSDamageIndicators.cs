/*
 * Shows dashboard warning lights for the car that a viewport is following. Each frame, Update
 * reads that car's component status from the physics library and compares it against the
 * thresholds set in the inspector. The result switches each warning's fill object on or off. The
 * root object is shown only while at least one warning is lit. Awake must run first, because it
 * caches the child objects that Update toggles. SetViewportIndex decides which viewport's focus
 * car is read, and it is 0 until that call is made.
 */
using UnityEngine;

public class VSDamageIndicators : MonoBehaviour, IVisualRequiringViewport
{
	GameObject m_root;
	GameObject m_engine_dmg_indicator;
	GameObject m_oil_temp_indicator;
	GameObject m_wheel_dmg_indicator;
	GameObject m_fuel_low_indicator;
	GameObject m_aero_dmg_indicator;

	[SerializeField]
	float m_engine_dmg_threshold;

	[SerializeField]
	float m_water_temp_threshold;

	[SerializeField]
	float m_wheel_dmg_threshold;

	[SerializeField]
	float m_fuel_low_threshold;

	[SerializeField]
	float m_aero_dmg_threshold;

	int m_viewport_idx;

	void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
	{
		m_viewport_idx = viewport_idx;
	}

	void Awake()
	{
		// The child objects are looked up once, by name, and the cached references are reused
		// every frame by OnEnable and Update.
		m_root                 = VSUtil.FindChildComponent<Transform>(gameObject, "Root").gameObject;
		m_engine_dmg_indicator = VSUtil.FindChildComponent<Transform>(gameObject, "EngineDmgBoxFill").gameObject;
		m_oil_temp_indicator   = VSUtil.FindChildComponent<Transform>(gameObject, "OilTempBoxFill").gameObject;
		m_wheel_dmg_indicator  = VSUtil.FindChildComponent<Transform>(gameObject, "TireDmgBoxFill").gameObject;
		m_fuel_low_indicator   = VSUtil.FindChildComponent<Transform>(gameObject, "LowGasBoxFill").gameObject;
		m_aero_dmg_indicator   = VSUtil.FindChildComponent<Transform>(gameObject, "AeroDmgBoxFill").gameObject;
	}

	bool show_engine_damage_indicator(ref PhysType.LCarComponentStatus cs)
	{
		return cs.damage_amount[(int)PhysType.LDamageType.ENGINE] >= m_engine_dmg_threshold;
	}

	bool show_oil_temp_indicator(ref PhysType.LCarComponentStatus cs)
	{
		return cs.oil_temp >= m_water_temp_threshold;
	}

	bool show_wheel_damage_indicator(ref PhysType.LCarComponentStatus cs)
	{
		// One shared indicator covers all four wheels, and any single wheel at or above the
		// threshold lights it. For example, wheel damages of 0.1, 0.2, 0.7 and 0.0 against a
		// threshold of 0.5 give true.
		return cs.damage_amount[(int)PhysType.LDamageType.WHEEL0] >= m_wheel_dmg_threshold ||
			cs.damage_amount[(int)PhysType.LDamageType.WHEEL1] >= m_wheel_dmg_threshold ||
			cs.damage_amount[(int)PhysType.LDamageType.WHEEL2] >= m_wheel_dmg_threshold ||
			cs.damage_amount[(int)PhysType.LDamageType.WHEEL3] >= m_wheel_dmg_threshold
		;
	}

	bool show_fuel_low_indicator(ref PhysType.LCarComponentStatus cs)
	{
		// The test compares laps of fuel left, not raw fuel, and it uses <= where the other checks
		// use >=. For example, fuel 3.0 with 2.0 used per lap gives 1.5 laps, which lights the
		// warning against a threshold of 2. A zero per-lap estimate makes the ratio infinite or
		// NaN, so non-negative fuel does not pass.
		return cs.fuel / cs.est_fuel_per_lap <= m_fuel_low_threshold;
	}

	bool show_aero_damage_indicator(ref PhysType.LCarComponentStatus cs)
	{
		// Any one of the four aero points at or above the threshold lights the single aero
		// indicator.
		return cs.damage_amount[(int)PhysType.LDamageType.AERO_POINT_FRONT] >= m_aero_dmg_threshold ||
			cs.damage_amount[(int)PhysType.LDamageType.AERO_POINT_REAR] >= m_aero_dmg_threshold ||
			cs.damage_amount[(int)PhysType.LDamageType.AERO_SKIRT_LEFT] >= m_aero_dmg_threshold ||
			cs.damage_amount[(int)PhysType.LDamageType.AERO_SKIRT_RIGHT] >= m_aero_dmg_threshold
		;
	}

	void OnEnable()
	{
		// Everything is hidden on enable so nothing from before the disable is shown until the
		// next Update recomputes it.
		m_root.SetActive(false);
		m_engine_dmg_indicator.SetActive(false);
		m_oil_temp_indicator.SetActive(false);
		m_wheel_dmg_indicator.SetActive(false);
		m_fuel_low_indicator.SetActive(false);
		m_aero_dmg_indicator.SetActive(false);
	}

	void Update()
	{
		var focus_car = DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx);

		PhysType.LCarComponentStatus cs;
		PhysDLL.LMPhysicsGetCarComponentStatus(
			out cs,
			focus_car
		);

		var should_show_engine     = show_engine_damage_indicator(ref cs);
		var should_show_oil_temp   = show_oil_temp_indicator(ref cs);
		var should_show_wheel_dmg  = show_wheel_damage_indicator(ref cs);
		var should_show_fuel_low   = show_fuel_low_indicator(ref cs);
		var should_show_aero_dmg   = show_aero_damage_indicator(ref cs);
	
		// The root's visibility is derived from the five flags, so the root is never hidden while
		// a child warning should be visible.
		var should_show_anything = should_show_engine
			|| should_show_oil_temp
			|| should_show_wheel_dmg
			|| should_show_fuel_low
			|| should_show_aero_dmg;
		
		m_root.SetActive(should_show_anything);
		m_engine_dmg_indicator.SetActive(should_show_engine);
		m_oil_temp_indicator.SetActive(should_show_oil_temp);
		m_wheel_dmg_indicator.SetActive(should_show_wheel_dmg);
		m_fuel_low_indicator.SetActive(should_show_fuel_low);
		m_aero_dmg_indicator.SetActive(should_show_aero_dmg);
	}
}
