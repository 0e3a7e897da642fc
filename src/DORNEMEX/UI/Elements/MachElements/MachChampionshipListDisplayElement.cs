/*
 * Draws one championship season entry in a list: a title, an ordinal place, a percent-complete
 * label with a fill bar, a series logo or a dashed placeholder, and a background sprite. The
 * selected and deselected looks come from OverlapingButtonAnimationSystem, which Start must Init
 * before the list drives it. SetData stores the data, picks an animation state, sets visibility
 * and redraws once. Update then redraws every frame from m_data and blends the title colour with
 * the current zoom amount. The interface queries and OnDeselected read m_data with no null check,
 * so SetData has to run first.
 */
using DORNEMEX;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Utility;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachChampionshipListDisplayElement : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
    {
        #region Public members
        #endregion

        #region Protected and Private members
        [SerializeField] private TextMeshProUGUI m_title_text;
        [SerializeField] private Image m_logo_selected_image;
        [SerializeField] private Image m_logo_deselected_image;
        [SerializeField] private Image m_selected_background;
        [SerializeField] private Image m_deselected_background;
        [SerializeField] private TextMeshProUGUI m_place_text;
        [SerializeField] private TextMeshProUGUI m_percent_complete_text;
        [SerializeField] private GameObject m_dashed_rect;
        [SerializeField] private RectTransform m_season_fillbar_background;
        [SerializeField] private RectTransform m_season_fillbar_fill;
        /// <summary>
        /// Used in place of the data's background when GetImage2 returns null.
        /// </summary>
        [SerializeField] private Sprite erase_selected_background_image;
        [SerializeField] private Sprite erase_deselected_background_image;
        [SerializeField] private OverlapingButtonAnimationSystem m_overlaping_button_anim_sys;

        /// <summary>
        /// Stays null until SetData runs. While it is null, do_update draws a blank "Start New
        /// Season" entry.
        /// </summary>
        private IMachMenuButtonDisplayable m_data;
        #endregion

        private void set_state_to_regular(bool instant)
        {
            m_overlaping_button_anim_sys.SetSelected(false, instant);
        }

        /// <summary>
        /// Makes the same call as set_state_to_regular, so a disabled entry is drawn like an
        /// unselected one.
        /// </summary>
        private void set_state_to_disabled(bool instant)
        {
            m_overlaping_button_anim_sys.SetSelected(false, instant);
        }

        private void set_state_to_selected(bool instant)
        {
            m_overlaping_button_anim_sys.SetSelected(true, instant);
        }

        /// <summary>
        /// Deselection always animates (instant false), whether or not the entry is enabled.
        /// </summary>
        private void set_state_to_deselected()
        {
            if (!m_data.IsEnabled())
            {
                set_state_to_disabled(false);
            }
            else
            {
                set_state_to_regular(false);
            }
        }

        private void update_helper(string title, bool use_small_bar, int place, int race_count, int race_total, Sprite series_logo, Sprite background_image)
        {
            // An empty title shows the "Start New Season" label. A missing m_data produces this
            // case because do_update passes string.Empty.
            if (title != string.Empty)
            {
                m_title_text.text = title;
            }
            else
            {
                m_title_text.text = "Start New Season";
            }

            // A place of zero or below leaves the place text blank. Otherwise the number goes to
            // StringUtil.MakeOrdinalString.
            if (place > 0)
            {
                m_place_text.text = StringUtil.MakeOrdinalString(place);
            }
            else
            {
                m_place_text.text = string.Empty;
            }

            // The guard avoids dividing by zero. For example, race_count 3 of race_total 12 gives
            // a ratio of 0.25, so the label reads 25 and the fill is a quarter of the background
            // width (400 gives 100). The int cast truncates, so 2 of 3 shows 66. The ratio is not
            // clamped, so a count above the total goes past 100 and the fill grows wider than the
            // background.
            if (race_total > 0)
            {
                // Style strings from MachStyleSupplier are put in front of the number and in front
                // of the " COMPLETE" label.
                m_percent_complete_text.text = MachStyleSupplier.gridStatAmountFont + (int)(((float)race_count / (float)race_total) * 100.0f) + "%" + MachStyleSupplier.gridStatLabelFont + " COMPLETE";
                m_season_fillbar_fill.sizeDelta = new Vector2(m_season_fillbar_background.sizeDelta.x * ((float)race_count / (float)race_total), m_season_fillbar_fill.sizeDelta.y);
                m_season_fillbar_fill.gameObject.SetActive(true);
                m_season_fillbar_background.gameObject.SetActive(true);
            }
            else
            {
                m_percent_complete_text.text = string.Empty;
                m_season_fillbar_fill.gameObject.SetActive(false);
                m_season_fillbar_background.gameObject.SetActive(false);
            }

            // A logo fills both the selected and deselected images and hides the dashed rectangle.
            // Without a logo, both images are hidden and the dashed rectangle stands in for them.
            if (series_logo != null)
            {
                m_logo_selected_image.gameObject.SetActive(true);
                m_logo_selected_image.sprite = series_logo;

                m_logo_deselected_image.gameObject.SetActive(true);
                m_logo_deselected_image.sprite = series_logo;

                m_dashed_rect.SetActive(false);
            }
            else
            {
                m_logo_selected_image.gameObject.SetActive(false);
                m_logo_deselected_image.gameObject.SetActive(false);
                m_dashed_rect.SetActive(true);
            }

            if (background_image != null)
            {
                m_selected_background.sprite = background_image;
                m_deselected_background.sprite = background_image;
            }
            else
            {
                m_selected_background.sprite = erase_selected_background_image;
                m_deselected_background.sprite = erase_deselected_background_image;
            }

            // Runs on every redraw. The deselected copies always use the grayscale material.
            m_deselected_background.material = MachStyleSupplier.grayscaleUIMaterial;
            m_logo_deselected_image.material = MachStyleSupplier.grayscaleUIMaterial;
        }

        /// <summary>
        /// Called from Update every frame and once more at the end of SetData.
        /// </summary>
        private void do_update()
        {
            if (m_data != null)
            {
                update_helper(m_data.GetTitle(), m_data.GetBool(), m_data.GetInt(), m_data.GetInt2(), m_data.GetInt3(), m_data.GetImage(), m_data.GetImage2());
            }
            else
            {
                update_helper(string.Empty, true, 0, 0, 0, null, null);
            }

            // Color.Lerp clamps its factor to 0..1, so the title follows the zoom animation. A
            // zoom amount of 0.5 gives the colour halfway between normal and selected.
            m_title_text.color = Color.Lerp(MachStyleSupplier.gridTileTextColor, MachStyleSupplier.gridTileSelectedTextColor, m_overlaping_button_anim_sys.GetZoomAmt());
        }

        #region MonoBehaviour methods
        private void Start()
        {
            m_overlaping_button_anim_sys.Init();
        }

        private void Update()
        {
            do_update();
        }
        #endregion

        #region IMachListable<IMachMenuButtonDisplayable> methods
        /// <summary>
        /// For enabled data, an entry that is already selected is re-selected with animation, and
        /// any other entry snaps instantly to regular. Disabled data also snaps instantly.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            if (m_data.IsEnabled())
            {
                if (m_overlaping_button_anim_sys.GetSelected())
                {
                    set_state_to_selected(false);
                }
                else
                {
                    set_state_to_regular(true);
                }
            }
            else
            {
                set_state_to_disabled(true);
            }

            // A hidden entry is deactivated, so Update stops redrawing it. The do_update call
            // below still refreshes it once.
            gameObject.SetActive(m_data.IsVisible());

            do_update();
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected(false);
        }

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            // Yielding the returned enumerator makes this coroutine finish only when the animation
            // system's interaction sequence ends.
            yield return m_overlaping_button_anim_sys.OnInteracted();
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
        #endregion
    }
}
