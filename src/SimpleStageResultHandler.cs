/// <summary>
/// Tallies stage points and stage wins per car across the stages of a race. The first
/// NotifyStageComplete sizes a table from that result and stores each car's participant id at its
/// car index. Each stage then adds points in finishing order and counts a win for the leader.
/// Restarting in race mode clears the table, and until a stage completes the queries return zero or
/// false.
/// </summary>
public class SimpleStageResultHandler : IStageResultHandler {
	private struct CarInfo {
		public ParticipantId pid;
		public int total_points_accrued;
		public int stage_wins;
	}
	private CarInfo[] m_info;

	public SimpleStageResultHandler() {
		m_info = null;
	}

	private int get_car_idx_for_participant( ParticipantId pid ) {
		for( var q = 0; q < m_info.Length; ++q ) {
			if( m_info[q].pid == pid ) {
				return q;
			}
		}
		return 0;
	}

	void IStageResultHandler.NotifyRestartNewRaceMode( PhysType.RaceMode rm ) {
		if( rm == PhysType.RaceMode.RM_RACE ) {
			m_info = null;
		}
	}

	void IStageResultHandler.NotifyStageComplete( StageCarID[] r ) {
		if( m_info == null ) {
			// The table is sized by the first result and indexed by car number, so each car index
			// must be below r.Length.
			m_info = new CarInfo[r.Length];
			for( var q = 0; q < r.Length; ++q ) {
				CarInfo info;
				info = new CarInfo();
				info.pid = r[q].participant_id;
				info.total_points_accrued = 0;
				info.stage_wins = 0;
				m_info[r[q].car] = info;
			}
		}

		for( var q = 0; q < r.Length; ++q ) {
			var car_idx = r[q].car;
			var place_idx = q;
			var pts = StagePointsHelper.GetPointsForPlace( place_idx );
			// Stops at the first place worth zero points, so no later place adds points this
			// stage.
			if( pts == 0 ) { break; }
			m_info[car_idx].total_points_accrued += pts;

			if( place_idx == 0 ) {
				m_info[car_idx].stage_wins += 1;
				// Only the stage leader is reported to the replay highlights controller.
				DORNEMEXGameMaster.GetGlobal().GetReplayHighlightsController().NotifyStageComplete( car_idx );
			}
		}
	}

	bool IStageResultHandler.DidCarWinAnyStages( int car_idx ) {
		if( m_info == null ) {
			return false;
		}
		return m_info[car_idx].stage_wins > 0;
	}

	int IStageResultHandler.FindTotalAccruedStagePoints( ParticipantId p ) {
		if( m_info == null ) { return 0; }
		var car_idx = get_car_idx_for_participant( p );
		return m_info[car_idx].total_points_accrued;
	}

	int IStageResultHandler.FindTotalStageWins( ParticipantId p ) {
		if( m_info == null ) { return 0; }
		var car_idx = get_car_idx_for_participant( p );
		return m_info[car_idx].stage_wins;
	}
}
