/*
 * Fills a hot-seat card with a goal, a track, a team logo and a payout.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class HotSeatVisualDisplay : MonoBehaviour {
		[SerializeField]
		private TextMeshProUGUI m_goal_text_display;
		[SerializeField]
		private Image m_team_logo;
		[SerializeField]
		private TextMeshProUGUI m_payout_text;
		[SerializeField]
		private Image m_accent;

		/// <summary>
		/// The goal goes on the first line in the title font. The second line uses the subtitle
		/// font and a black colour tag, followed by "AT" and the upper-cased track name. The payout
		/// is formatted as cash, and the accent takes the career colour.
		/// </summary>
		public void SetData(string goal, string track_name, Sprite team_logo, int payout)
		{
			string goal_text = MachStyleSupplier.verticalStatTitleFont + goal + "\n"
				+ MachStyleSupplier.verticalStatSubtitleFont + "<color=#000000ff>AT " + track_name.ToUpper();

			m_goal_text_display.text = goal_text;
			m_team_logo.sprite = team_logo;
			m_payout_text.text = DORNEMEX.Utility.StringUtil.MakeCashString(payout);
			m_accent.color = MachStyleSupplier.modeTopBarCareerColor;
		}
	}
}
