/*
 * Records where the adjust-settings screen was opened from; NONE sits mid-list, with value 6.
 */
namespace DORNEMEX.UI.Screens.Options_MachAdjustSettings {
    public enum ScreenSource {
        INTRO,
        OPTIONS,
        RACE,
        CHAMPIONSHIP,
        CAREER,
        CAREER_INTRO,
        NONE,
        MAIN_MENU,
        SERVICE_RECORD
    };
}
