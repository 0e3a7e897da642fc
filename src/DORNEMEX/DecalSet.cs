/*
 * Holds inspector-assigned sprite renderers for the decals of one car model in one league: six
 * secondary rectangles, with the third and fourth split into left and right, plus an array of
 * number sprites. It has no behavior of its own.
 */
using UnityEngine;
using DORNEMEX.CarManager;

namespace DORNEMEX
{
    internal class DecalSet : MonoBehaviour
    {
        #region "R&D"
        [SerializeField]
        public CarModel m_car_model;

        [SerializeField]
        public LeagueType m_league;

        [SerializeField]
        public SpriteRenderer m_secondary_rect_1;

        [SerializeField]
        public SpriteRenderer m_secondary_rect_2;

        [SerializeField]
        public SpriteRenderer m_secondary_rect_3l;

        [SerializeField]
        public SpriteRenderer m_secondary_rect_3r;

        [SerializeField]
        public SpriteRenderer m_secondary_rect_4l;

        [SerializeField]
        public SpriteRenderer m_secondary_rect_4r;

        [SerializeField]
        public SpriteRenderer[] m_number_sprites;

        #endregion
    }
}
