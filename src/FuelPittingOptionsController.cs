/*
 * Builds the fuel choices for the pit menu and labels each with how many laps it would add to the
 * focus car. It maps each PitFuel value to a can count and treats two cans as a full tank. That
 * fraction is turned into laps using the car's current fuel and its estimated fuel per lap. Labels
 * skip the first two enum entries, so a selection index plus 2 gives the PitFuel value, both here
 * and in the caution pitting menu.
 */
using System;
using UnityEngine;

public class FuelPittingOptionsController : MonoBehaviour, IVisualRequiringViewport
{
	private const int FIRST_PLAYER_SELECTABLE_FUEL_OPT = 2;

	private int m_vp;

	[SerializeField]
	private BasicPittingOptionController m_fuel_controller;

	[SerializeField]
	private string[] m_base_options;

	private static float get_fuel_can_count(NHostData.PitFuel f)
	{
		switch (f)
		{
		case NHostData.PitFuel.PIT_FUEL_TWO_CANS:
			return 2f;
		case NHostData.PitFuel.PIT_FUEL_ONE_AND_A_HALF_CANS:
			return 1.5f;
		case NHostData.PitFuel.PIT_FUEL_ONE_CAN:
			return 1f;
		case NHostData.PitFuel.PIT_FUEL_HALF_CAN:
			return 0.5f;
		case NHostData.PitFuel.PIT_FUEL_NONE:
			return 0f;
		default:
			return 0f;
		}
	}

	private static float get_tank_fill_f(NHostData.PitFuel pf)
	{
		// Two cans count as a full tank: one can gives 0.5 and two cans give 1.0.
		return get_fuel_can_count(pf) / 2f;
	}

	/// <summary>
	/// Caps the result at the room left in the tank. With pct 0.5, max 40 and 25 laps left, 20 ≥ 15
	/// so it returns 15 and marks full. With 10 laps left, 20 &lt; 30 so it returns 20.
	/// </summary>
	private static int calc_laps_added(float tank_pct, float max_laps, float est_laps_left, out bool full)
	{
		float fill_laps = tank_pct * max_laps;
		if (fill_laps >= max_laps - est_laps_left)
		{
			full = true;
			return Mathf.RoundToInt(max_laps - est_laps_left);
		}
		full = false;
		return Mathf.FloorToInt(fill_laps);
	}

	private static void get_fuel_stats(int car, out float est_fuel_laps, out float full_tank_laps)
	{
		PhysicsObjects.Chassis defaultChassis = DORNEMEXProviderManager.GetGlobal().GetDefaultChassis();
		// The chassis capacity is scaled by 3.79, and both lap figures divide by the car's
		// estimated fuel use per lap.
		float capacity_liters = defaultChassis.fuel_capacity * 3.79f;
		PhysType.LCarComponentStatus carComponentStatus = default(PhysType.LCarComponentStatus);
		PhysDLL.LMPhysicsGetCarComponentStatus(out carComponentStatus, car);
		est_fuel_laps = carComponentStatus.fuel / carComponentStatus.est_fuel_per_lap;
		full_tank_laps = capacity_liters / carComponentStatus.est_fuel_per_lap;
	}

	private static string plural_suffix(int n)
	{
		if (n != 1)
		{
			return "s";
		}
		return string.Empty;
	}

	private void Start()
	{
	}

	private void OnEnable()
	{
		DORNEMEXGameMaster dorneMexGameMaster = DORNEMEXGameMaster.GetGlobal();
		float est_fuel_laps;
		float full_tank_laps;
		get_fuel_stats(dorneMexGameMaster.GetFocusCar(m_vp), out est_fuel_laps, out full_tank_laps);
		NHostData.PitFuel[] fuel_values = (NHostData.PitFuel[])Enum.GetValues(typeof(NHostData.PitFuel));
		string[] labels = new string[m_base_options.Length];
		// Starts at enum position 2 and writes label i−2, so m_base_options needs at least as many
		// entries as PitFuel has values minus two.
		for (int i = 2; i < fuel_values.Length; i++)
		{
			int option_idx = i - 2;
			float tank_fill_f = get_tank_fill_f(fuel_values[i]);
			// A zero-fill choice gets its base label with no lap suffix.
			if (Mathf.Approximately(tank_fill_f, 0f))
			{
				labels[option_idx] = string.Format("{0}", m_base_options[option_idx]);
				continue;
			}
			bool full;
			int laps_added = calc_laps_added(tank_fill_f, full_tank_laps, est_fuel_laps, out full);
			if (full)
			{
				labels[option_idx] = string.Format("{0}  /  Full", m_base_options[option_idx]);
			}
			else
			{
				// For example, adding 1 lap appends "  /  +1 Lap", and adding 0 or 3 laps gets
				// "Laps".
				labels[option_idx] = string.Format("{0}  /  +{1} Lap{2}", m_base_options[option_idx], laps_added, plural_suffix(laps_added));
			}
		}
		m_fuel_controller.SetOptions(labels);
		// Labels are set before the default is applied, so the default indexes the new option
		// list.
		m_fuel_controller.SetDefaultValue();
	}

	public int GetTotalLapsForCurrentSelection()
	{
		int value = m_fuel_controller.GetValue();
		// Reverses the label offset: selection 0 maps to enum value 2.
		NHostData.PitFuel pf = (NHostData.PitFuel)(value + 2);
		float tank_fill_f = get_tank_fill_f(pf);
		DORNEMEXGameMaster dorneMexGameMaster = DORNEMEXGameMaster.GetGlobal();
		float est_fuel_laps;
		float full_tank_laps;
		get_fuel_stats(dorneMexGameMaster.GetFocusCar(m_vp), out est_fuel_laps, out full_tank_laps);
		bool full;
		float total_laps = est_fuel_laps + (float)calc_laps_added(tank_fill_f, full_tank_laps, est_fuel_laps, out full);
		// For example, with 25.4 laps left, a 40-lap tank and a half fill, 15 laps are added. The
		// total of 40.4 is capped at 40 and rounds to 40.
		total_laps = Mathf.Min(total_laps, full_tank_laps);
		return Mathf.RoundToInt(total_laps);
	}

	void IVisualRequiringViewport.SetViewportIndex(int vp)
	{
		m_vp = vp;
	}
}
