/*
 * Works out a driver's momentum after a race by moving the current value up or down based on the
 * finishing position. Each league has its own position thresholds for each rank. The constructor
 * builds the league-to-rank table once, and CalcMomentum looks up the league, then the rank,
 * compares finishPos against that entry, and clamps the result to MIN_MOMENTUM..MAX_MOMENTUM.
 */
using System.Collections.Generic;
using DORNEMEX.GameState;
using UnityEngine;

namespace DORNEMEX.Game
{
	public class MomentumCalculator
	{
		private LeagueBundle<Dictionary<int, MomentumThresholds>> m_threshold_table;

		/// <summary>
		/// Equal to MAX_MOMENTUM, so after the clamp in CalcMomentum momentum can reach this value
		/// but never go past it.
		/// </summary>
		public const int SUPER_STATE_THRESHOLD = 3;

		const int INCREASE_VAL = 1;
		/// <summary>
		/// One bad finish takes away three times what a good finish adds, so a driver at the cap of
		/// 3 falls straight to 0.
		/// </summary>
		const int DECREASE_VAL = -3;

		/// <summary>
		/// These ranks are the only dictionary keys filled in for each league; passing any other
		/// rank to CalcMomentum throws KeyNotFoundException.
		/// </summary>
		const int A_RANK = 5;
		const int B_RANK = 4;
		const int C_RANK = 3;

		const int MAX_MOMENTUM = 3;
		const int MIN_MOMENTUM = 0;

		// Cup
		private const int CUP_A_INCREASE_POS = 4;
		/// <summary>
		/// In every league and rank, each DECREASE_POS is exactly one above its INCREASE_POS, so
		/// every finishing position either raises or lowers momentum and none leaves it unchanged
		/// before clamping.
		/// </summary>
		private const int CUP_A_DECREASE_POS = 5;

		private const int CUP_B_INCREASE_POS = 9;
		private const int CUP_B_DECREASE_POS = 10;

		private const int CUP_C_INCREASE_POS = 19;
		private const int CUP_C_DECREASE_POS = 20;

		// XFinity
		private const int XFINITY_A_INCREASE_POS = 4;
		private const int XFINITY_A_DECREASE_POS = 5;

		private const int XFINITY_B_INCREASE_POS = 9;
		private const int XFINITY_B_DECREASE_POS = 10;

		private const int XFINITY_C_INCREASE_POS = 19;
		private const int XFINITY_C_DECREASE_POS = 20;

		// Truck
		private const int TRUCK_A_INCREASE_POS = 4;
		private const int TRUCK_A_DECREASE_POS = 5;

		private const int TRUCK_B_INCREASE_POS = 9;
		private const int TRUCK_B_DECREASE_POS = 10;

		private const int TRUCK_C_INCREASE_POS = 19;
		private const int TRUCK_C_DECREASE_POS = 20;

		// Dirt
		private const int DIRT_A_INCREASE_POS = 4;
		private const int DIRT_A_DECREASE_POS = 5;

		private const int DIRT_B_INCREASE_POS = 9;
		private const int DIRT_B_DECREASE_POS = 10;

		/// <summary>
		/// Dirt C rank uses a tighter cutoff than the other leagues: a finish of 15th or worse
		/// lowers momentum here, while elsewhere the cutoff is 20th.
		/// </summary>
		private const int DIRT_C_INCREASE_POS = 14;
		private const int DIRT_C_DECREASE_POS = 15;

		/// <summary>
		/// Holds one inclusive pair: finishing at or above increasePos raises momentum, and
		/// finishing at or below decreasePos lowers it.
		/// </summary>
		private class MomentumThresholds
		{
			private int m_increase_pos;
			private int m_decrease_pos;

			public MomentumThresholds (int increase_pos, int decrease_pos)
			{
				m_increase_pos = increase_pos;
				m_decrease_pos = decrease_pos;
			}

			public int increasePos
			{
				get{ return m_increase_pos; }
			}

			public int decreasePos
			{
				get{ return m_decrease_pos; }
			}
		}

