using DORNEMEX.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DORNEMEX.Game;

namespace DORNEMEX.UI.Elements.MachElements{
    /// <summary>
    /// Tile showing a driver's relationship as one of 11 levels, from RIVAL_5 (index 0) to FRIEND_5
    /// (index 10). Each level has a darkener and a color, and a level shows lit while its darkener
    /// is inactive.
    /// </summary>
    public class RelationshipTile : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
    {
        [SerializeField] private Image m_driver_headshot;
        [SerializeField] private TextMeshProUGUI m_driver_name;

        // Array of the darkener images 
        [SerializeField] private GameObject[] m_relationship_level_darkeners;
        // Array of the colors based on level
        [SerializeField] private Color[] m_relationship_colors; 
        // Background tint to the right 
        [SerializeField] private Image m_relationship_status_background;
        // Text display for the relationship status names
        [SerializeField] private TextMeshProUGUI m_relationship_status; 
        // The parent of the 'filled' portions of the tile
        [SerializeField] private GameObject m_full_group;
        // The parent of the UI when the driver is not available
        [SerializeField] private GameObject m_empty_group;
        // Animator for the tile
        [SerializeField] private Animator m_tile_anim;
        // Is this a selectable or display panel teim
        [SerializeField] private bool m_display_only;

        // The possible relationship stats
        const string FRIEND_5_TITLE = "FRIEND";
        const string FRIEND_4_TITLE = "HAPPY";
        const string FRIEND_3_TITLE = "KIND";
        const string FRIEND_2_TITLE = "NICE";
        const string FRIEND_1_TITLE = "POLITE";
        const string NEUTRAL_0_TITLE = "NEUTRAL";
        const string RIVAL_1_TITLE = "ANNOYED";
        const string RIVAL_2_TITLE = "UPSET";
        const string RIVAL_3_TITLE = "MAD";
        const string RIVAL_4_TITLE = "ANGRY";
        const string RIVAL_5_TITLE = "RIVAL";

        // Indices to handle the array the glow levels and the colors based on the current relationship value and vice versa
        const int RIVAL_5_INDEX = 0;
        const int RIVAL_4_INDEX = 1;
        const int RIVAL_3_INDEX = 2;
        const int RIVAL_2_INDEX = 3;
        const int RIVAL_1_INDEX = 4;
        const int NEUTRAL_0_INDEX = 5;
        const int FRIEND_1_INDEX = 6;
        const int FRIEND_2_INDEX = 7;
        const int FRIEND_3_INDEX = 8;
        const int FRIEND_4_INDEX = 9;
        const int FRIEND_5_INDEX = 10;

        
        int normal_anim = Animator.StringToHash("Tile_Normal");
        int deselected_anim = Animator.StringToHash("Tile_Deselected");
        
        bool m_is_selected;
        /// <summary>
        /// Selection changes only raise this flag; the animator state is played from Update, once,
        /// after the latest change.
        /// </summary>
        bool m_should_update_visual_state;
        /// <summary>
        /// The level UpdateLevel starts stepping from; every call to set_relationship_level_display
        /// sets it.
        /// </summary>
        int m_last_level_index;

        IMachMenuButtonDisplayable m_data;

        private void set_state_to_regular()
        {
            // Turn on the "full" panel. 
            m_full_group.SetActive(true);
            m_empty_group.SetActive(false);
            m_tile_anim.Play(normal_anim);
        }

        private void set_state_to_disabled()
        {
            m_should_update_visual_state = true;

            // Set the driver to nothing & turn off the headshot
            m_driver_name.text = "--"; 
            m_driver_headshot.gameObject.SetActive(false);

            // Turn off all the darker glows
            foreach(var go in m_relationship_level_darkeners)
            {
                go.SetActive(true);
            }

            // Then set the "neutral" status, which will show all them all being off
            set_relationship_level_display(NEUTRAL_0_INDEX); 

            // Set the relationship status
            m_relationship_status.text = "--";

            // Turn off the "Filled" 
            m_full_group.SetActive(false); 

            // And turn on the "empty" group
            m_empty_group.SetActive(true); 
        }

