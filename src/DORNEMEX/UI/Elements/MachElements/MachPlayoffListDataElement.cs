/*
 * Holds what one playoff list row needs to draw a bracket: the bracket index, a points flag, and
 * the season progress model with its view model. These are handed out through the base class's
 * generic GetInt, GetBool and season-progress getters. The row id combines the season id, the
 * bracket index and the flag, so rows for different brackets of one season get different ids.
 */
using UnityEngine;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Elements.MachElements
{
	//##########################################################################
	public class MachPlayoffListDataElement : AMachListDataElement
	{
		// Members
		private int m_bracket_index;
		private bool m_hide_points;
		private ISeasonProgress m_season_progress;
		private ISeasonProgressViewModel m_season_progress_view_model;

		//===============================================================
		public MachPlayoffListDataElement(int index,  bool show_points, ISeasonProgress season_progress, ISeasonProgressViewModel season_progress_view_model)
		{
			// The value passed as show_points goes into init's hide_points parameter and is stored
			// unchanged in m_hide_points. GetBool returns it as given, with no inversion anywhere
			// in this class.
			init( index, show_points, season_progress, season_progress_view_model );
		}

		//===============================================================
		private void init(int bracket_index, bool hide_points, ISeasonProgress season_progress, ISeasonProgressViewModel season_progress_view_model)
		{
            m_bracket_index = bracket_index;
			m_hide_points = hide_points;
			m_season_progress = season_progress;
			m_season_progress_view_model = season_progress_view_model;
		}

		//===============================================================
		public override string GetId()
		{
            // GetId dereferences m_season_progress, so a row built with a null season progress
            // throws here. For example, season id 3, bracket 2 and flag true give "3.2.True",
            // since bool.ToString yields "True" or "False".
            return string.Format( "{0}.{1}.{2}", m_season_progress.GetSeasonInfo().id.ToString(), m_bracket_index.ToString(), m_hide_points.ToString());
		}

		//===============================================================
		public override bool GetBool()
		{
			return m_hide_points;
		}

		//===============================================================
		public override int GetInt()
		{
            return m_bracket_index;
		}

		//===============================================================
		public override ISeasonProgress GetSeasonProgress()
		{
			return m_season_progress;
		}

		//===============================================================
		public override ISeasonProgressViewModel GetSeasonProgressViewModel()
		{
			return m_season_progress_view_model;
		}
	}
}