		public MomentumCalculator ()
		{
			init();
		}

		private void init()
		{
			m_threshold_table = new LeagueBundle<Dictionary<int, MomentumThresholds>>();

			//
			// CUP
			//
			Dictionary<int, MomentumThresholds> cup_thresholds = new Dictionary<int, MomentumThresholds>();
			cup_thresholds.Add( A_RANK, new MomentumThresholds( CUP_A_INCREASE_POS, CUP_A_DECREASE_POS ));
			cup_thresholds.Add( B_RANK, new MomentumThresholds( CUP_B_INCREASE_POS, CUP_B_DECREASE_POS ));
			cup_thresholds.Add( C_RANK, new MomentumThresholds( CUP_C_INCREASE_POS, CUP_C_DECREASE_POS ));

			m_threshold_table.cup = cup_thresholds;

			//
			// XFINITY
			//
			Dictionary<int, MomentumThresholds> xfinity_thresholds = new Dictionary<int, MomentumThresholds>();
			xfinity_thresholds.Add( A_RANK, new MomentumThresholds( XFINITY_A_INCREASE_POS, XFINITY_A_DECREASE_POS ));
			xfinity_thresholds.Add( B_RANK, new MomentumThresholds( XFINITY_B_INCREASE_POS, XFINITY_B_DECREASE_POS ));
			xfinity_thresholds.Add( C_RANK, new MomentumThresholds( XFINITY_C_INCREASE_POS, XFINITY_C_DECREASE_POS ));
			   
			m_threshold_table.xfinity = xfinity_thresholds;

			//
			// TRUCK
			//
			Dictionary<int, MomentumThresholds> truck_thresholds = new Dictionary<int, MomentumThresholds>();
			truck_thresholds.Add( A_RANK, new MomentumThresholds( TRUCK_A_INCREASE_POS, TRUCK_A_DECREASE_POS ));
			truck_thresholds.Add( B_RANK, new MomentumThresholds( TRUCK_B_INCREASE_POS, TRUCK_B_DECREASE_POS ));
			truck_thresholds.Add( C_RANK, new MomentumThresholds( TRUCK_C_INCREASE_POS, TRUCK_C_DECREASE_POS ));
			  
			m_threshold_table.truck = truck_thresholds;

			//
			// DIRT
			//
			Dictionary<int, MomentumThresholds> dirt_thresholds = new Dictionary<int, MomentumThresholds>();
			dirt_thresholds.Add( A_RANK, new MomentumThresholds( DIRT_A_INCREASE_POS, DIRT_A_DECREASE_POS ));
			dirt_thresholds.Add( B_RANK, new MomentumThresholds( DIRT_B_INCREASE_POS, DIRT_B_DECREASE_POS ));
			dirt_thresholds.Add( C_RANK, new MomentumThresholds( DIRT_C_INCREASE_POS, DIRT_C_DECREASE_POS ));

			m_threshold_table.dirt = dirt_thresholds;
		}

		public int CalcMomentum( CalcMomemntumParams p )
		{
			int momentum = p.momentum;

			// GetByLeague picks the league's dictionary, and the indexer throws if p.rank is not
			// one of A_RANK, B_RANK or C_RANK.
			MomentumThresholds thresholds = m_threshold_table.GetByLeague( p.league )[p.rank];

			// Example: Cup, B rank (thresholds 9/10), momentum 2: a 9th-place finish gives 2+1=3,
			// and a 10th-place finish gives 2-3=-1, which the clamp raises to 0.
			if( p.finishPos <= thresholds.increasePos)
			{
				momentum = momentum + INCREASE_VAL;
			}
			else if (p.finishPos >= thresholds.decreasePos)
			{
				momentum = momentum + DECREASE_VAL;
			}

			// Clamping happens after the adjustment, so an increase at 3 stays 3 and a decrease
			// below zero stops at 0.
			momentum = DORNEMEXMath.iMax( momentum, MIN_MOMENTUM );
			momentum = DORNEMEXMath.iMin( momentum, MAX_MOMENTUM );

			return momentum;
		}
	}
}
