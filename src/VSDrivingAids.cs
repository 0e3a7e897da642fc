/*
 * Keeps the driving-aid presets and their per-aid strengths, from 0 to 1, in a static table. It
 * syncs that table with the player's settings data, runs the overlay menu that edits it, and sends
 * the final values to the physics library. Refresh copies the stored preset and the stored custom
 * values from the settings into the table. Menu edits change only the table. Commit writes the
 * preset and the CUSTOM row back to the settings. ApplyDrivingAids refreshes the table and then
 * fills the physics factors from the active preset's row. Only the CUSTOM row can change; the
 * other rows are fixed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Assertions;

using DORNEMEX;
using DORNEMEX.AudioSystem;
using AudioSystem = DORNEMEX.AudioSystem;
using DORNEMEX.GameState;

public class VSDrivingAids : MonoBehaviour
{
	#region public beef
	/// <summary>
	/// The enum values double as selector indices in the menu, and MAX is the count that is passed
	/// as the selector's maxIndex.
	/// </summary>
	public enum Preset
	{
		EASY,
		NORMAL,
		HARD,
		EXPERT,
		CUSTOM,
		MAX
	}

	/// <summary>
	/// The declaration order is the order of the menu rows after the preset row, and
	/// init_options_box and reset_options_box both rely on it.
	/// </summary>
	public enum DrivingAid
	{
		DrivingAssist,
		StabilityHelp,
		SteeringHelp,
		OffThrottleOversteer,
		BrakeOversteer,
		WallAvoidance,
		MAX
	}

	public const Preset DEFAULT_PRESET = Preset.NORMAL;

	[SerializeField] private OverlayMultiSelectorBox m_options_box = default;

	/// <summary>
	/// Calls func once for each aid, in enum order, and leaves out MAX.
	/// </summary>
	public static void ForEachDrivingAid(Action<VSDrivingAids.DrivingAid> func)
	{
		for (var a = 0; a < (int)DrivingAid.MAX; ++a)
		{
			func((DrivingAid)a);
		}
	}

	private static bool close_enough_to_zero(float a)
	{
		// The tolerance is 0.01. For example, 0.004 counts as zero, but 0.01 does not.
		return Mathf.Abs(a) < (1.0f / 100.0f);
	}

	/// <summary>
	/// Aids count as expert either when the EXPERT preset is chosen or when CUSTOM is chosen and
	/// all six stored values are within 0.01 of zero. Any other preset returns false.
	/// </summary>
	public static bool AreDrivingAidsExpert(Settings.Data settings)
	{
		if (settings.drivingAidsPreset == Preset.EXPERT)
		{
			return true;
		}

		else if (settings.drivingAidsPreset == Preset.CUSTOM &&
			close_enough_to_zero(settings.steeringHelp) &&
			close_enough_to_zero(settings.chassisStabilization) &&
			close_enough_to_zero(settings.throttleLiftOversteer) &&
			close_enough_to_zero(settings.brakeOversteer) &&
			close_enough_to_zero(settings.autoBrake) &&
			close_enough_to_zero(settings.wallAvoidance))
		{
			return true;
		}

		return false;
	}

	public static string GetPresetFriendlyName(VSDrivingAids.Preset p)
	{
		switch (p)
		{
		case VSDrivingAids.Preset.EASY:    return "Easy";
		case VSDrivingAids.Preset.NORMAL:  return "Normal";
		case VSDrivingAids.Preset.HARD:    return "Hard";
		case VSDrivingAids.Preset.EXPERT:  return "Expert";
		case VSDrivingAids.Preset.CUSTOM:  return "Custom";
		}
		// Any value without a case, such as MAX, returns null.
		return null;
	}

	public static string GetDrivingAidFriendlyName(VSDrivingAids.DrivingAid d)
	{
		switch (d)
		{
		case VSDrivingAids.DrivingAid.DrivingAssist:        return "Driving Assist";
		case VSDrivingAids.DrivingAid.StabilityHelp:        return "Stability Help";
		case VSDrivingAids.DrivingAid.SteeringHelp:         return "Steering Help";
		case VSDrivingAids.DrivingAid.OffThrottleOversteer: return "Off Throttle Oversteer";
		case VSDrivingAids.DrivingAid.BrakeOversteer:       return "Braking Oversteer";
		case VSDrivingAids.DrivingAid.WallAvoidance:        return "Wall Avoidance";
		}
		return null;
	}

	public static Preset GetSelectedPreset()
	{
		// Reloads from the settings first, so the result is the stored preset and not an unsaved
		// menu choice.
		SettingsDataHelper.Refresh();
		return DrivingAidValues.GetPreset();
	}

	public static void SetSelectedPreset(Preset p)
	{
		DrivingAidValues.SetPreset(p);
		SettingsDataHelper.Commit();
	}

	public static float GetDrivingAid(Preset p, DrivingAid d)
	{
		// Only the CUSTOM row mirrors the settings; the fixed presets are read straight from the
		// table.
		if (p == Preset.CUSTOM)
		{
			SettingsDataHelper.Refresh();
		}
		return DrivingAidValues.GetValue(p, d);
	}

	public static void SetCustomDrivingAid(DrivingAid d, float v)
	{
		// Always writes the CUSTOM row, whatever preset is active. The commit that follows also
		// saves the current preset.
		DrivingAidValues.SetValue(d, v);
		SettingsDataHelper.Commit();
	}

	public void NotifyOverlayMessage(Overlay.OverlayMessage m)
	{
		switch (m.msg)
		{
		case Overlay.Message.Activate:
			DORNEMEXAudio.PlayUISound(AudioSystem.UISound.Action);
			// The reload comes before the box is built or reset, so the menu starts from the
			// stored settings.
			SettingsDataHelper.Refresh();
			if (!m_options_box.IsInitialized())
			{
				init_options_box();
			}
			else
			{
				reset_options_box();
			}
			m_options_box.SetSelected();
			break;
		case Overlay.Message.Deactivate:
			DORNEMEXAudio.PlayUISound(AudioSystem.UISound.Back);
			m_options_box.SetSelectable();
			// The commit has to come before ApplyDrivingAids, because that call refreshes from the
			// settings and would otherwise throw away the unsaved CUSTOM edits.
			SettingsDataHelper.Commit();
			ApplyDrivingAids();
			break;
		case Overlay.Message.Left:
		case Overlay.Message.AnalogLeft:
			m_options_box.Left();
			break;
		case Overlay.Message.Right:
		case Overlay.Message.AnalogRight:
			m_options_box.Right();
			break;
		case Overlay.Message.Up:
		case Overlay.Message.AnalogUp:
			m_options_box.Up();
			break;
		case Overlay.Message.Down:
		case Overlay.Message.AnalogDown:
			m_options_box.Down();
			break;
		case Overlay.Message.SecondarySelect:
			DORNEMEXAudio.PlayUISound(AudioSystem.UISound.Action);
			// Resets the current row to its default. That is NORMAL for the preset row, and for an
			// aid row it is the index captured when the box was first built.
			m_options_box.SetCurrentSelectorToDefault();
			break;
		}
	}

	public static void ApplyDrivingAids()
	{
		// This overwrites the CUSTOM row with the stored settings, so CUSTOM edits that were never
		// committed are lost here.
		SettingsDataHelper.Refresh();
		
		// A new factors object is filled on each call. Every aid sets one field, except
		// StabilityHelp, which sets two.
		var factors = new PhysType.InGameDrivingAidFactors();

		ForEachDrivingAid((d) => {
			calculate_driving_aid_for_physics(d, factors);
		});

		PhysDLL.CarSetDrivingAids(factors);
	}

	private static void calculate_driving_aid_for_physics(DrivingAid d, PhysType.InGameDrivingAidFactors factors)
	{
		var preset = DrivingAidValues.GetPreset();

		// Competition mode forces the all-zero EXPERT row for physics without changing the stored
		// preset.
		if (CompetitionMode.IsCompetitionModeEnabled())
		{
			preset = Preset.EXPERT;
		}

		var aid = DrivingAidValues.GetValue(preset, d);

		switch(d)
		{
		case DrivingAid.SteeringHelp:         factors.da_steering_help_f            = aid; break;
		case DrivingAid.StabilityHelp:
			var trackinfo = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track;
			var bumprange = GarneVio.AI.GetBumpForceFactorRange(trackinfo.trackType);

			factors.da_stability_help_f  = aid;
			// Bump force is interpolated across the range for the track type, and Mathf.Lerp
			// clamps the aid value to 0–1. For example, with min 0.2, max 1.0 and aid 0.5, the
			// bump force is 0.6.
			factors.bump_force_f = Mathf.Lerp(bumprange.min, bumprange.max, aid); 
			break;
		case DrivingAid.OffThrottleOversteer: factors.da_off_throttle_oversteer_f   = aid; break;
		case DrivingAid.BrakeOversteer:       factors.da_brake_oversteer_f          = aid; break;
		case DrivingAid.DrivingAssist:        factors.da_driving_assist_f           = aid; break;
		case DrivingAid.WallAvoidance:        factors.da_wall_avoidance_f           = aid; break;    
		}

	}
	#endregion

	#region not interesting
	/// <summary>
	/// Each aid row has 21 positions, indices 0 to 20, in steps of 5 percent. For example, index 10
	/// maps to 0.5, and 0.15 maps to index 3.
	/// </summary>
	private const int STEPS = 21;

	void init_options_box()
	{
		var init_data = new List<OverlayMultiSelectorBox.ValueSelectorInitializer>();

		init_data.Add(new OverlayMultiSelectorBox.ValueSelectorInitializer {
			maxIndex = (int) Preset.MAX,
			initialIndex = (int) DrivingAidValues.GetPreset(),
			defaultIndex = (int) Preset.NORMAL,
			titleName = "Preset",
			displayFunction = (x) => GetPresetFriendlyName((Preset) x),
			valueChangedAction = (x) => {
				// A preset change reloads every aid row with the new preset's values.
				DrivingAidValues.SetPreset((Preset) x);
				reset_options_box();
			},
		});

		for (var a = 0; a < (int)DrivingAid.MAX; ++a)
		{
			// The aid is declared inside the loop so each lambda below captures its own value
			// rather than the shared loop counter.
			DrivingAid aid = (DrivingAid)a;

			// The selector's initial and default index both come from the current preset's value.
			// For example, NORMAL's DrivingAssist value of 0.6 becomes index 12.
			var index = to_index(DrivingAidValues.GetValue(DrivingAidValues.GetPreset(), aid));

			init_data.Add(
				new OverlayMultiSelectorBox.ValueSelectorInitializer {
					maxIndex = STEPS,
					initialIndex = index,
					defaultIndex = index,
					titleName = GetDrivingAidFriendlyName(aid),
					displayFunction = (x) => can_be_selected_at_this_track(aid) ? normalized(x) * 100.0f + "%" : "---",
					valueChangedAction = (x) => DrivingAidValues.SetValue(aid, normalized(x)),
					canBeSelectedPredicate = () => DrivingAidValues.GetPreset() == Preset.CUSTOM && can_be_selected_at_this_track(aid),
				}
			);
		}

		m_options_box.Init(init_data);
	}

	void reset_options_box()
	{
		var preset = DrivingAidValues.GetPreset();
		// The list order must match the rows built in init_options_box: the preset comes first,
		// then the aids in enum order.
		var initial_values = new List<int> { (int) preset };

		ForEachDrivingAid((d) => {
			initial_values.Add(to_index(DrivingAidValues.GetValue(preset, d)));
		});

		m_options_box.Reset(initial_values);
	}

	private static GarneVio.Physics get_track_physics()
	{
		return DORNEMEXProviderManager.GetGlobal().GetTrackPhysicsTable();
	}

	private static bool can_be_selected_at_this_track(DrivingAid aid)
	{
		// Wall avoidance can be selected only when the track is not a road course; every other aid
		// can always be selected.
		if (aid == VSDrivingAids.DrivingAid.WallAvoidance)
			return !get_track_physics().IsRoadCourse();

		return true;
	}

	private static float normalized(int x)
	{
		return (x / (float)(STEPS - 1));
	}
	private static int to_index(float x)
	{
		// Rounds to the nearest step. For example, 0.15 × 20 = 3, and 0.6 × 20 = 12.
		return Mathf.RoundToInt(x * (STEPS - 1));
	}

	private static class DrivingAidValues
	{
		/// <summary>
		/// This is static state shared by all instances. It starts as NORMAL until Refresh loads
		/// the stored preset.
		/// </summary>
		static VSDrivingAids.Preset m_preset = Preset.NORMAL;

		/// <summary>
		/// readonly fixes only the outer dictionary reference; the CUSTOM inner dictionary is still
		/// overwritten by SetValue.
		/// </summary>
		static readonly Dictionary<VSDrivingAids.Preset,	Dictionary<VSDrivingAids.DrivingAid, float>> m_values =
		new Dictionary<VSDrivingAids.Preset, Dictionary<VSDrivingAids.DrivingAid, float>> {
			{ VSDrivingAids.Preset.EASY,
				new Dictionary<VSDrivingAids.DrivingAid, float> {
					{ VSDrivingAids.DrivingAid.DrivingAssist,        1.0f },
					{ VSDrivingAids.DrivingAid.StabilityHelp,        1.0f },
					{ VSDrivingAids.DrivingAid.SteeringHelp,         1.0f },
					{ VSDrivingAids.DrivingAid.OffThrottleOversteer, 0.0f },
					{ VSDrivingAids.DrivingAid.BrakeOversteer,       0.0f },
					{ VSDrivingAids.DrivingAid.WallAvoidance,        1.0f },
				}
			},
			{ VSDrivingAids.Preset.NORMAL,
				new Dictionary<VSDrivingAids.DrivingAid, float> {
					{ VSDrivingAids.DrivingAid.DrivingAssist,        0.6f },
					{ VSDrivingAids.DrivingAid.StabilityHelp,        0.5f },
					{ VSDrivingAids.DrivingAid.SteeringHelp,         0.5f },
					{ VSDrivingAids.DrivingAid.OffThrottleOversteer, 0.5f },
					{ VSDrivingAids.DrivingAid.BrakeOversteer,       0.5f },
					{ VSDrivingAids.DrivingAid.WallAvoidance,        0.5f },
				}
			},
			{ VSDrivingAids.Preset.HARD,
				new Dictionary<VSDrivingAids.DrivingAid, float> {
					{ VSDrivingAids.DrivingAid.DrivingAssist,        0.0f },
					{ VSDrivingAids.DrivingAid.StabilityHelp,        0.15f },
					{ VSDrivingAids.DrivingAid.SteeringHelp,         0.15f },
					{ VSDrivingAids.DrivingAid.OffThrottleOversteer, 0.15f },
					{ VSDrivingAids.DrivingAid.BrakeOversteer,       0.15f },
					{ VSDrivingAids.DrivingAid.WallAvoidance,        0.0f },
				}
			},
			{ VSDrivingAids.Preset.EXPERT,
				new Dictionary<VSDrivingAids.DrivingAid, float> {
					{ VSDrivingAids.DrivingAid.DrivingAssist,        0.0f },
					{ VSDrivingAids.DrivingAid.StabilityHelp,        0.0f },
					{ VSDrivingAids.DrivingAid.SteeringHelp,         0.0f },
					{ VSDrivingAids.DrivingAid.OffThrottleOversteer, 0.0f },
					{ VSDrivingAids.DrivingAid.BrakeOversteer,       0.0f },
					{ VSDrivingAids.DrivingAid.WallAvoidance,        0.0f },
				}
			},
			{ VSDrivingAids.Preset.CUSTOM,
				new Dictionary<VSDrivingAids.DrivingAid, float> {
					{ VSDrivingAids.DrivingAid.DrivingAssist,        0.0f },
					{ VSDrivingAids.DrivingAid.StabilityHelp,        0.0f },
					{ VSDrivingAids.DrivingAid.SteeringHelp,         0.0f },
					{ VSDrivingAids.DrivingAid.OffThrottleOversteer, 0.0f },
					{ VSDrivingAids.DrivingAid.BrakeOversteer,       0.0f },
					{ VSDrivingAids.DrivingAid.WallAvoidance,        0.0f },
				}
			}
		};

		public static Preset GetPreset()
		{
			return m_preset;
		}

		public static void SetPreset(Preset p)
		{
			m_preset = p;
		}

		public static float GetValue(Preset p, DrivingAid d)
		{
			// The dictionary indexer throws KeyNotFoundException for a key that is not in the
			// table, such as Preset.MAX.
			return m_values[p][d];
		}

		public static void SetValue(DrivingAid d, float value)
		{
			// Only the CUSTOM row is ever written, so the fixed presets stay constant.
			m_values[Preset.CUSTOM][d] = value;
		}
	}

	private static class SettingsDataHelper
	{
		/// <summary>
		/// The ref parameter lets one field-mapping switch serve both reading from the settings and
		/// writing to them.
		/// </summary>
		private delegate void settings_action(VSDrivingAids.DrivingAid d, ref float v);

		public static void Refresh() { refresh_from_settings_data(); }
		public static void Commit()  { commit_to_settings_data(); }


		static void refresh_setting(VSDrivingAids.DrivingAid d, ref float v)
		{
			VSDrivingAids.DrivingAidValues.SetValue(d, v);
		}

		static void commit_setting(VSDrivingAids.DrivingAid d, ref float v)
		{
			// Saves the CUSTOM row value, not the active preset's value, so the settings always
			// hold the custom values alongside the chosen preset.
			v = VSDrivingAids.DrivingAidValues.GetValue(VSDrivingAids.Preset.CUSTOM, d);
		}

		static void do_action_on_aid_in_settings_data(VSDrivingAids.DrivingAid d, settings_action f)
		{
			var settings = GSProxy.playerState.GetSettingsData();

			switch (d)
			{
			case VSDrivingAids.DrivingAid.BrakeOversteer:       f(d, ref settings.brakeOversteer); break;
			case VSDrivingAids.DrivingAid.StabilityHelp:        f(d, ref settings.chassisStabilization); break;
			// DrivingAssist is stored in the autoBrake field, which is the same field
			// AreDrivingAidsExpert checks.
			case VSDrivingAids.DrivingAid.DrivingAssist:        f(d, ref settings.autoBrake); break;
			case VSDrivingAids.DrivingAid.SteeringHelp:         f(d, ref settings.steeringHelp); break;
			case VSDrivingAids.DrivingAid.OffThrottleOversteer: f(d, ref settings.throttleLiftOversteer); break;
			case VSDrivingAids.DrivingAid.WallAvoidance:        f(d, ref settings.wallAvoidance); break;
			}
		}

		static void refresh_from_settings_data()
		{
			var settings = GSProxy.playerState.GetSettingsData();

			// The preset is loaded before the values, and only the CUSTOM row receives the stored
			// numbers.
			VSDrivingAids.DrivingAidValues.SetPreset(settings.drivingAidsPreset);

			ForEachDrivingAid((d) => {
				do_action_on_aid_in_settings_data(d, refresh_setting);
			});
		}

		static void commit_to_settings_data()
		{
			var settings = GSProxy.playerState.GetSettingsData();

			settings.drivingAidsPreset = VSDrivingAids.DrivingAidValues.GetPreset();

			ForEachDrivingAid((d) => {
				do_action_on_aid_in_settings_data(d, commit_setting);
			});
		}
	}
	#endregion
}