        private void set_state_to_selected()
        {
            m_should_update_visual_state = true;
            m_is_selected = true;
            // Turn on the "full" panel. 
            m_full_group.SetActive(true);
            m_empty_group.SetActive(false);
        }

        private void set_state_to_deselected()
        {
            m_should_update_visual_state = true;

            if(!m_data.IsEnabled())
            {
                set_state_to_disabled();
            }

            m_is_selected = false;
        }

        private void update_visual_state()
        {
            // Selected and disabled tiles play the normal state; only enabled, unselected tiles
            // dim.
            if(m_is_selected || !m_data.IsEnabled())
            {
                m_tile_anim.Play(normal_anim);
            }
            else
            {
                m_tile_anim.Play(deselected_anim);
            }

            m_should_update_visual_state = false;
        }

        private void maybe_update_visual_state()
        {
            if(m_should_update_visual_state)
            {
                update_visual_state();
            }
        }

        /// <summary>
        /// Lights only the given level. Callers must darken the others first (SetData, disable) or
        /// re-darken the previous one (UpdateLevel).
        /// </summary>
        private void set_relationship_level_display(int value)
        {
            // Turn the current level indicator ON - turn this number BACK ON because it would have been turned off at the start of the glow updating
            m_relationship_level_darkeners[value].SetActive(false); 
            m_relationship_status_background.color = m_relationship_colors[value]; // Change the color of the background tile to darker reds - this will change upon the character
            // Keep track of what the last number was so that if another score change occurs, we know exactly where the number is at during a lerp
            m_last_level_index = value;
        }

        // Coroutine for our tile glow - this is meant to "light up" in levels and then turn the other levels off once a level is reached
        // Speed can be adjusted via the WaitForSeconds call
        public IEnumerator UpdateLevel(int new_score)
        {
            // Steps one level at a time from m_last_level_index, 0.16 s per level. For example,
            // index 5 to 8 relights 6, 7 and 8 in turn, about 0.48 s. An equal level skips both
            // loops and only restores the text.
            int new_level_idx = calculate_level_index_from_score(new_score);
            
            // If the number is greater than the last known index
            if(new_level_idx >= m_last_level_index)
            {
                for (int i = m_last_level_index + 1; i <= new_level_idx; i++)
                {
                    // Turn the NEXT number OFF when this animation plays - this creates the effect of the darkener actually "lighting up" 
                    m_relationship_level_darkeners[i - 1].SetActive(true); // Make next number visible before the current number gets turned off
                    // Remove the text - we do this to create an "off" text for the wait time
                    m_relationship_status.text = string.Empty;

                    yield return new WaitForSeconds(.08f);
                    set_relationship_level_display(i);
                    yield return new WaitForSeconds(.08f);
                }
            }
            else // if the new score is LOWER than the last known index
            {
                for (int i = m_last_level_index - 1; i >= new_level_idx; i--)
                {
                    // Turn the NEXT number OFF when this animation plays - this creates the effect of the darkener actually "lighting up" 
                    m_relationship_level_darkeners[i+1].SetActive(true);
                    // Remove the text - we do this to create an "off" text for the wait time
                    m_relationship_status.text = string.Empty;

                    yield return new WaitForSeconds(.08f);
                    set_relationship_level_display(i);
                    yield return new WaitForSeconds(.08f);
                }
            }

            // The status text is blank during the steps and comes back only here, so stopping the
            // coroutine early leaves it empty.
            m_last_level_index = new_level_idx;
            m_relationship_status.text = determine_text_based_on_level_idx(new_level_idx);
           
        }

        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            if (m_data.IsEnabled())
            {
                m_driver_headshot.gameObject.SetActive(true);
                m_driver_headshot.sprite = m_data.GetImage();
                m_driver_name.text = m_data.GetTitle();

                // Turn all of the darkeners ON to start
                foreach (var go in m_relationship_level_darkeners)
                {
                    go.SetActive(true);
                }

                // Grab the data value and convert it to the internal level for easier conversions
                int score = m_data.GetInt();
                int new_level_idx = calculate_level_index_from_score(score);
                // Then using that converted value, determine which index you are on - aka which darkener image & color should be visible
                set_relationship_level_display(new_level_idx);
                
                // Set the text to display the relationship based on the converted level index
                m_relationship_status.text = determine_text_based_on_level_idx(new_level_idx);

                // Display-only tiles always show as selected.
                if (m_is_selected || m_display_only)
                {
                    set_state_to_selected();
                }
                else
                {
                    // Data is enabled on this path, so deselecting only clears m_is_selected and
                    // raises the visual-update flag.
                    set_state_to_deselected();
                }
            }
            else
            {
                set_state_to_disabled();
            }

