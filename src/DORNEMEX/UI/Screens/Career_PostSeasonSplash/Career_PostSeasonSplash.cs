/*
 * Fills the post-season splash screen once at init, taking the current league's logo and full name
 * (shown as "<name> Preparation") from the league manager singleton and the season count from the
 * career progress in the game state.
 */
namespace DORNEMEX.UI.Screens.Career_PostSeasonSplash
{
    using MachUI;
    using Elements.MachElements;
    using DORNEMEX.Utility;

    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using DORNEMEX.Types;
    using DORNEMEX.GameState;

    public class Career_PostSeasonSplash : AMachScreen
    {
        #region Unity Serialized Fields
        [SerializeField]
        private Image m_series_logo = null;

        [SerializeField]
        private TextMeshProUGUI m_title = null;

        [SerializeField]
        private TextMeshProUGUI m_season_text = null;
        #endregion

        #region Mach Overrides
        protected override void mach_init()
        {
            ILeagueInfo current_league_info = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo();

            m_series_logo.sprite = current_league_info.logo;
            m_title.text = string.Format("{0} Preparation", current_league_info.fullName);

            // The season count is shown as returned, so 3 renders "Season 3". The text is set only
            // here, so later changes are not shown until the screen is initialized again.
            ICareerProgress cp = GSProxy.gameState.GetCareerProgress();
            m_season_text.text = string.Format("Season {0}", cp.GetCurrentSeasonCount());
       }
        #endregion
    }
}
