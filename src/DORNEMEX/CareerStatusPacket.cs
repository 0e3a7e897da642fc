/*
 * Plain holder for career leagues, car and employee counts and garage ownership.
 */
using UnityEngine;

namespace DORNEMEX
{
	namespace GameState
	{
		public class CareerStatusPacket
		{
			public LeagueType currentLeague;
			public LeagueType highestLeague;
			public int numCars;
			public int numEmployees;
			public bool hasGarage;
		}
	}
}