            gameObject.SetActive(m_data.IsVisible());
        }

        
        private int calculate_level_index_from_score(int score)
        {
            // Determines the level index for the relationship value using the score
            int internal_level = calculate_internal_level_based_on_score(score);

            return convert_internal_level_to_level_index(internal_level);
        }

        private int calculate_internal_level_based_on_score(int score)
        {
            // Uses the relation manager to determine the internal level number for the relationship
            RelationManager manager = new RelationManager();
            int level = manager.ConvertScoreToLevel(score);
            // Relation Manager converts all scores to positive values and doesn't preserve the original sign, so we need to do that conversion manually here.
            level *= (score < 0) ? -1 : 1;

            return level;
        }

        /// <summary>
        /// Levels clamp at both ends: -5 or below gives index 0, and 5 or above gives index 10.
        /// Level 0 is neutral (5), so -3 gives 2 and 2 gives 7.
        /// </summary>
        private int convert_internal_level_to_level_index(int level)
        {
            //
            // negatives
            //
            if (level <= -5)
            {
                return RIVAL_5_INDEX;
            }

            if (level <= -4)
            {
                return RIVAL_4_INDEX;
            }

            if (level <= -3)
            {
                return RIVAL_3_INDEX;
            }

            if (level <= -2)
            {
                return RIVAL_2_INDEX;
            }

            if (level <= -1)
            {
                return RIVAL_1_INDEX;
            }

            //
            // positives
            //
            if (level < 1)
            {
                return NEUTRAL_0_INDEX;
            }

            if (level < 2)
            {
                return FRIEND_1_INDEX;
            }

            if (level < 3)
            {
                return FRIEND_2_INDEX;
            }

            if (level < 4)
            {
                return FRIEND_3_INDEX;
            }

            if (level < 5)
            {
                return FRIEND_4_INDEX;
            }

            return FRIEND_5_INDEX;
        }

        /// <summary>
        /// Maps an index back to its title; any index outside 0 to 10 yields empty text.
        /// </summary>
        private string determine_text_based_on_level_idx(int level_idx)
        {
            if (level_idx == RIVAL_5_INDEX)
            {
                return RIVAL_5_TITLE;
            }

            if (level_idx == RIVAL_4_INDEX)
            {
                return RIVAL_4_TITLE;
            }

            if (level_idx == RIVAL_3_INDEX)
            {
                return RIVAL_3_TITLE;
            }

            if (level_idx == RIVAL_2_INDEX)
            {
                return RIVAL_2_TITLE;
            }

            if (level_idx == RIVAL_1_INDEX)
            {
                return RIVAL_1_TITLE;
            }

            if (level_idx == NEUTRAL_0_INDEX)
            {
                return NEUTRAL_0_TITLE;
            }

            if (level_idx == FRIEND_1_INDEX)
            {
                return FRIEND_1_TITLE;
            }

            if (level_idx == FRIEND_2_INDEX)
            {
                return FRIEND_2_TITLE;
            }

            if (level_idx == FRIEND_3_INDEX)
            {
                return FRIEND_3_TITLE;
            }

            if (level_idx == FRIEND_4_INDEX)
            {
                return FRIEND_4_TITLE;
            }

            if (level_idx == FRIEND_5_INDEX)
            {
                return FRIEND_5_TITLE;
            }

            return string.Empty;
        }

        private void Update()
        {
            maybe_update_visual_state();
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            yield break;
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
            set_state_to_deselected();
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
        {
            return m_data.IsEnabled();
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable()
        {
            return m_data.IsSelectable();
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsVisible()
        {
            return m_data.IsVisible();
        }
    }
}
