using System.Collections;
using DORNEMEX.Types;
using DORNEMEX.UI.Screens.Common_LoadingAssets;
using UnityEngine;

public static class UIUtility
{
    /// <summary>
    /// Always false, so league changes never show a loading screen.
    /// </summary>
    static bool should_hide_set_league_with_loading_screen()
    {
        // Believe it or not, there's a bug that prevents us (at iPad2 level) from hiding
        // the iPad2 Mini loading screen with the transition between leagues, 
        // so we don't have any fading
        return false;
    }

    public static IEnumerator UI_SetCurrentLeague(DORNEMEX.LeagueType league)
    {
        // Does nothing if the league is already current.
        if (!LeagueManager.Instance.CurrentLeagueMatches(league))
        {
            // Let's attempt it the other way (no loading screen for any platform)
            if (should_hide_set_league_with_loading_screen())
            {
                var loading_assets_handler = new Common_LoadingAssetsHandler(LeagueManager.Instance.SetCurrentLeague(league));
                yield return DORNEMEX.UI.MachUI.MachUIWindowManager.DoScreen(loading_assets_handler, null);
            }
            else
            {
                yield return LeagueManager.Instance.SetCurrentLeague(league);
            }
        }
    }
}
