/*
 * One credits row: the two text fields that the credits populator fills with a song title and with
 * its artist and album.
 */
using DORNEMEX.Types;
using DORNEMEX.UI.Elements;
using DORNEMEX.AudioSystem;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORNEMEX.UI.MusicCredits
{
	public class MusicCreditPanel : MonoBehaviour
	{
		// ------------------------------------------------------
		// BEGIN MEMBERS

		public TextMeshProUGUI Track;
		public TextMeshProUGUI Artist;
		
		// END MEMBERS
		// ------------------------------------------------------
	}
}
