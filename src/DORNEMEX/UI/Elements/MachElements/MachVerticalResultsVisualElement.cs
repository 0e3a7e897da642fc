/*
 * Renders one row of a vertical results list from an IMachMenuButtonDisplayable item. SetData
 * stores the item, applies a style state and shows or hides the whole object. Update then refills
 * the text, the logo and the optional sub-displays every frame from that same stored item. Styling
 * comes from static MachStyleSupplier members: GetBool swaps between the regular and the
 * "Selected" text sizes and colors, and GetBool2 and GetBool3 choose the background sprite and
 * tint. The regular, selected and disabled states share one styling path, so they differ only in
 * the m_is_selected flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    /// <summary>
    /// Every member except Update reads m_data without checking it, so SetData must run before the
    /// list selects, deselects, queries or enables this row.
    /// </summary>
    public class MachVerticalResultsVisualElement : AMachVisual, IMachListable<IMachMenuButtonDisplayable>,
    IMachVListControlDisplayable, IMGIAnimatable
    {
        [SerializeField]
        private TextMeshProUGUI m_label_main;

        [SerializeField]
        private TextMeshProUGUI m_label_pos;

        [SerializeField]
        private TextMeshProUGUI m_label_championship_pts;

        [SerializeField]
        private TextMeshProUGUI m_label_playoff_pts;

        [SerializeField]
        private TextMeshProUGUI m_label_wins;

        [SerializeField]
        private Image m_logo_image;

        [SerializeField]
        private Image m_bg;

        [SerializeField]
        private GameObject m_wins_display;

        /// <summary>
        /// Source item for the row, replaced on each SetData call; Update treats null as having no
        /// data and blanks the labels.
        /// </summary>
        private IMachMenuButtonDisplayable m_data;

        /// <summary>
        /// Remembers selection so that a SetData call on a row that is already selected restyles it
        /// through set_state_to_selected. It is cleared by set_state_to_regular and set again only
        /// by set_state_to_selected.
        /// </summary>
        private Boolean m_is_selected;

        private void set_state_to_regular()
        {
            // When GetBool is true, every label switches to the Selected text size and the main
            // and position labels take the selected text color. The wins and points labels use the
            // SelectedReq color in both branches.
            Boolean is_filled_match = this.m_data.GetBool();
            if(!is_filled_match)
            {
                this.m_label_main.font = MachStyleSupplier.verticalListResultsFont;
                this.m_label_main.color = MachStyleSupplier.verticalListResultsTextColor;
                this.m_label_main.fontSize = MachStyleSupplier.verticalListResultsTextSize;

                this.m_label_pos.font = MachStyleSupplier.verticalListResultsFont;
                this.m_label_pos.color = MachStyleSupplier.verticalListResultsTextColor;
                this.m_label_pos.fontSize = MachStyleSupplier.verticalListResultsTextSize;

                this.m_label_wins.font = MachStyleSupplier.verticalListResultsFont;
                this.m_label_wins.color = MachStyleSupplier.verticalListResultsSelectedReqTextColor;
                this.m_label_wins.fontSize = MachStyleSupplier.verticalListResultsTextSize;

                this.m_label_playoff_pts.font = MachStyleSupplier.verticalListResultsFont;
                this.m_label_playoff_pts.color = MachStyleSupplier.verticalListResultsSelectedReqTextColor;
                this.m_label_playoff_pts.fontSize = MachStyleSupplier.verticalListResultsTextSize;

                this.m_label_championship_pts.font = MachStyleSupplier.verticalListResultsFont;
                this.m_label_championship_pts.color = MachStyleSupplier.verticalListResultsSelectedReqTextColor;
                this.m_label_championship_pts.fontSize = MachStyleSupplier.verticalListResultsTextSize;
            }
            else
            {
                this.m_label_main.font = MachStyleSupplier.verticalListResultsFont;
                this.m_label_main.color = MachStyleSupplier.verticalListResultsSelectedTextColor;
                this.m_label_main.fontSize = MachStyleSupplier.verticalListResultsSelectedTextSize;

                this.m_label_pos.font = MachStyleSupplier.verticalListResultsFont;
                this.m_label_pos.color = MachStyleSupplier.verticalListResultsSelectedTextColor;
                this.m_label_pos.fontSize = MachStyleSupplier.verticalListResultsSelectedTextSize;

                this.m_label_wins.font = MachStyleSupplier.verticalListResultsFont;
                this.m_label_wins.color = MachStyleSupplier.verticalListResultsSelectedReqTextColor;
                this.m_label_wins.fontSize = MachStyleSupplier.verticalListResultsSelectedTextSize;

                this.m_label_playoff_pts.font = MachStyleSupplier.verticalListResultsFont;
                this.m_label_playoff_pts.color = MachStyleSupplier.verticalListResultsSelectedReqTextColor;
                this.m_label_playoff_pts.fontSize = MachStyleSupplier.verticalListResultsSelectedTextSize;

                this.m_label_championship_pts.font = MachStyleSupplier.verticalListResultsFont;
                this.m_label_championship_pts.color = MachStyleSupplier.verticalListResultsSelectedReqTextColor;
                this.m_label_championship_pts.fontSize = MachStyleSupplier.verticalListResultsSelectedTextSize;
            }

            // The plain results background sprite is used only when all three flags are false; any
            // one of them switches to the selected sprite.
            if (!is_filled_match && !this.m_data.GetBool2() && !this.m_data.GetBool3())
            {
                this.m_bg.sprite = MachStyleSupplier.verticalListResultsBg;
            }
            else
            {
                this.m_bg.sprite = MachStyleSupplier.verticalListResultsSelectedBg;
            }

            // GetBool2 wins over GetBool3 when both are set. For example, GetBool2 true with
            // GetBool false gives verticalListResultsRedBgColor. With neither set, the tint is the
            // selected background color whatever GetBool is.
            if (this.m_data.GetBool2())
            {
                this.m_bg.color = is_filled_match ? MachStyleSupplier.verticalListResultsSelectedRedBgColor : MachStyleSupplier.verticalListResultsRedBgColor;
            }
            else if (this.m_data.GetBool3())
            {
                this.m_bg.color = is_filled_match ? MachStyleSupplier.verticalListResultsSelectedGreenBgColor : MachStyleSupplier.verticalListResultsGreenBgColor;
            }
            else
            {
                this.m_bg.color = MachStyleSupplier.verticalListResultsSelectedBgColor;
            }

            // Every regular, disabled or selected styling pass ends here, so the flag is false
            // until set_state_to_selected sets it again afterwards.
            this.m_is_selected = false;
        }

        /// <summary>
        /// There is no separate selected look: the regular styling must run first because it clears
        /// the flag, and only then is the flag recorded.
        /// </summary>
        private void set_state_to_selected()
        {
            this.set_state_to_regular();
            this.m_is_selected = true;
        }

        /// <summary>
        /// Disabled looks the same as regular and, through it, also clears the selection flag.
        /// </summary>
        private void set_state_to_disabled()
        {
            this.set_state_to_regular();
        }

        /// <summary>
        /// With valid data, title, subheading and label go to the main, position and championship
        /// labels. The logo hides when GetImage is null, the wins container when GetLabel2 is null,
        /// and the playoff label when GetLabel3 is null.
        /// </summary>
        private void set_visuals_from_data(Boolean is_data_valid)
        {
            if(is_data_valid)
            {
                this.m_label_main.text = this.m_data.GetTitle();
                this.m_label_pos.text = this.m_data.GetSubHeading();

                this.m_label_championship_pts.text = this.m_data.GetLabel();

                if(this.m_data.GetImage() != null)
                {
                    this.m_logo_image.gameObject.SetActive(true);
                    this.m_logo_image.sprite = this.m_data.GetImage();
                }
                else
                {
                    this.m_logo_image.gameObject.SetActive(false);
                }

                // A null GetLabel2 hides the whole wins container and leaves the previous wins
                // text in place underneath.
                if(this.m_data.GetLabel2() == null)
                {
                    this.m_wins_display.SetActive(false);
                }
                else
                {
                    this.m_wins_display.SetActive(true);
                    this.m_label_wins.text = this.m_data.GetLabel2();
                }

                if(this.m_data.GetLabel3() == null)
                {
                    this.m_label_playoff_pts.gameObject.SetActive(false);
                }
                else
                {
                    this.m_label_playoff_pts.gameObject.SetActive(true);
                    this.m_label_playoff_pts.text = this.m_data.GetLabel3();
                }
            }
            else
            {
                // Without data the texts and the logo sprite are emptied, but the logo, wins and
                // playoff objects keep whatever active state they had.
                this.m_label_main.text = string.Empty;
                this.m_label_pos.text = string.Empty;
                this.m_label_championship_pts.text = string.Empty;
                this.m_label_playoff_pts.text = string.Empty;
                this.m_label_wins.text = string.Empty;

                this.m_logo_image.sprite = null;
            }
        }

        void OnAwake()
        {
            this.set_state_to_regular();
        }

        /// <summary>
        /// Polls every frame, so the texts follow changes in the item without a new SetData call;
        /// the styling is not refreshed here.
        /// </summary>
        void Update()
        {
            this.set_visuals_from_data(this.m_data != null);
        }

        /// <summary>
        /// data must not be null, since it is read at once. An enabled row that was selected before
        /// new data arrives keeps the selected state.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            this.m_data = data;

            if(this.m_data.IsEnabled())
            {
                if(this.m_is_selected)
                {
                    this.set_state_to_selected();
                }
                else
                {
                    this.set_state_to_regular();
                }
            }
            else
            {
                this.set_state_to_disabled();
            }

            // Visibility comes from the item; a deactivated GameObject gets no Update calls, so
            // text refresh pauses until the row is shown again.
            this.gameObject.SetActive(this.m_data.IsVisible());
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            this.set_state_to_selected();
        }

        /// <summary>
        /// There is no interaction behavior: the coroutine ends immediately.
        /// </summary>
        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            yield break;
        }

        /// <summary>
        /// Picks disabled or regular from the item's enabled flag; both clear the selection flag.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
            if(this.m_data.IsEnabled())
            {
                this.set_state_to_regular();
            }
            else
            {
                this.set_state_to_disabled();
            }
        }

        /// <summary>
        /// These three queries forward to the stored item and need SetData to have run first.
        /// </summary>
        Boolean IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
        {
            return this.m_data.IsEnabled();
        }

        Boolean IMachListable<IMachMenuButtonDisplayable>.IsSelectable()
        {
            return this.m_data.IsSelectable();
        }

        Boolean IMachListable<IMachMenuButtonDisplayable>.IsVisible()
        {
            return this.m_data.IsVisible();
        }

        /// <summary>
        /// Most list-control members do nothing here: Increment and Decrement end at once, and
        /// GetAttachPoint returns null.
        /// </summary>
        IEnumerator IMachVListControlDisplayable.Increment(Boolean value)
        {
            yield break;
        }

        IEnumerator IMachVListControlDisplayable.Decrement(Boolean value)
        {
            yield break;
        }

        void IMachVListControlDisplayable.InitVisuals(Boolean value1, Boolean value2, DORNEMEXAnimationSystem anim_system)
        {

        }

        void IMachVListControlDisplayable.SetArrowStatus(Boolean value1, Boolean value2)
        {
        }

        /// <summary>
        /// Styles from the argument instead of the item's enabled flag. Both branches give the same
        /// look, and both clear the selection flag.
        /// </summary>
        void IMachVListControlDisplayable.SetEnabled(Boolean enable)
        {
            if(enable)
            {
                this.set_state_to_regular();
            }
            else
            {
                this.set_state_to_disabled();
            }
        }

        void IMachVListControlDisplayable.SetTitle(String title)
        {

        }

        GameObject IMachVListControlDisplayable.GetAttachPoint()
        {
            return null;
        }
    }
}
