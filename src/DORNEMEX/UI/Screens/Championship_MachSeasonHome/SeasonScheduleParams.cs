/*
 * Bundles a season's info, its progress and the player's view model, so they can be sent as one
 * argument with the SetSelectedSeason message. The screen reads season_info and season_progress,
 * and season_progress may be null.
 */
using UnityEngine;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Championship_MachSeasonHome
{
	public class SeasonScheduleParams 
	{
		public ISeasonInfo season_info;
		public ISeasonProgress season_progress;
		public ISeasonProgressPlayerViewModel season_progress_player_viewer;
		public SeasonScheduleParams(ISeasonInfo seasonInfo, ISeasonProgress seasonProgress, ISeasonProgressPlayerViewModel seasonProgressPlayerViewer) {
			season_info = seasonInfo;
			season_progress = seasonProgress;
			season_progress_player_viewer = seasonProgressPlayerViewer;
		}
	}
}
