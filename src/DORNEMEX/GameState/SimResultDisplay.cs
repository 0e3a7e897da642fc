/*
 * Holds a simulated event's league and season event, and the winner's number, number image and
 * name.
 */
using UnityEngine;
using DORNEMEX.UI;

namespace DORNEMEX.GameState
{
	public class SimResultDisplay
	{
		public ILeagueInfo league;
		public SeasonEvent seasonEvent;
		public int winnerNumber;
		public UnityEngine.Sprite winnerNumberImg;
		public string winnerName;
	}
}
