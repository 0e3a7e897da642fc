/*
 * Fills a row of star images in order to show a rank, and can mark the stars a player adds above a
 * team's rank with a separate sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements {
    public class StarDisplay : MonoBehaviour{

        [SerializeField]
        UnityEngine.UI.Image[] m_ordered_stars;

        /// <summary>
        /// The first rank stars are filled and the rest are empty. Rank 3 on five stars fills stars
        /// 0 to 2; a rank of 0 or less leaves all empty.
        /// </summary>
        public void SetStars(int rank) {
            for (int i = 0; i < m_ordered_stars.Length; i++) {
                m_ordered_stars[i].sprite = (i < rank)
                    ? MachStyleSupplier.teamRankingFilled
                    : MachStyleSupplier.teamRankingEmpty;
            }
        }

        /// <summary>
        /// With teamRank 2 and playerRank 4 on five stars, stars 0 and 1 are filled, 2 and 3 get
        /// the player sprite, and 4 is empty.
        /// </summary>
        public void SetStars(int teamRank, int playerRank) {
            if (playerRank <= teamRank) {
                SetStars(teamRank);
                return;
            }

            for (int i = 0; i < m_ordered_stars.Length; i++) {
                if (i >= playerRank) {
                    m_ordered_stars[i].sprite = MachStyleSupplier.teamRankingEmpty;
                } else if (i >= teamRank) {
                    m_ordered_stars[i].sprite = MachStyleSupplier.teamRankingPlayerFilled;
                } else {
                    m_ordered_stars[i].sprite = MachStyleSupplier.teamRankingFilled;
                }
            }
        }
    }
}
