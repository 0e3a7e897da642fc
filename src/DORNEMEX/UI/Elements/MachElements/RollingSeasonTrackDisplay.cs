/*
 * Binds a row of RollingSeasonTile children to rolling-season data elements and plays one Update
 * animator state when asked. Initialize gives the tile at each child index the element with the
 * same index. Animate_Update wraps the Update state in a single non-looping sequence block and
 * yields until the animation system finishes it.
 */
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Utility;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


namespace DORNEMEX.UI.Elements.MachElements
{
    public class RollingSeasonTrackDisplay : MonoBehaviour
    {
        [SerializeField] private Transform m_button_attach_point;

        [SerializeField] private Animator m_anim;

        const string UPDATE = "Update";

        const bool IS_NOT_SKIPPABLE = false;
        const bool IS_NOT_LOOPING = false;
        const bool IS_SKIPPABLE = true;

        private List<RollingSeasonDataElement> m_data;

        private const int ROLLING_SEASON_RACE_COUNT = 4;

        private DORNEMEXAnimationSystem m_anim_system = new DORNEMEXAnimationSystem();

        public void Initialize(List<RollingSeasonDataElement> data_els, bool is_leader)
        {
            m_data = data_els;

            // now bind the data
            List<RollingSeasonTile> viewing_tiles = new List<RollingSeasonTile>();
            // Tiles are bound in child order, so the data list needs at least as many elements as
            // there are children, or the indexing throws.
            for (int button_index = 0; button_index < m_button_attach_point.childCount; button_index++)
            {
                Transform button_trans = m_button_attach_point.GetChild(button_index);
                RollingSeasonTile new_round_tile = button_trans.GetComponent<RollingSeasonTile>();
                viewing_tiles.Add(new_round_tile);
            }


            for (int data_index = 0; data_index < viewing_tiles.Count; data_index++)
            {
                ((IMachListable<IMachMenuButtonDisplayable>)viewing_tiles[data_index]).SetData(m_data[data_index]);
            }
        }

        public IEnumerator Animate_Update(bool plays_sound)
        {
            List<IAnimatableSequenceBlock> trans_seq_list = new List<IAnimatableSequenceBlock>();

            DORNEMEXAnimator update_animation = new DORNEMEXAnimator(m_anim, UPDATE, IS_NOT_SKIPPABLE);

            trans_seq_list.Add(new DORNEMEXAnimSequenceAnimator(update_animation, IS_SKIPPABLE));

            DORNEMEXAnimSequence trans_seq = new DORNEMEXAnimSequence(trans_seq_list, IS_NOT_LOOPING);

            // The caller's coroutine resumes only after the Update state has finished playing.
            yield return m_anim_system.PlayTransition(trans_seq, IS_NOT_SKIPPABLE);
        }
    }
}
