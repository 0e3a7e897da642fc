/*
 * Lets the player choose the wheel rotation range from the list that
 * Options_ControllerSettingsHandler supplies. mach_init builds a degree label for each range,
 * starts at player 0's saved range, and registers the "Increment", "Decrement" and
 * "GetSteeringRange" messages. Increment and Decrement move an index that is clamped to the list
 * bounds, then refresh the selector. GetSteeringRange returns the range value at that index, not
 * the index itself.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Options_ControllerSettings;
using UnityEngine;
using DORNEMEX.Utility.MemCard;

namespace DORNEMEX.UI.Screens.Popups.Intro_WheelSetup
{
	public class Intro_WheelSetup : AMachScreen
	{
		[SerializeField]
		private MachVerticalList_Wrapper m_rotation_selector;

		/// <summary>
		/// The index into m_steering_ranges, also shared with the display labels in
		/// m_rotation_range; the two lists stay in step by position.
		/// </summary>
		private List<int> m_steering_ranges;

		private int m_steering_range_idx;

		private List<string> m_rotation_range;

		private const string DEVICE_ROTATION_RANGE_ID = "Device Rotation Range";

		protected override void mach_init()
		{
			base.mach_init();
			m_rotation_range = new List<string>();
			m_steering_ranges = new List<int>(Options_ControllerSettingsHandler.GetWheelRotationRangeList());
			for (int i = 0; i < m_steering_ranges.Count; i++)
			{
				// For example, a range of 900 becomes the label "900°".
				m_rotation_range.Add($"{m_steering_ranges[i]}°");
			}
			DORNEMEX.GameState.Settings.PerPlayerSettings settings = DORNEMEX.GameState.GSProxy.playerState.GetPerPlayerSettingsData(0);
			m_steering_range_idx = Options_ControllerSettingsHandler.FindSteeringRangeIdx(settings.steeringRange);
			// The two flags tell the selector whether the index is already at the first or the
			// last entry, for example (true, false) for index 0.
			m_rotation_selector.InitVisuals(m_steering_range_idx <= 0, m_steering_range_idx >= m_steering_ranges.Count - 1, m_anim_system);
			// The current index, as a string, marks which label node is selected.
			m_rotation_selector.SetData(MachDataElementUtil.MakeVListSubDataElement("Device Rotation Range", MachDataElementUtil.CreateControlNodes(m_rotation_range.ToArray()), m_steering_range_idx.ToString()));
			m_rotation_selector.OnSelected();
			m_msg_handler_registry.RegisterAction("Increment", increment);
			m_msg_handler_registry.RegisterAction("Decrement", decrement);
			m_msg_handler_registry.RegisterRequest("GetSteeringRange", get_steering_range);
		}

		private IEnumerator increment()
		{
			m_steering_range_idx++;
			// This clamps at the last entry. With 5 ranges and index 4, the index goes to 5 and
			// back to 4, so the value does not change.
			while (m_steering_range_idx >= m_steering_ranges.Count)
			{
				m_steering_range_idx--;
			}
			m_rotation_selector.SetData(MachDataElementUtil.MakeVListSubDataElement("Device Rotation Range", MachDataElementUtil.CreateControlNodes(m_rotation_range.ToArray()), m_steering_range_idx.ToString()));
			// The flag passed here tells the selector whether the new index is the last entry.
			yield return m_rotation_selector.Increment(m_steering_range_idx >= m_steering_ranges.Count - 1);
		}

		private IEnumerator decrement()
		{
			m_steering_range_idx--;
			// This clamps at 0 the same way, so decrementing at the first entry leaves the index
			// at 0.
			while (m_steering_range_idx < 0)
			{
				m_steering_range_idx++;
			}
			m_rotation_selector.SetData(MachDataElementUtil.MakeVListSubDataElement("Device Rotation Range", MachDataElementUtil.CreateControlNodes(m_rotation_range.ToArray()), m_steering_range_idx.ToString()));
			yield return m_rotation_selector.Decrement(m_steering_range_idx <= 0);
		}

		private int get_steering_range()
		{
			return m_steering_ranges[m_steering_range_idx];
		}
	}
}
