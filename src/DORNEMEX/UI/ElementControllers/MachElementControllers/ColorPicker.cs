/*
 * Runs a two-stage color selector: first a base color list, then an optional list of 15 shades of
 * that color. Init must run once first. It builds the scroll animation sequences, measures the
 * per-item scroll step, creates the swatch objects and builds one padded list per palette.
 * ModifyPaintColor starts an edit and saves the incoming indices so a cancel can restore them.
 * After that, UpPressed and DownPressed move every picker together, and the AcceptButtonPressed
 * and BackButtonPressed coroutines move the state forward until it reaches DONE, which callers
 * poll through DonePicking before reading the shared m_color_selected through GetColor.
 */
using DORNEMEX.AudioSystem;
using DORNEMEX.UI.Elements.MachElements;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class ColorPicker : MonoBehaviour
    {
        /// <summary>
        /// COLOR_PICKER and SHADE_PICKER decide where Up and Down go; DONE is set after both an
        /// accept and a cancel, so DONE alone does not tell the caller which of the two happened.
        /// </summary>
        private enum CPState
        {
            COLOR_PICKER,
            SHADE_PICKER,
            DONE,
        }

        /// <summary>
        /// These lists are always initialized with the same data and moved together; only element 0
        /// is asked for the selected ID and for whether the next move wraps.
        /// </summary>
        [SerializeField]
        private ColorPickerVerticalMenuController[] m_color_picker;

        [SerializeField]
        private ColorPickerVerticalMenuController[] m_shade_picker;

        [SerializeField]
        private Image[] m_selection_bars;

        /// <summary>
        /// Index 1 gets big swatches and the rest get regular ones; elements 0 and 1 must each have
        /// a VerticalLayoutGroup, whose spacing Init reads to size the scroll steps.
        /// </summary>
        [SerializeField]
        private GameObject[] m_color_picker_attach_point;

        [SerializeField]
        private GameObject[] m_shade_picker_attach_point;

        [SerializeField]
        private GameObject[] m_things_that_slide_to_selected_item;

        [SerializeField]
        private GameObject m_color_swatch_regular;

        [SerializeField]
        private GameObject m_color_swatch_big;

        [SerializeField]
        private Animator m_anim;

        /// <summary>
        /// The anchored y of these transforms is overwritten by color_scroll_list_anim on every
        /// frame of a scroll; index 1 uses the middle amount and all others use the upper/lower
        /// amount.
        /// </summary>
        [SerializeField]
        private RectTransform[] m_color_scroll_lists;

        [SerializeField]
        private RectTransform[] m_shade_scroll_lists;

        /// <summary>
        /// Set to one less than get_color_list_max for the current list. For example, a return of 9
        /// gives 8. AcceptButtonPressed treats color_idx equal to this value as the entry that
        /// toggles rainbow_color.
        /// </summary>
        private int m_current_max_colors;

        /// <summary>
        /// This is the live instance that every edit mutates and that GetColor hands out, so a
        /// caller holding it sees later changes.
        /// </summary>
        private DORNEMEXColorPickerColor m_color_selected = new DORNEMEXColorPickerColor(18, 18, PaletteType.PaintKit, true);
        private DORNEMEXColorPickerColor m_color_selected_no_shade = new DORNEMEXColorPickerColor(18, 18, PaletteType.PaintKit, true);

        private const bool NOT_SKIPPABLE = false;
        private const bool NOT_LOOPING = false;

        /// <summary>
        /// Animator state names, played through DORNEMEXAnimator as non-looping, non-skippable
        /// transitions.
        /// </summary>
        private const string ANIM_STATE_REVEAL_COLORS = "ColorPicker_RevealColors";
        private const string ANIM_STATE_REVEAL_SHADES = "ColorPicker_RevealShades";
        private const string ANIM_STATE_BACK_TO_COLORS = "ColorPicker_BackToColors";
        private const string ANIM_STATE_BACK_OUT_FROM_COLORS = "ColorPicker_BackOutFromColors";
        private const string ANIM_STATE_BACK_OUT_FROM_SHADES = "ColorPicker_BackOutFromShades";

        private CPState m_state;

        private List<MachColorSwatchListDataElement> m_eye_colors;
        private List<MachColorSwatchListDataElement> m_skin_tones;
        private List<MachColorSwatchListDataElement> m_hair_custom_colors;
        private List<MachColorSwatchListDataElement> m_hair_default_colors;
        private List<MachColorSwatchListDataElement> m_outfit_colors;
        private List<MachColorSwatchListDataElement> m_car_colors;
        private List<MachColorSwatchListDataElement> m_paint_kit_colors;

        /// <summary>
        /// Snapshot taken in ModifyPaintColor; cancel_paint_swatches writes these back into
        /// m_color_selected.
        /// </summary>
        private int m_original_color_modified_idx;
        private int m_original_shade_modified_idx;
        private bool m_original_color_was_custom;

        /// <summary>
        /// Used by update_paint_colors and modify_paint_shade to decide whether to keep the
        /// previous shade row or reset it.
        /// </summary>
        private int m_last_color_modified_idx;
        private int m_last_shade_modified_idx;

        private DORNEMEXAnimationSystem m_anim_system;

        /// <summary>
        /// Offsets that pick_color and pick_shade write just before starting a scroll decoration;
        /// the color and shade scroll callbacks both read them on every frame.
        /// </summary>
        float upper_lower_scroll_amount;
        float middle_scroll_amount;

        /// <summary>
        /// Size of one step, measured in Init as the swatch height plus the layout spacing. For
        /// example, a height of 40 with spacing of 10 gives 50.
        /// </summary>
        float UPPER_LOWER_LIST_SCROLL_AMT;
        float MIDDLE_LIST_SCROLL_AMT;

        const float ONE_ITEM_TIME_TO_SCROLL = 0.125f;
        const float FULL_LIST_TIME_TO_SCROLL = 0.125f;

        /// <summary>
        /// Built once in Init. Any of these that is still playing is stopped before the next move
        /// starts, so two scrolls never fight over the same transforms.
        /// </summary>
        DORNEMEXAnimSequence color_one_item_scroll_anim;
        DORNEMEXAnimSequence color_full_list_scroll_anim;
        DORNEMEXAnimSequence shade_one_item_scroll_anim;
        DORNEMEXAnimSequence shade_full_list_scroll_anim;

        /// <summary>
        /// Returns the longest palette length plus one. The extra slot holds the appended rainbow
        /// or hairtone entry, so every padded list and every swatch column can share one length.
        /// For example, palettes of 8, 12 and 10 give 13.
        /// </summary>
        int find_largest_color_list()
        {
            int max_colors = MachStyleSupplier.eyeDefaultsPalette.Length;

            max_colors = Mathf.Max(max_colors, MachStyleSupplier.skinPalette.Length);
            max_colors = Mathf.Max(max_colors, MachStyleSupplier.skinPalette.Length);
            max_colors = Mathf.Max(max_colors, MachStyleSupplier.hairDefaultsPalette.Length);
            max_colors = Mathf.Max(max_colors, MachStyleSupplier.outfitDefaultsPalette.Length);
            max_colors = Mathf.Max(max_colors, MachStyleSupplier.carDefaultsPalette.Length);
            max_colors = Mathf.Max(max_colors, MachStyleSupplier.paintKitPalette.Length);

            return max_colors + 1;
        }

        /// <summary>
        /// Always returns exactly max_colors elements whose IDs are their indices as strings; the
        /// pickers later int.Parse the selected ID back into an index. The slot at the palette's
        /// length becomes a rainbow entry (can_have_rainbow, which wins if both flags are set) or a
        /// hairtone entry, and reuses the palette's last color. Earlier slots copy the palette, and
        /// later slots are white with the last flag false. For example, a palette of 3 with max 5
        /// and rainbow gives entries 0 to 2 from the palette, 3 as rainbow and 4 as white. Either
        /// flag requires a non-empty palette.
        /// </summary>
        List<MachColorSwatchListDataElement> get_padded_color_list(int max_colors, Color[] starting_colors, bool can_have_rainbow, bool can_have_hairtone)
        {
            List<MachColorSwatchListDataElement> our_colors = new List<MachColorSwatchListDataElement>();

            for (int i = 0; i < max_colors; ++i)
            {
                if (can_have_rainbow && i == starting_colors.Length)
                {
                    our_colors.Add(new MachColorSwatchListDataElement(i.ToString(), starting_colors[starting_colors.Length - 1], true, false, true));
                }
                else if (can_have_hairtone && i == starting_colors.Length)
                {
                    our_colors.Add(new MachColorSwatchListDataElement(i.ToString(), starting_colors[starting_colors.Length - 1], false, true, true));
                }
                else if (i < starting_colors.Length)
                {
                    our_colors.Add(new MachColorSwatchListDataElement(i.ToString(), starting_colors[i], false, false, true));
                }
                else
                {
                    our_colors.Add(new MachColorSwatchListDataElement(i.ToString(), Color.white, false, false, false));
                }
            }

            return our_colors;
        }

        /// <summary>
        /// Must run before ModifyPaintColor, because it creates the swatches that
        /// ColorPickerVerticalMenuController.Initialize binds to and the lists that
        /// get_color_data_elements returns.
        /// </summary>
        public void Init(DORNEMEXAnimationSystem anim_system)
        {
            m_anim_system = anim_system;

            //build the animations here
            {
                // Each sequence is a single timed action that calls the scroll callback with
                // progress from 0 to 1.
                var anim_blocks = new List<IAnimatableSequenceBlock> {
                    new DORNEMEXAnimSequenceActionOverTime(ONE_ITEM_TIME_TO_SCROLL, color_scroll_list_anim),
                };
                color_one_item_scroll_anim = new DORNEMEXAnimSequence(anim_blocks, false);

                var anim_blocks2 = new List<IAnimatableSequenceBlock> {
                    new DORNEMEXAnimSequenceActionOverTime(FULL_LIST_TIME_TO_SCROLL, color_scroll_list_anim),
                };
                color_full_list_scroll_anim = new DORNEMEXAnimSequence(anim_blocks2, false);

                var anim_blocks3 = new List<IAnimatableSequenceBlock> {
                    new DORNEMEXAnimSequenceActionOverTime(ONE_ITEM_TIME_TO_SCROLL, shade_scroll_list_anim),
                };
                shade_one_item_scroll_anim = new DORNEMEXAnimSequence(anim_blocks3, false);

                var anim_blocks4 = new List<IAnimatableSequenceBlock> {
                    new DORNEMEXAnimSequenceActionOverTime(FULL_LIST_TIME_TO_SCROLL, shade_scroll_list_anim),
                };
                shade_full_list_scroll_anim = new DORNEMEXAnimSequence(anim_blocks4, false);

                //calculate the small vs large scroll amounts
                RectTransform regular_rt = m_color_swatch_regular.GetComponent<RectTransform>();
                VerticalLayoutGroup lower_vlg = m_color_picker_attach_point[0].GetComponent<VerticalLayoutGroup>();
                UPPER_LOWER_LIST_SCROLL_AMT = regular_rt.sizeDelta.y + lower_vlg.spacing;

                RectTransform big_rt = m_color_swatch_big.GetComponent<RectTransform>();
                VerticalLayoutGroup mid_vlg = m_color_picker_attach_point[1].GetComponent<VerticalLayoutGroup>();
                MIDDLE_LIST_SCROLL_AMT = big_rt.sizeDelta.y + mid_vlg.spacing;

                //design asked for this version for the non-button swatch highlights
                for (int i = 0; i < m_selection_bars.Length; ++i)
                {
                    if (m_selection_bars[i] != null)
                    {
                        m_selection_bars[i].sprite = MachStyleSupplier.verticalListWrapperSelectedBg;
                    }
                }
            }


            int max_colors = find_largest_color_list();

            //put in the attached swatches
            for (int i = 0; i < m_color_picker_attach_point.Length; ++i)
            {
                for (int j = 0; j < max_colors; ++j)
                {
                    GameObject our_go = Instantiate(i == 1 ? m_color_swatch_big : m_color_swatch_regular);
                    our_go.transform.SetParent(m_color_picker_attach_point[i].transform, false);
                }
            }

            //shade picker swatches
            for (int i = 0; i < m_shade_picker_attach_point.Length; ++i)
            {
                // 15 matches the 15 shades that modify_paint_shade builds, so every shade has a
                // swatch.
                for (int j = 0; j < 15; ++j)
                {
                    GameObject our_go = Instantiate(i == 1 ? m_color_swatch_big : m_color_swatch_regular);
                    our_go.transform.SetParent(m_shade_picker_attach_point[i].transform, false);
                }
            }

            //now make all the new lists
            m_eye_colors = get_padded_color_list(max_colors, MachStyleSupplier.eyeDefaultsPalette, true, false);
            m_skin_tones = get_padded_color_list(max_colors, MachStyleSupplier.skinPalette, false, false);
            m_hair_default_colors = get_padded_color_list(max_colors, MachStyleSupplier.hairDefaultsPalette, true, false);
            // This list takes the paint-kit palette but appends a hairtone-flagged entry instead
            // of a rainbow one; get_color_data_elements returns it whenever rainbow_color is set
            // on the Eye, Hair, Outfit and Car palettes.
            m_hair_custom_colors = get_padded_color_list(max_colors, MachStyleSupplier.paintKitPalette, false, true);
            m_outfit_colors = get_padded_color_list(max_colors, MachStyleSupplier.outfitDefaultsPalette, true, false);
            m_car_colors = get_padded_color_list(max_colors, MachStyleSupplier.carDefaultsPalette, true, false);
            m_paint_kit_colors = get_padded_color_list(max_colors, MachStyleSupplier.paintKitPalette, false, false);

            // Both stages stay hidden until an edit starts.
            for (int i = 0; i < m_color_picker.Length; ++i)
            {
                m_color_picker[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < m_shade_picker.Length; ++i)
            {
                m_shade_picker[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Maps progress 0 to 1 onto the upper half of SmoothStep, giving an ease-out from the full
        /// offset to zero. At progress 0: SmoothStep(0.5) = 0.5, and 2 - 1 = 1. At 0.5:
        /// SmoothStep(0.75) = 0.84375, giving 0.3125. At 1: 0. The resulting y replaces the list's
        /// y rather than adding to it.
        /// </summary>
        void color_scroll_list_anim(float scroll_percent)
        {
            //smooth stepping can resolve to values outside the vector range
            float our_cur_percent = 2f - Mathf.SmoothStep(0f, 1f, scroll_percent * 0.5f + 0.5f) * 2f;

            for (int i = 0; i < m_color_scroll_lists.Length; ++i)
            {
                Vector2 pos = m_color_scroll_lists[i].anchoredPosition;
                pos.y = our_cur_percent * (i == 1 ? middle_scroll_amount : upper_lower_scroll_amount);
                m_color_scroll_lists[i].anchoredPosition = pos;
            }
        }

        /// <summary>
        /// Same easing as color_scroll_list_anim, applied to the shade lists with the same shared
        /// scroll amounts.
        /// </summary>
        void shade_scroll_list_anim(float scroll_percent)
        {
            //smooth stepping can resolve to values outside the vector range
            float our_cur_percent = 2f - Mathf.SmoothStep(0f, 1f, scroll_percent * 0.5f + 0.5f) * 2f;

            for (int i = 0; i < m_shade_scroll_lists.Length; ++i)
            {
                Vector2 pos = m_shade_scroll_lists[i].anchoredPosition;
                pos.y = our_cur_percent * (i == 1 ? middle_scroll_amount : upper_lower_scroll_amount);
                m_shade_scroll_lists[i].anchoredPosition = pos;
            }
        }

        /// <summary>
        /// The PaintKit palette has no toggle entry, so AcceptButtonPressed sends it straight to
        /// the shade stage.
        /// </summary>
        bool is_rainbow_palette()
        {
            return m_color_selected.m_palette_type == PaletteType.PaintKit;
        }

        /// <summary>
        /// Returns the index of the first element whose GetBool10() is false, or Count if there is
        /// none; an empty list gives 0. The result serves as list_max for hiding swatches, and
        /// also, minus one, as m_current_max_colors.
        /// </summary>
        int get_color_list_max(List<MachColorSwatchListDataElement> our_list)
        {
            for (int i = 0; i < our_list.Count; ++i)
            {
                if (our_list[i].GetBool10() == false)
                {
                    return i;
                }
            }

            return our_list.Count;
        }

        /// <summary>
        /// Copies the incoming color into the shared instance with CopyColor. It sets the state
        /// before the reveal animation, so Up and Down go to the color stage at once, and yields
        /// until the non-skippable reveal finishes.
        /// </summary>
        public IEnumerator ModifyPaintColor(DORNEMEXColorPickerColor our_color)
        {
            m_color_selected.CopyColor(our_color);
            m_color_selected_no_shade.CopyColor(our_color);
            m_color_selected_no_shade.shading_idx = 18;
            
            m_state = CPState.COLOR_PICKER;

            for (int i = 0; i < m_color_picker.Length; ++i)
            {
                m_color_picker[i].gameObject.SetActive(true);
            }

            // The last and original indices all start from the incoming color; the originals stay
            // untouched until a cancel reads them.
            m_last_color_modified_idx = m_color_selected.color_idx;
            m_last_shade_modified_idx = m_color_selected.shading_idx;
            m_original_color_modified_idx = m_color_selected.color_idx;
            m_original_shade_modified_idx = m_color_selected.shading_idx;
            m_original_color_was_custom = m_color_selected.rainbow_color;

            var our_colors = get_color_data_elements();

            m_current_max_colors = get_color_list_max(our_colors) - 1;

            for (int i = 0; i < m_color_picker.Length; ++i)
            {
                // The starting ID is the incoming color_idx as a string, which matches the element
                // IDs from get_padded_color_list.
                m_color_picker[i].Initialize(our_colors, our_color.color_idx.ToString(), get_color_list_max(our_colors), m_anim_system);
            }

            {
                DORNEMEXAudio.PlayUISound(UISound.Action);
                DORNEMEXAudio.PlayUISound(UISound.PopupPresent);

                var anim = new DORNEMEXAnimator(m_anim, ANIM_STATE_REVEAL_COLORS, NOT_LOOPING);

                yield return m_anim_system.PlayTransition(anim, NOT_SKIPPABLE);
            }
        }

        /// <summary>
        /// Rebuilds the color stage after rainbow_color flips or after backing out of the shades;
        /// the current list can change with that flag, so both maxima are recomputed.
        /// </summary>
        public void update_paint_colors(bool select_the_last_item)
        {
            m_state = CPState.COLOR_PICKER;

            for (int i = 0; i < m_color_picker.Length; ++i)
            {
                m_color_picker[i].gameObject.SetActive(true);
            }

            m_last_color_modified_idx = m_color_selected.color_idx;
            m_last_shade_modified_idx = m_color_selected.shading_idx;
            m_color_selected.shading_idx = 7;

             //just remembering the last shade doesn't work because the are lists of different length so you get resets oddly
             //but define remembering just to be the same row because its better than just resetting to the middle of the list
            if (m_last_color_modified_idx == m_color_selected.color_idx)
            {
                m_color_selected.shading_idx = m_last_shade_modified_idx;
            }

            var our_colors = get_color_data_elements();

            m_current_max_colors = get_color_list_max(our_colors) - 1;

            // Moves the cursor to the index that AcceptButtonPressed treats as the toggle, so it
            // stays on the toggle once the list is swapped.
            if (select_the_last_item)
            {
                m_color_selected.color_idx = m_current_max_colors;
            }

            for (int i = 0; i < m_color_picker.Length; ++i)
            {
                m_color_picker[i].Initialize(our_colors, m_color_selected.color_idx.ToString(), get_color_list_max(our_colors), m_anim_system);
            }
        }

        public bool DonePicking()
        {
            return m_state == CPState.DONE;
        }

        public DORNEMEXColorPickerColor GetColor()
        {
            return m_color_selected;
        }

        /// <summary>
        /// Branch order matters. In the shade stage it accepts. PaintKit always goes to shades.
        /// With rainbow off, the toggle index on a non-Skin palette turns rainbow on and rebuilds
        /// the list; any other index accepts. With rainbow on, the toggle index turns it off, Skin
        /// accepts, and everything else goes to shades. For example, an Outfit color at the toggle
        /// index with rainbow off switches to the custom list with the cursor on its last entry.
        /// </summary>
        public IEnumerator AcceptButtonPressed()
        {
            if (m_state == CPState.SHADE_PICKER)
            {
                yield return accept_paint_swatches();
                // DONE is set only after the exit animation finishes, so a caller polling
                // DonePicking never sees DONE while the picker is still on screen.
                m_state = CPState.DONE;
            }
            else if (is_rainbow_palette())
            {
                yield return goto_shade_picker();
            }
            else if(!m_color_selected.rainbow_color)
            {
                //if we are on the rainbow button, you can toggle this setting here

                if(m_color_selected.color_idx == m_current_max_colors && has_default_color_options())
                {
                    DORNEMEXAudio.PlayUISound(UISound.Action);
                    m_color_selected.rainbow_color = true;

                    update_paint_colors(true);
                }
                else
                {
                    yield return accept_paint_swatches();
                    m_state = CPState.DONE;
                }
            }
            else if(m_color_selected.rainbow_color && has_default_color_options() && m_color_selected.color_idx == m_current_max_colors)
            {
                //toggle back to the regular palette
                DORNEMEXAudio.PlayUISound(UISound.Action);
                m_color_selected.rainbow_color = false;
                update_paint_colors(true);
            }
            else if(should_skip_shade())
            {
                yield return accept_paint_swatches();
                m_state = CPState.DONE;
            }
            else
            {
                yield return goto_shade_picker();
            }
            
        }

        /// <summary>
        /// The shade lists are filled before the state changes and before the reveal plays, so
        /// input and animation never reach empty lists.
        /// </summary>
        private IEnumerator goto_shade_picker()
        {
            DORNEMEXAudio.PlayUISound(UISound.Action);

            m_color_selected_no_shade.CopyColor(m_color_selected);
            m_color_selected_no_shade.shading_idx = 18;

            modify_paint_shade();
            m_state = CPState.SHADE_PICKER;

            {
                DORNEMEXAudio.PlayUISound(UISound.PopupPresent);

                var anim = new DORNEMEXAnimator(m_anim, ANIM_STATE_REVEAL_SHADES, NOT_LOOPING);

                yield return m_anim_system.PlayTransition(anim, NOT_SKIPPABLE);
            }
        }

        /// <summary>
        /// From the shade stage, the animation plays before the shades are hidden and the colors
        /// are rebuilt with select_the_last_item false, which keeps the chosen color index. From
        /// the color stage, it cancels and sets DONE.
        /// </summary>
        public IEnumerator BackButtonPressed()
        {
            if (m_state == CPState.SHADE_PICKER)
            {
                DORNEMEXAudio.PlayUISound(UISound.Back);
                DORNEMEXAudio.PlayUISound(UISound.PopupUnpresent);

                var anim = new DORNEMEXAnimator(m_anim, ANIM_STATE_BACK_TO_COLORS, NOT_LOOPING);

                yield return m_anim_system.PlayTransition(anim, NOT_SKIPPABLE);

                hide_paint_shade();
                update_paint_colors(false);
            }
            else
            {
                yield return cancel_paint_swatches();
                m_state = CPState.DONE;
            }
            
        }

        /// <summary>
        /// True only for the Skin palette, the one palette that gets neither the toggle entry nor
        /// the shade stage once rainbow_color is set.
        /// </summary>
        bool should_skip_shade()
        {
            return !has_default_color_options();
        }

        bool has_default_color_options()
        {
            bool is_skin = m_color_selected.m_palette_type == PaletteType.Skin;

            return !is_skin;
        }

        /// <summary>
        /// Restores color_idx, shading_idx and rainbow_color from the snapshot only after the exit
        /// animation; it is reached only from the color stage, so only the color pickers are
        /// hidden.
        /// </summary>
        IEnumerator cancel_paint_swatches()
        {
            DORNEMEXAudio.PlayUISound(UISound.Back);
            DORNEMEXAudio.PlayUISound(UISound.PopupUnpresent);

            var anim = new DORNEMEXAnimator(m_anim, ANIM_STATE_BACK_OUT_FROM_COLORS, NOT_LOOPING);

            yield return m_anim_system.PlayTransition(anim, NOT_SKIPPABLE);

            m_color_selected.color_idx = m_original_color_modified_idx;
            m_color_selected.shading_idx = m_original_shade_modified_idx;
            m_color_selected.rainbow_color = m_original_color_was_custom;

            for (int i = 0; i < m_color_picker.Length; ++i)
            {
                m_color_picker[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Picks the exit animation from the current state, so callers must set DONE only after
        /// this coroutine returns; it hides both stages.
        /// </summary>
        IEnumerator accept_paint_swatches()
        {
            DORNEMEXAudio.PlayUISound(UISound.Action);
            DORNEMEXAudio.PlayUISound(UISound.PopupUnpresent);

            var anim = new DORNEMEXAnimator(m_anim, m_state == CPState.SHADE_PICKER ? ANIM_STATE_BACK_OUT_FROM_SHADES : ANIM_STATE_BACK_OUT_FROM_COLORS, NOT_LOOPING);

            yield return m_anim_system.PlayTransition(anim, NOT_SKIPPABLE);

            for (int i = 0; i < m_color_picker.Length; ++i)
            {
                m_color_picker[i].gameObject.SetActive(false);
            }

            hide_paint_shade();
        }

        void hide_paint_shade()
        {
            for (int i = 0; i < m_shade_picker.Length; ++i)
            {
                m_shade_picker[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Builds 15 shades of the selected base color, adding IDs 14 down to 0, so display order
        /// is the reverse of ID order and selection goes by ID string. The previous shade is kept
        /// unless the color index differs from the last recorded one, in which case it resets to 7,
        /// the middle of 0 to 14. For example, a change from color 3 to color 5 gives shade 7.
        /// color_idx must be a valid index into the current list.
        /// </summary>
        void modify_paint_shade()
        {
            var our_colors = get_color_data_elements();

            //make 'em visible
            for (int i = 0; i < m_shade_picker.Length; ++i)
            {
                m_shade_picker[i].gameObject.SetActive(true);
            }


            //modify the colors
            var our_shades = new List<MachColorSwatchListDataElement>();
            var our_base_color = our_colors[m_color_selected.color_idx].GetColor();

            for (int i = 14; i >= 0; --i)
            {
                our_shades.Add(new MachColorSwatchListDataElement(i.ToString(),
                    m_color_selected.GetShadedColor(our_base_color, i), false, false, true));
            }

            int new_shade_idx = m_last_shade_modified_idx;

            if(m_last_color_modified_idx != m_color_selected.color_idx)
            {
                new_shade_idx = 7;
            }

            m_color_selected.shading_idx = new_shade_idx;

            for (int i = 0; i < m_shade_picker.Length; ++i)
            {
                m_shade_picker[i].Initialize(our_shades, new_shade_idx.ToString(), our_shades.Count, m_anim_system);
            }
        }

        /// <summary>
        /// In the DONE state, Up and Down do nothing.
        /// </summary>
        public void UpPressed()
        {
            if (m_state == CPState.COLOR_PICKER)
            {
                pick_color(true);
            }
            else if (m_state == CPState.SHADE_PICKER)
            {
                pick_shade(true);
            }
        }

        public void DownPressed()
        {
            if (m_state == CPState.COLOR_PICKER)
            {
                pick_color(false);
            }
            else if (m_state == CPState.SHADE_PICKER)
            {
                pick_shade(false);
            }
        }

        /// <summary>
        /// Stops without resetting, so the lists stay wherever the interrupted scroll left them
        /// until the next scroll overwrites their y.
        /// </summary>
        void stop_if_playing_anim(DORNEMEXAnimSequence anim)
        {
            //turn off old anims if they are playing - just stop the anim, don't let it reset, and dont clean up the stuff its animating
            if (m_anim_system.IsDecorationPlaying(anim))
            {
                m_anim_system.StopDecoration(anim);
            }
        }

        /// <summary>
        /// The wrap check has to happen before SelectUp or SelectDown moves the selection. A normal
        /// step starts the lists one item away (plus for up, minus for down). A wrap starts them
        /// (selectable count - 1) items away with the opposite sign. For example, with 10
        /// selectable items and a step of 50, a wrap going up gives -450 and a plain step up gives
        /// +50. The easing then brings the offset to zero. If the ID doesn't change, no scroll
        /// plays.
        /// </summary>
        void pick_color(bool up)
        {
            //this changes for the wrap case: items must be moved, update the proper scroll amounts, and play the right anim
            bool wrap_on_this_move = up ? m_color_picker[0].WillWrapOnUpAtThisValue() : m_color_picker[0].WillWrapOnDownAtThisValue();

            stop_if_playing_anim(color_one_item_scroll_anim);
            stop_if_playing_anim(color_full_list_scroll_anim);

            int old_color_idx = m_color_selected.color_idx;

            //pick from each list
            for (int i = 0; i < m_color_picker.Length; ++i)
            {
                if (up)
                {
                    m_color_picker[i].SelectUp();
                }
                else
                {
                    m_color_picker[i].SelectDown();
                }
            }

            int new_color_idx = int.Parse(m_color_picker[0].GetCurrentSelectedID());

            if (old_color_idx != new_color_idx)
            {
                m_color_selected.color_idx = new_color_idx;
                // A new color always resets the shade to the middle row and records that reset as
                // the last shade.
                m_color_selected.shading_idx = 7;
                m_last_shade_modified_idx = m_color_selected.shading_idx;

                if (wrap_on_this_move)
                {
                    int offset_to_undo = m_color_picker[0].GetSelectableElementCount() -1;

                    upper_lower_scroll_amount = offset_to_undo * UPPER_LOWER_LIST_SCROLL_AMT * (up ? -1f : 1f);
                    middle_scroll_amount = offset_to_undo * MIDDLE_LIST_SCROLL_AMT * (up ? -1f : 1f);

                    m_anim_system.PlayDecoration(color_full_list_scroll_anim);
                }
                else
                {
                    upper_lower_scroll_amount = UPPER_LOWER_LIST_SCROLL_AMT * (up ? 1f : -1f);
                    middle_scroll_amount = MIDDLE_LIST_SCROLL_AMT * (up ? 1f : -1f);

                    m_anim_system.PlayDecoration(color_one_item_scroll_anim);
                }
            }
        }

        /// <summary>
        /// Works like pick_color for the shade columns, but compares against the current
        /// shading_idx and always stores the newly selected ID, even when no scroll plays.
        /// </summary>
        void pick_shade(bool up)
        {
            bool wrap_on_this_move = up ? m_shade_picker[0].WillWrapOnUpAtThisValue() : m_shade_picker[0].WillWrapOnDownAtThisValue();

            stop_if_playing_anim(shade_one_item_scroll_anim);
            stop_if_playing_anim(shade_full_list_scroll_anim);

            //pick from each list
            for (int i = 0; i < m_shade_picker.Length; ++i)
            {
                if (up)
                {
                    m_shade_picker[i].SelectUp();
                }
                else
                {
                    m_shade_picker[i].SelectDown();
                }
            }

            int new_idx = int.Parse(m_shade_picker[0].GetCurrentSelectedID());

            if (new_idx != m_color_selected.shading_idx)
            {
                if (wrap_on_this_move)
                {
                    int offset_to_undo = m_shade_picker[0].GetSelectableElementCount() -1;

                    upper_lower_scroll_amount = offset_to_undo * UPPER_LOWER_LIST_SCROLL_AMT * (up ? -1f : 1f);
                    middle_scroll_amount = offset_to_undo * MIDDLE_LIST_SCROLL_AMT * (up ? -1f : 1f);

                    m_anim_system.PlayDecoration(shade_full_list_scroll_anim);
                }
                else
                {
                    upper_lower_scroll_amount = UPPER_LOWER_LIST_SCROLL_AMT * (up ? 1f : -1f);
                    middle_scroll_amount = MIDDLE_LIST_SCROLL_AMT * (up ? 1f : -1f);

                    m_anim_system.PlayDecoration(shade_one_item_scroll_anim);
                }
            }

            m_color_selected.shading_idx = new_idx;
        }

        /// <summary>
        /// Chooses the list from the palette type and rainbow_color. Eye, Hair, Outfit and Car
        /// return the custom list when the flag is set. Skin and PaintKit ignore the flag. Any
        /// other palette value falls back to the eye colors.
        /// </summary>
        List<MachColorSwatchListDataElement> get_color_data_elements()
        {
            switch(m_color_selected.m_palette_type)
            {
                case PaletteType.Eye:
                {
                        if(m_color_selected.rainbow_color)
                        {
                            return m_hair_custom_colors;
                        }

                        return m_eye_colors;
                }
                case PaletteType.Hair:
                {
                        if (m_color_selected.rainbow_color)
                        {
                            return m_hair_custom_colors;
                        }

                        return m_hair_default_colors;
                }
                case PaletteType.Skin:
                {
                        return m_skin_tones;
                }
                case PaletteType.Outfit:
                {
                        if(m_color_selected.rainbow_color)
                        {
                            return m_hair_custom_colors;
                        }
                    
                        return m_outfit_colors;
                }
                case PaletteType.Car:
                {
                        if(m_color_selected.rainbow_color)
                        {
                            return m_hair_custom_colors;
                        }

                        return m_car_colors;
                }
                case PaletteType.PaintKit:
                {
                        return m_paint_kit_colors;
                }
            }

            return m_eye_colors;
        }
    }
}
