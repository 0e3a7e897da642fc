/*
 * Fills one row of the per-series reputation breakdown. SetData either shows signed rival, friend
 * and total scores in their reputation colors, or, when the player has no reputation in that
 * series, blanks all three to "--", dims the logo and hides the arrow.
 */
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORNEMEX.UI.Screens.Career_Reputation
{
    public class ReputationBreakdownRow : MonoBehaviour
    {
        [SerializeField]
        private Image m_series_logo;
        [SerializeField]
        private TextMeshProUGUI m_rival_score;
        [SerializeField]
        private TextMeshProUGUI m_other_negative_score;
        [SerializeField]
        private TextMeshProUGUI m_other_positive_score;
        [SerializeField]
        private TextMeshProUGUI m_friend_score;
        [SerializeField]
        private TextMeshProUGUI m_total_score;

        [SerializeField]
        private GameObject m_subarrow;

        public void SetData(Sprite series_logo, int rival_score, int friend_score, int total_score, bool has_reputation_in_series)
        {
            // Rival counts get a leading minus and friend counts a plus; for example, rival_score
            // 2 and friend_score 5 read "-2" and "+5", while the total's sign comes from
            // MakeSignedString.
            m_rival_score.text = has_reputation_in_series ? "-" + rival_score.ToString() : "--";
            m_friend_score.text = has_reputation_in_series ? "+" + friend_score.ToString() : "--";
            m_total_score.text = has_reputation_in_series ? Utility.StringUtil.MakeSignedString(total_score) : "--";

            m_rival_score.color = has_reputation_in_series ? MachStyleSupplier.reputationRivalColor : MachStyleSupplier.reputationUnselectedTextColor;
            m_friend_score.color = has_reputation_in_series ? MachStyleSupplier.reputationFriendColor : MachStyleSupplier.reputationUnselectedTextColor;
            m_total_score.color = has_reputation_in_series ? MachStyleSupplier.reputationSeriesTotalColor : MachStyleSupplier.reputationUnselectedTextColor;

            m_series_logo.sprite = series_logo;
            // A null material returns the Image to Unity's default UI material. The inactive state
            // uses the grayscale material with 0.2 alpha, which needs a CanvasGroup on the logo's
            // object.
            m_series_logo.material = has_reputation_in_series ? null : MachStyleSupplier.grayscaleUIMaterial;
            m_series_logo.GetComponent<CanvasGroup>().alpha = has_reputation_in_series ? 1f : 0.2f;

            m_subarrow.SetActive(has_reputation_in_series);
        }
    }
}
