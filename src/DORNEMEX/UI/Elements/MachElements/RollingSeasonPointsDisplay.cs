/*
 * Shows one player's rolling-season points as a title, a row of RollingSeasonTile children under
 * an attach point, and a total. Initialize binds each child tile to the data element with the same
 * index, adds up the ints of the first four, shows that total, and builds the leader or non-leader
 * animator and skips it to its end. Animate_Update builds a sequence: it plays the Update animator
 * state, blanks the total, then counts the display up one point at a time, with an optional count
 * sound and a short wait at each step.
 */
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Utility;

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


namespace DORNEMEX.UI.Elements.MachElements
{
    public class RollingSeasonPointsDisplay : MonoBehaviour
    {
        //TMProGUI
        [SerializeField] private TextMeshProUGUI m_player_title;
        [SerializeField] private TextMeshProUGUI m_total_points_display;

        [SerializeField] private Transform      m_button_attach_point;

        [SerializeField] private Animator       m_anim;

        /// <summary>
        /// These are animator state names, passed to DORNEMEXAnimator together with m_anim.
        /// </summary>
        const string UPDATE = "Update";

        const string PRESENT    = "Present Leader";
        const string UNPRESENT = "UnPresent Leader";

        const bool IS_NOT_SKIPPABLE = false;
        const bool IS_NOT_LOOPING   = false;
        const bool IS_SKIPPABLE     = true;

        private List<RollingSeasonDataElement> m_data;

        /// <summary>
        /// Initialize adds to this value; Animate_Update resets it to zero and sums it again.
        /// </summary>
        private int m_total_points;

        /// <summary>
        /// Only data indices 0 to 3 count toward the total in Initialize; tiles bound to later
        /// indices add nothing.
        /// </summary>
        private const int ROLLING_SEASON_RACE_COUNT = 4;

        private DORNEMEXAnimationSystem m_anim_system = new DORNEMEXAnimationSystem();

        public void SetPlayerNumber(int player_number)
        {
            // For example, 2 gives "PLAYER 2". SetPlayerName writes over the same label.
            m_player_title.text =  "PLAYER " + player_number;
        }

        public void SetPlayerName(string name)
        {
            m_player_title.text = name;
        }

        public void Initialize(List<RollingSeasonDataElement> data_els, bool is_leader)
        {
            m_data = data_els;

            // now bind the data
            List<RollingSeasonTile> viewing_tiles = new List<RollingSeasonTile>();
            // Tiles are collected in child order, and the tile at child index i gets m_data[i].
            // The data list must therefore have at least as many elements as there are children,
            // or the indexing throws.
            for (int button_index = 0; button_index < m_button_attach_point.childCount; button_index++)
            {
                
                Transform button_trans = m_button_attach_point.GetChild(button_index);
                RollingSeasonTile new_round_tile = button_trans.GetComponent<RollingSeasonTile>();
                viewing_tiles.Add(new_round_tile);
            }


            for (int data_index = 0; data_index < viewing_tiles.Count; data_index++)
            {
                ((IMachListable<IMachMenuButtonDisplayable>)viewing_tiles[data_index]).SetData(m_data[data_index]);
                // Worked example: with five tiles and ints 10, 8, 6, 4, 2, the total is 10+8+6+4 =
                // 28, and the fifth adds 0.
                m_total_points += data_index < ROLLING_SEASON_RACE_COUNT ? m_data[data_index].GetInt() : 0;
            }

            set_total_points_display(m_total_points);

            DORNEMEXAnimator leader_anim = Animate_Show_Leader(is_leader);
            // The animator is not played through m_anim_system; it is skipped to its end so the
            // display starts in its final leader pose.
            leader_anim.SkipToEnd();
        }

        public IEnumerator Animate_Update(bool plays_sound)
        {
            List<IAnimatableSequenceBlock> trans_seq_list = new List<IAnimatableSequenceBlock>();
            m_total_points = 0;

            DORNEMEXAnimator update_animation     = new DORNEMEXAnimator(m_anim, UPDATE, IS_NOT_SKIPPABLE);

            // The Update animator block is first in the sequence, so the count-up starts only
            // after it.
            trans_seq_list.Add(new DORNEMEXAnimSequenceAnimator(update_animation, IS_SKIPPABLE));

            // Set it to 0 at this point
            // So to do the animation properly, I needed this step
            trans_seq_list.Add(new DORNEMEXAnimSequenceAction(() =>
            {
                    // Zero is drawn as an empty field by set_total_points_display, so the total
                    // vanishes before the count begins.
                    set_total_points_display(0);
            }));

            //
            // Create a new animation sequece, for each point interval, 
            // and add the sequence to the transition sequences list
            //

            for (int step = 1; step < m_data.Count; step++)
            {
                m_total_points += m_data[step].GetInt();
            }

            // Runs from 0 to the total inclusive, so a total of 5 gives six display steps and 0.06
            // s of waits.
            for (int step = 0; step <= m_total_points; step++)
            {
                // create new sequence and set some time info
                int points = step;
                if (plays_sound)
                {
                    // With sound enabled, each step is preceded by one count sound.
                    trans_seq_list.Add(new DORNEMEXAnimSequenceSound(DORNEMEX.AudioSystem.UISound.Count, IS_SKIPPABLE));
                }
                trans_seq_list.Add(new DORNEMEXAnimSequenceAction(() =>
                {
                    set_total_points_display(points);
                }));
                trans_seq_list.Add(new DORNEMEXAnimSequenceWait(.010f));
            }

            DORNEMEXAnimSequence trans_seq = new DORNEMEXAnimSequence(trans_seq_list, IS_NOT_LOOPING);

            // Yields until the animation system finishes the whole sequence; the transition cannot
            // be skipped as a whole.
            yield return m_anim_system.PlayTransition(trans_seq, IS_NOT_SKIPPABLE);
        }

        public DORNEMEXAnimator Animate_Show_Leader(bool show)
        {
            DORNEMEXAnimator ret_val;
            // Only builds the animator and does not play it; the caller decides whether to play it
            // or skip it to its end.
            if (show)
            {
                ret_val = new DORNEMEXAnimator(m_anim, PRESENT, IS_NOT_SKIPPABLE);
            }
            else
            {
                ret_val = new DORNEMEXAnimator(m_anim, UNPRESENT, IS_NOT_SKIPPABLE);
            }

            return ret_val;
        }

        private void set_total_points_display(int points)
        {
            // Zero or negative points leave the field empty instead of showing a number.
            if(points > 0)
            {
                m_total_points_display.text = points.ToString();
            }
            else
            {
                m_total_points_display.text = string.Empty;
            }
        }


    }
}
