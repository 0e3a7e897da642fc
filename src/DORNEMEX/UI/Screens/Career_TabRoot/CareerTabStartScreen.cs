/*
 * Selects which screen the career tab opens on: default or about.
 */
namespace DORNEMEX.UI.Screens.Career_TabRoot {
    public enum CareerTabStartScreen {
        DEFAULT,
        ABOUT
    };
}
