/*
 * Shows career reputation as per-series breakdown rows, an overall signed score with a colored
 * circle, a series logo, a league switch prompt and a horizontal strip of driver relationship
 * tiles. A handler fills everything through named messages registered in mach_init, and the screen
 * forwards each value to its element. BarDisplay is a separate component that sizes a bar image in
 * proportion to a value.
 */
namespace DORNEMEX.UI.Screens.Career_Reputation
{
    using MachUI;
    using Elements.MachElements;
    using System.Collections.Generic;
    using ElementControllers.MachElementControllers;

    using TMPro;
    using DORNEMEX.Types;
    using Elements;
    using StringUtil = DORNEMEX.Utility.StringUtil;
    using DORNEMEX.GameState;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Colors a bar image and sets only the height of its rect, keeping the width.
    /// </summary>
    public class BarDisplay : MonoBehaviour
    {
        [SerializeField]
        private Color m_bar_color = Color.black;

        [SerializeField]
        private Image m_bar_image = null;

        [SerializeField]
        private RectTransform m_base_rect = null;

        [SerializeField]
        private RectTransform m_image_rect = null;

        [SerializeField]
        private RectTransform m_text_rect = null;

        /// <summary>
        /// The bar covers the label area, then fills the rest of the base height in proportion to
        /// value/max. A text rect of height 20 at y 10 gives 30, and a base of height 230 leaves
        /// 200. A value of 3 out of max 4 gives 0.75, so the bar is 200 * 0.75 + 30 = 180.
        /// </summary>
        public void Initialize(int maxNumber, int individualValue)
        {
            m_bar_image.color = m_bar_color;

            var coordinate = m_text_rect.sizeDelta.y + m_text_rect.localPosition.y;
            var height = m_base_rect.sizeDelta.y - coordinate;

            var oldSizeDelta = m_image_rect.sizeDelta;
            var percentage = ((float)individualValue / (float)maxNumber);
            oldSizeDelta.y = height * percentage + coordinate;

            m_image_rect.sizeDelta = oldSizeDelta;
        }
    }

    /// <summary>
    /// One series' reputation figures, sent as a list through "SetReputationData" to the breakdown
    /// rows.
    /// </summary>
    struct ReputationDisplayInfo
    {
        public ReputationDisplayInfo(LeagueType _series, Sprite series_logo, int rival_count, int friend_count, int total_score, bool has_rep_in_series)
        {
            series = _series;
            seriesLogo = series_logo;
            rivalScore = rival_count;
            friendScore = friend_count;
            totalScore = total_score;
            hasReputationInSeries = has_rep_in_series;
        }

        public LeagueType series;
        public Sprite seriesLogo;
        public int rivalScore;
        public int friendScore;
        public int totalScore;
        public bool hasReputationInSeries;
    }

    public class Career_Reputation : AMachScreen
    {
        [SerializeField]
        private ReputationBreakdownRow[] m_breakdown_rows = null;

        [SerializeField]
        private CareerStatTotalDisplay m_overall_reputation = null;

        [SerializeField]
        private Image m_reputation_circle = null;

        [SerializeField]
        private Image m_series_logo = null;

        [SerializeField]
        private RelationshipViewerHorizontalListController m_tile_controller = null;

        [SerializeField]
        private MUI_ButtonPrompt m_league_switch_button = null;
        

        /// <summary>
        /// Registers the message names a handler sends to populate this screen, all as immediate
        /// actions.
        /// </summary>
        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterImmediateAction<Sprite>("SetSeriesLogo", set_series_logo);
            m_msg_handler_registry.RegisterImmediateAction<List<ReputationDisplayInfo>>("SetReputationData", set_reputation_data);
            m_msg_handler_registry.RegisterImmediateAction<int>("SetOverallReputation", set_overall_reputation_score);
            m_msg_handler_registry.RegisterImmediateAction<List<RelationDisplay>>("CreateDriverDisplay", create_relation_tiles);

            m_msg_handler_registry.RegisterImmediateAction<string>("AdjustLeagueButtonText", change_switch_button_text);
            m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayLeagueButton", display_league_button);

            m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
        }
        private void set_series_logo(Sprite logo)
        {
            m_series_logo.sprite = logo;
        }

        private void change_switch_button_text(string new_text)
        {
            m_league_switch_button.SetButtonPromptText(new_text);
        }

        private void display_league_button(bool show)
        {
            m_league_switch_button.gameObject.SetActive(show);
        }

        /// <summary>
        /// Shifts the visible tile window rather than moving a single selection.
        /// </summary>
        private void select_left()
        {
            m_tile_controller.ShiftWindowLeft();
        }

        private void select_right()
        {
            m_tile_controller.ShiftWindowRight();
        }

        /// <summary>
        /// Entry i goes to breakdown row i, so the list must not be longer than the row array.
        /// </summary>
        private void set_reputation_data(List<ReputationDisplayInfo> display_info)
        {
            for (int i = 0; i < display_info.Count; ++i)
            {
                ReputationDisplayInfo info = display_info[i];
                m_breakdown_rows[i].SetData(info.seriesLogo, info.rivalScore, info.friendScore, info.totalScore, info.hasReputationInSeries);
            }
        }

        /// <summary>
        /// Shows the score with an explicit sign, and MachStyleSupplier picks the circle color from
        /// the same score.
        /// </summary>
        private void set_overall_reputation_score(int score)
        {
            m_overall_reputation.SetStat(StringUtil.MakeSignedString(score));
            m_reputation_circle.color = MachStyleSupplier.reputationStateColor(score);
        }

        /// <summary>
        /// Pads short lists with blank tiles up to the controller's visible size, then selects the
        /// first tile; with visible size 5 and 2 drivers, 3 blanks are added. An empty list
        /// disables the tile controller instead of initializing it.
        /// </summary>
        private void create_relation_tiles(List<RelationDisplay> display_list)
        {
            if (display_list.Count > 0)
            {
                List<RelationshipTileDataElement> average_racer_info_list = new List<RelationshipTileDataElement>();
                
                foreach (RelationDisplay display in display_list)
                {
                    average_racer_info_list.Add(make_relation_data(display));
                }

                if (display_list.Count < m_tile_controller.GetVisibleListSize())
                {
                    int remainder = m_tile_controller.GetVisibleListSize() - display_list.Count;

                    for(int i = 0; i < remainder; ++i)
                    {
                        average_racer_info_list.Add(make_blank_data());
                    }
                }

                string init_id = average_racer_info_list[0].GetId();
                m_tile_controller.Initialize(average_racer_info_list, init_id, m_anim_system);
            }
            else
            {
                m_tile_controller.SetEnabled(false);
            }
        }

        private RelationshipTileDataElement make_relation_data(RelationDisplay display)
        {
            return new RelationshipTileDataElement(display.driverLastName, display.headShot, display.carNumberImg, display.score);
        }

        /// <summary>
        /// Filler tile with an empty name, no images and a zero score, used only for padding.
        /// </summary>
        private RelationshipTileDataElement make_blank_data()
        {
            return new RelationshipTileDataElement(string.Empty, null, null, 0, true, false, false);
        }       
    }
}
