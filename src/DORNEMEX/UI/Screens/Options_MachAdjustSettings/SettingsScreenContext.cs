/*
 * Settings screen shown inside the tabbed interface or on its own.
 */
namespace DORNEMEX.UI.Screens.Options_MachAdjustSettings
{
	public enum SettingsScreenContext
	{
		TABBED_INTERFACE,
		STANDALONE

	}
}
