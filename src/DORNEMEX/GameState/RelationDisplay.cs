/*
 * Describes a driver relationship for display: the driver's id, name, headshot and car number,
 * plus a score compared against fixed bands.
 */
using UnityEngine;
using DORNEMEX.UI;

namespace DORNEMEX.GameState
{
	public class RelationDisplay
	{
		public RelationDisplay() {}


		public PersonaId personaId;
		public UnityEngine.Sprite headShot;
		public int carNumber;
		public UnityEngine.Sprite carNumberImg;
		public string driverName;
		public string driverLastName;

		public int score;
		/// <summary>
		/// The bands are fixed. The score runs from -140 to 140 around 0. The values -100 and 100
		/// mark mad and friendly, and -20 and 20 mark the first angry and pleasant levels.
		/// </summary>
		public int maxAnger { get { return -140; } }
		public int baseScore { get { return 0; } }
		public int madThreshold { get { return -100; } }
		public int maxFriendly { get { return 140; } }
		public int friendlyThreshold { get { return 100; } }
		public int pleasantLevel1Threshold { get { return 20; } }
		public int angryLevel1Threshold { get { return -20; } }
		
	}
}
