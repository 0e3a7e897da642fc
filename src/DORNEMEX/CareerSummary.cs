/*
 * Holds a season count and the next track name, which reads "--" until it is set.
 */
using UnityEngine;

namespace DORNEMEX
{
	namespace GameState
	{
		public class CareerSummary
		{
			public CareerSummary() {nextTrack = "--";}
			
			public int seasonCount;
			public string nextTrack;
		}
	}
}
