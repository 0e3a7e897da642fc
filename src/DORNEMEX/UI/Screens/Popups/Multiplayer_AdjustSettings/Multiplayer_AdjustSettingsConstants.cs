/*
 * Row ids for the settings list. They must equal the labels the screen gives its rows in
 * init_settings_controller.
 */
using UnityEngine;

namespace DORNEMEX.UI.Screens.Popups.Multiplayer_AdjustSettings {
	internal class Multiplayer_AdjustSettingsConstants {
		public const string TIRE_WEAR_ID = "Tire Wear / Fuel Consumption";
		public const string RACE_LENGTH_ID = "Race Length";
		public const string FLAGS_ID = "Flags";
		public const string STAGES_ID = "Stages Enabled";
		public const string DAMAGE_ID = "Damage";
	}
}
