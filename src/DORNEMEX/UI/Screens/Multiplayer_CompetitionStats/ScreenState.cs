/*
 * Competition stats screen mode: the normal view or choosing a user.
 */
namespace DORNEMEX.UI.Screens.Multiplayer_CompetitionStats {
    internal enum ScreenState {
        NORMAL,
        USER_SELECT
    };
}
