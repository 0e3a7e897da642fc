/*
 * Turns an array of contest results into a fixed set of on-screen rows. GetRow and GetRows bind
 * Row handles to named children of a results prefab. Row.Update fills one row from a result and
 * its car entry, UpdateNull fills it with placeholder text, and both then restyle the row through
 * SetSelected. The static window helpers pick which results go into those rows: by page, by top
 * index or around a given car, each through slice_subarray. PageFlipper advances a page number on
 * a timer and ListScroller keeps a clamped top index; their values are the page and top_idx inputs
 * of GetResultWindowByPage and GetResultWindowByTopIdx.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.ResultsDisplay
{
    /// <summary>
    /// Placeholder texts for a row that has no result; UpdateNull uses POS, NAME and LAP_TIME.
    /// </summary>
    public class EmptyStrings
    {
        public const string POS_CHANGE = "---";
        public const string POS = "--";
        public const string LAP = "--";
        public const string NAME = "----------";
        public const string LAP_TIME = "--:--.---";
        public const string PITTING_STATUS = "---";
    }

    public class ContestResult
    {
        /// <summary>
        /// Car identifier that the window, page and scroller lookups match to find a given car's
        /// entry.
        /// </summary>
        public int car;
        public int place;
        public float time;
        /// <summary>
        /// 0 means the car is on the lead lap, a positive count is shown as laps behind, and
        /// Row.SENTINEL_DNF_LAPS_DOWN marks a car that did not finish.
        /// </summary>
        public int lapsDown;
        public int stagePoints;
        public string advanced_text;
        public bool wonAStage;

        public ContestResult() { }
        public ContestResult(int c, int p, float t, int laps_down)
        {
            car = c;
            place = p;
            time = t;
            lapsDown = laps_down;
            // -1 stands for no stage points; Row.Update prints the number as it is, so an unset
            // value shows as -1.
            stagePoints = -1;
            advanced_text = string.Empty;
            wonAStage = false;
        }
    }

    public class VSResultsPagingHelper
    {
        /// <summary>
        /// Handles to one row's UI elements; number, advanced, stage_winner and stage_points come
        /// from optional lookups and are null-checked before each use.
        /// </summary>
        public class Row
        {
            public Image number;
            public TextMeshProUGUI pos;
            public TextMeshProUGUI verified_driver;
            public TextMeshProUGUI time;
            public TextMeshProUGUI stage_points;
            public TextMeshProUGUI advanced;
            public Image selected_bg;
            public Image stage_winner;

            /// <summary>
            /// A lapsDown value far below any real count, so it can't be mistaken for laps behind;
            /// Update shows dnf_text for it.
            /// </summary>
            public const int SENTINEL_DNF_LAPS_DOWN = -1000;

            /// <summary>
            /// Applies one font and colour set to the row's texts and tints the background;
            /// optional fields are skipped when their child is absent, and stage_points gets only
            /// the colour.
            /// </summary>
            private void update_appearance(TMP_FontAsset default_font, TMP_FontAsset time_font, Color bg_color, Color text_color)
            {
                pos.font = default_font;
                verified_driver.font = default_font;
                time.font = time_font;

                if (advanced != null)
                {
                    advanced.font = default_font;
                }

                selected_bg.color = bg_color;
                pos.color = text_color;
                verified_driver.color = text_color;
                time.color = text_color;

                if (stage_points != null)
                {
                    stage_points.color = text_color;
                }

                if (advanced != null)
                {
                    advanced.color = text_color;
                }
            }

            /// <summary>
            /// Selected rows get the bold font, the regular black colour and an opaque white
            /// background; unselected rows get the regular font, light grey text and a fully
            /// transparent background, so only the selected row shows a bar.
            /// </summary>
            public void SetSelected(bool is_selected, bool mono_for_racetime)
            {
                TMP_FontAsset default_font_black             = DORNEMEX.Types.BaseMonoSingleton<DORNEMEXFontProvider, DORNEMEXFontProvider>.Instance.tmpro_boldFont;
                TMP_FontAsset default_time_font_black        = DORNEMEX.Types.BaseMonoSingleton<DORNEMEXFontProvider, DORNEMEXFontProvider>.Instance.tmpro_boldFont;
                Color         default_text_and_outline_color = DORNEMEX.Types.BaseMonoSingleton<DORNEMEXFontProvider, DORNEMEXFontProvider>.Instance.regularBlackColor;
                Color         default_text_bg_color          = new Color(1f, 1f, 1f, 1f);

                TMP_FontAsset default_font_white             = DORNEMEX.Types.BaseMonoSingleton<DORNEMEXFontProvider, DORNEMEXFontProvider>.Instance.tmpro_regularFont;
                TMP_FontAsset default_time_font_white        = DORNEMEX.Types.BaseMonoSingleton<DORNEMEXFontProvider, DORNEMEXFontProvider>.Instance.tmpro_regularFont;
                Color         default_text_and_outline_white = DORNEMEX.Types.BaseMonoSingleton<DORNEMEXFontProvider, DORNEMEXFontProvider>.Instance.lightGreyColor;
                Color         default_text_bg_white          = new Color(1f, 1f, 1f, 0.0f);

                if (is_selected)
                {
                    update_appearance(default_font_black, default_time_font_black, default_text_bg_color, default_text_and_outline_color);
                }
                else
                {
                    update_appearance(default_font_white, default_time_font_white, default_text_bg_white, default_text_and_outline_white);
                }
            }

            /// <summary>
            /// Blanks a slot with no result: hides the car number and stage flag, writes
            /// placeholders, clears the optional texts and draws the row unselected.
            /// </summary>
            public void UpdateNull()
            {
                if (number != null)
                {
                    number.gameObject.SetActive(false);
                }

                pos.text = EmptyStrings.POS;
                verified_driver.SetText(EmptyStrings.NAME);
                time.text = EmptyStrings.LAP_TIME;

                if (advanced != null)
                {
                    advanced.text = String.Empty;
                }

                if (stage_winner != null)
                {
                    stage_winner.gameObject.SetActive(false);
                }

                if (stage_points != null)
                {
                    stage_points.text = String.Empty;
                }

                SetSelected(false, true);
            }

            /// <summary>
            /// The car number sprite and driver name come from cle, while the place, time and stage
            /// fields come from src.
            /// </summary>
            public void Update(ContestResult src, CarEntry cle, bool is_selected, string dnf_text, string empty_time_string)
            {
                bool isVerifiedPlayer = cle.persona.isVerifiedPlayer;

                if (number != null)
                {
                    ICarAppearance appearance = CarAppearanceManager.GetCarAppearance(cle.passport.appearance_id);
                    number.sprite = appearance.car_number_sprite;
                    number.gameObject.SetActive(true);
                }

                pos.text = VSUtil.FormatOrdinal(src.place);
                verified_driver.SetText(cle.driver_name, isVerifiedPlayer);

                bool is_leader = src.lapsDown == 0;

                // The DNF sentinel shows dnf_text; a positive lapsDown shows the gap, so 2 gives
                // "- 2L"; any other value shows src.time through VSUtil.FormatLapTime with
                // empty_time_string passed along.
                if (src.lapsDown == SENTINEL_DNF_LAPS_DOWN)
                {
                    time.text = dnf_text;
                }
                else
                {
                    time.text = src.lapsDown > 0 ? String.Format("- {0}L", src.lapsDown) : VSUtil.FormatLapTime(src.time, empty_time_string);
                }

                if (advanced != null)
                {
                    advanced.text = src.advanced_text;
                }

                if (stage_winner != null)
                {
                    stage_winner.gameObject.SetActive(src.wonAStage);
                }

                if (stage_points != null)
                {
                    stage_points.text = src.stagePoints.ToString();
                }

                SetSelected(is_selected, (is_leader));
            }
        }

        // Finds all objects in Vehicle Select Race Results prefab titled <name> and creates a handle to them
        public static Row GetRow(GameObject parent, string name)
        {
            Row r = new Row();
            // row.gameObject is dereferenced straight away, so the named row is required, while
            // the optional lookups below may leave fields null for prefabs without those children.
            Transform row = VSUtil.FindChildComponent<Transform>(parent, name);

            r.pos                 = VSUtil.FindChildComponent<TextMeshProUGUI>(row.gameObject, "Pos");
            r.number              = VSUtil.FindOptionalChildComponent<Image>(row.gameObject, "CarNumber");
            r.verified_driver     = VSUtil.FindChildComponent<TextMeshProUGUI>(row.gameObject, "DriverName");
            r.time                = VSUtil.FindChildComponent<TextMeshProUGUI>(row.gameObject, "TimeText");
            r.advanced            = VSUtil.FindOptionalChildComponent<TextMeshProUGUI>(row.gameObject, "Advanced");
            r.stage_winner        = VSUtil.FindOptionalChildComponent<Image>(row.gameObject, "StageFlag");
            r.stage_points        = VSUtil.FindOptionalChildComponent<TextMeshProUGUI>(row.gameObject, "StagePoints");
            // The row object's own Image is the background that SetSelected tints.
            r.selected_bg         = row.GetComponent<Image>();

            return r;
        }

        // Finds and populates an array of Rows of a specific predefined size
        public static Row[] GetRows(GameObject parent, int window_size)
        {
            Row[] window_rows = new Row[window_size];

            for (int i = 0; i < window_rows.Length; ++i)
            {
                // Names count from 1, so window_size 3 looks up Row1, Row2 and Row3.
                string row_name = "Row" + (i + 1);
                window_rows[i] = GetRow(parent, row_name);
            }

            return window_rows;
        }

        /// <summary>
        /// Copies up to len items from start_idx. The result length is min(src.Length, len), and
        /// slots whose source index would pass the end of src stay null: 10 items, start 8, len 5
        /// gives five slots holding items 8 and 9, then three nulls.
        /// </summary>
        private static T[] slice_subarray<T>(T[] src, int start_idx, int len) where T: class
        {
            int slice_array_len = (src.Length < len) ? src.Length : len;

            T[] slice = new T[slice_array_len];

            for (int j = 0; j < slice_array_len && j + start_idx < src.Length; ++j)
            {
                slice[j] = src[j + start_idx];
            }

            return slice;
        }

        private static ContestResult[] get_result_window_centered_on_car(ContestResult[] results, int window_size, int car_in_window)
        {
            // Starts at the car's index and backs up by half the window to centre the car. The
            // start is then capped so the window does not run past the end and floored at 0. With
            // 20 results and a window of 5, a car at index 10 gives start 8 (rows 8 to 12), index
            // 18 gives min(16, 15) = 15, and index 1 gives 0.
            int start_idx = Array.FindIndex(results, a => a.car == car_in_window);

            start_idx -= window_size / 2;
            start_idx = DORNEMEXMath.iMin(start_idx, results.Length - window_size);
            start_idx = DORNEMEXMath.iMax(start_idx, 0);

            return slice_subarray(results, start_idx, window_size);
        }

        public static T[] GetResultWindowByPage<T>(T[] results, int window_size, int page) where T : class
        {
            // The count is limited to what remains, so the last page is short rather than padded:
            // 12 results, window 5, page 2 gives min(2, 5) = 2 items starting at index 10.
            int items_to_return = DORNEMEXMath.iMin(results.Length - (window_size * page), window_size);

            return slice_subarray(results, window_size * page, items_to_return);
        }

        public static T[] GetResultWindowByTopIdx<T>(T[] results, int window_size, int top_idx) where T : class
        {
            // Same clamping as the car-centred window: with 12 results and window 5, a top_idx of
            // 9 is capped to 7, and a negative one becomes 0.
            int start_idx = DORNEMEXMath.iMin(top_idx, results.Length - window_size);
            start_idx = DORNEMEXMath.iMax(start_idx, 0);

            return slice_subarray(results, start_idx, window_size);
        }

        public static int GetPageByCar(ContestResult[] results, int window_size, int car_in_window)
        {
            // Zero-based page holding the car: index 7 with window 5 gives page 1. A car that
            // isn't found yields index -1, which integer division turns into page 0.
            int car_idx = Array.FindIndex(results, a => a.car == car_in_window);
            return car_idx / window_size;
        }

        public static int GetPageCount(int item_cnt, int items_per_page)
        {
            // Ceiling division: 12 items at 5 per page gives 1 + 11/5 = 3, and 10 items gives 2. 0
            // items gives 1 + (-1)/5 = 1, because integer division truncates toward zero.
            return 1 + (item_cnt - 1) / items_per_page;
        }

        // Pages the view of the results from start to finish over and over
        public class PageFlipper
        {
            private float m_page_time;
            private int m_num_pages;
            /// <summary>
            /// Seconds accumulated toward the next flip; it resets to zero on each flip, so any
            /// overshoot past m_page_time is dropped.
            /// </summary>
            private float m_time_passed;
            private int m_page;

            public PageFlipper(float page_time, int num_pages)
            {
                m_page_time = page_time;
                m_num_pages = num_pages;
                m_time_passed = 0.0f;
                m_page = 0;
            }

            public int GetPage()
            {
                return m_page;
            }

            public int GetMaxPage()
            {
                return m_num_pages;
            }

            /// <summary>
            /// Out-of-range pages fall back to 0 rather than being clamped to the last page.
            /// </summary>
            public void SetPage(int page)
            {
                if (page < 0 || page >= m_num_pages)
                {
                    page = 0;
                }

                m_page = page;
            }

            /// <summary>
            /// Call once per frame. Returns true only on a frame where the page changed, after
            /// playing the page-flip sound. With one page or none it never advances, and after the
            /// last page it wraps back to 0.
            /// </summary>
            public bool Update()
            {
                if (m_num_pages <= 1)
                {
                    return false;
                }

                m_time_passed += Time.deltaTime;

                if (m_time_passed >= m_page_time)
                {
                    m_time_passed = 0;
                    ++m_page;

                    if (m_page >= m_num_pages)
                    {
                        m_page = 0;
                    }

                    Overlay.OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.PageFlipRight);
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Tracks the top visible index of a scrolled result list. It starts with the given car two
        /// rows below the top where the list allows, and re-clamps on every scroll.
        /// </summary>
        public class ListScroller
        {
            private int m_car_idx;
            private int m_top_idx;
            private int m_list_length;
            private int m_window_size;

            public ListScroller(ContestResult[] results, int window_size, int car_in_window)
            {
                m_car_idx = Array.FindIndex(results, a => a.car == car_in_window);
                // A car at index 6 gives top 4; a car at index 1 gives 0.
                m_top_idx = DORNEMEXMath.iMax(0, m_car_idx - 2);
                m_window_size = window_size;
                m_list_length = results.Length;

                check_top_idx_bounds();
            }

            public void ScrollUp()
            {
                --m_top_idx;
                check_top_idx_bounds();
            }

            public void ScrollDown()
            {
                ++m_top_idx;
                check_top_idx_bounds();
            }

            public int GetTopIdx()
            {
                return m_top_idx;
            }

            /// <summary>
            /// Keeps a full window below the top: with 12 results and window 5, the top can go no
            /// further than 7.
            /// </summary>
            private void check_top_idx_bounds()
            {
                if (m_top_idx < 0)
                {
                    m_top_idx = 0;
                }

                if (m_top_idx > m_list_length - m_window_size)
                {
                    m_top_idx = m_list_length - m_window_size;
                }
            }
        }
    }
}
