/*
 * Drives the top bar shown across front-end modes: a colored mode bar with an accent layer, a
 * gradient under the button bar, full-screen blur and darkener panels, and a breadcrumb heading
 * built from child Animator slots. SetMode only records targets (mode, blur mode, next bar color),
 * and Update moves each visual toward them every frame, using fade_stuff for the 0.15 s alpha
 * ramps and a color lerp for the bar. Headings are a stack of slots filled in child order, with
 * headings alternating with ">" separators. m_curr_header_idx counts the used slots, and
 * m_small_header_idx marks where the large, newest part begins. Start must run before any heading
 * call, since it gathers the slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Types;
using DORNEMEX.UI;

namespace DORNEMEX.UI
{
    public class ModeTopBar : MonoSingleton<ModeTopBar>
    {
        [SerializeField]
        private Image BlurPanel = null;
        [SerializeField]
        private Image DarkenerPanel = null;
        [SerializeField]
        private RawImage NonBlurryPanel = null;
        [SerializeField]
        private Image SubMode_ColorBar = null;
        [SerializeField]
        private CanvasGroup SubMode_CanvasGroup = null;
        [SerializeField]
        private CanvasGroup SubModeAccents_CanvasGroup = null;
        [SerializeField]
        private GameObject m_title_text_attach_point = null;
        [SerializeField]
        private CanvasGroup m_title_text_canvas_group = null;
        [SerializeField]
        private CanvasGroup m_button_bar_gradient = null;
        [SerializeField]
        private CareerPostSeasonProgressBar m_career_post_season_progress_bar = null;

        public enum BarMode
        {
            OFF,
            OFF_AND_REMOVE_BUTTON_BAR_BLUR,
            MAIN_MENU,
            CAREER,
            ONLINE,
            LOCAL,
            OPTIONS,
            CHARACTER_CREATOR
        }

        public enum BlurMode
        {
            OFF,
            ON,
            QUICK_OFF,
            ON_AND_DARK
        }

        private BarMode m_current_mode = BarMode.OFF;
        private BlurMode m_should_blur = BlurMode.OFF;
        private float m_blur_panel_fade_amt = 0f;
        private float m_darkener_blur_panel_fade_amt = 0f;

        private float m_bar_fade_amt = 0f;
        private float m_bar_accents_fade_amt = 0f;
        private const float TIME_TO_FADE = 0.15f;

        /// <summary>
        /// Heading slots in GetComponentsInChildren order; each holds a TextMeshProUGUI that shows
        /// either a heading or a "&gt;" separator.
        /// </summary>
        private Animator[] m_header_animators;
        /// <summary>
        /// Number of slots in use; the next heading or separator goes into this index.
        /// </summary>
        private int m_curr_header_idx;
        /// <summary>
        /// First slot of the large, newest part of the breadcrumb; slots below it have been shrunk.
        /// </summary>
        private int m_small_header_idx;

        private DORNEMEXAnimationSystem m_anim_system = new DORNEMEXAnimationSystem();

        /// <summary>
        /// The bar color lerps from m_cur_bar_color to m_next_bar_color as m_bar_color_t runs from
        /// 0 to TIME_TO_FADE.
        /// </summary>
        private Color m_cur_bar_color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        private Color m_next_bar_color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        private float m_bar_color_t = 0.0f;

        private bool m_button_bar_gradient_enabled = true; // for top bar gradient under the button bar

        private void Start()
        {
            // Every child Animator becomes a heading slot and starts hidden. Both bar colors start
            // as the main menu color, so the first lerp runs from that color to itself.
            m_header_animators = GetComponentsInChildren<Animator>();
            m_curr_header_idx = 0;
            for (int i = 0; i < m_header_animators.Length; i++)
            {
                m_header_animators[i].gameObject.SetActive(false);
            }
            m_cur_bar_color = MachStyleSupplier.modeTopMainMenuColor;
            m_next_bar_color = MachStyleSupplier.modeTopMainMenuColor;
            m_career_post_season_progress_bar.SetVisiblity(false);
        }

        public void SetMode(BarMode new_mode, BlurMode blur = BlurMode.OFF)
        {
            m_current_mode = new_mode;
            // The bar alpha snaps to 0 or 1 here. For CHARACTER_CREATOR it is set to 1, and Update
            // then fades it down, because Update treats that mode as bar-off.
            m_bar_fade_amt = (m_current_mode == BarMode.OFF || m_current_mode == ModeTopBar.BarMode.OFF_AND_REMOVE_BUTTON_BAR_BLUR) ? 0.0f : 1.0f;
            // The lerp restarts from the previous target, so a mode change mid-fade jumps to that
            // target first. MAIN_MENU sits in its own if and matches nothing in the following
            // else-if chain. OFF, OFF_AND_REMOVE_BUTTON_BAR_BLUR and CHARACTER_CREATOR keep the
            // previous target color.
            m_cur_bar_color = m_next_bar_color;
            m_bar_color_t = 0.0f;
            if (new_mode == BarMode.MAIN_MENU)
            {
                m_next_bar_color = MachStyleSupplier.modeTopMainMenuColor;
            }
            if (new_mode == BarMode.CAREER)
            {
                m_next_bar_color = MachStyleSupplier.modeTopBarCareerColor;
            }
            else if (new_mode == BarMode.LOCAL)
            {
                m_next_bar_color = MachStyleSupplier.modeTopBarLocalColor;
            }
            else if (new_mode == BarMode.ONLINE)
            {
                m_next_bar_color = MachStyleSupplier.modeTopBarOnlineColor;
            }
            else if (new_mode == BarMode.OPTIONS)
            {
                m_next_bar_color = MachStyleSupplier.modeTopBarOptionsColor;
            }
            // The button-bar gradient fades out only for OFF_AND_REMOVE_BUTTON_BAR_BLUR and
            // CHARACTER_CREATOR.
            m_button_bar_gradient_enabled = new_mode != ModeTopBar.BarMode.OFF_AND_REMOVE_BUTTON_BAR_BLUR && new_mode != ModeTopBar.BarMode.CHARACTER_CREATOR;
            m_should_blur = blur;
        }

        public System.Collections.IEnumerator SetStartingMode(BarMode bar_mode, BlurMode blur_mode = ModeTopBar.BlurMode.ON, string root_heading = "", string first_screen_heading = "")
        {
            SetMode(bar_mode, blur_mode);

            // do this after setting it to the right configuration so animations play properly
            if (!has_heading() && root_heading != string.Empty)
            {
                // A heading starts only when none is showing and a root name is given. An empty
                // first_screen_heading gives a single root heading.
                if (first_screen_heading != string.Empty)
                {
                    StartHeading(root_heading, first_screen_heading);
                }
                else
                {
                    StartHeading(root_heading);
                }
            }
            yield return null;
        }

        private void deactivate_header(int value)
        {
            // Runs as the tail of a removal animation. If a newer heading has since reused this
            // slot (its index is now below the count), the slot stays visible.
            if (value >= m_curr_header_idx)
            {
                m_header_animators[value].gameObject.SetActive(false);
            }
        }

        private void add_next_header_string(string new_string, bool start_small)
        {
            // Each call uses slot m_curr_header_idx. A small entry plays ZeroToOldCategory and
            // moves m_small_header_idx past itself, so only later entries count as the large part.
            m_header_animators[m_curr_header_idx].gameObject.SetActive(true);
            var tmpu_component = m_header_animators[m_curr_header_idx].GetComponent<TMPro.TextMeshProUGUI>();
            tmpu_component.text = new_string;
            var anim = new DORNEMEXAnimator(m_header_animators[m_curr_header_idx], start_small ? "ZeroToOldCategory" : "NewCategory", false);
            m_anim_system.PlayDecoration(anim);
            m_curr_header_idx++;
            if (start_small)
            {
                m_small_header_idx = m_curr_header_idx;
            }
        }

        public void StartHeading(string root_screen_name)
        {
            // new root heading
            add_heading(root_screen_name, false);
        }

        /// <summary>
        /// Example from empty: root A goes small into slot 0, "&gt;" into slot 1, and B large into
        /// slot 2, ending with m_small_header_idx 2 and m_curr_header_idx 3.
        /// </summary>
        public void StartHeading(string root_screen_name, string first_sub_screen_name)
        {
            // new root heading
            add_heading(root_screen_name, true);
            // add separator
            add_carrot(true);
            // next part of heading
            add_heading(first_sub_screen_name, false);
        }

        /// <summary>
        /// Continuing the example: B in slot 2 shrinks and the mark becomes 3. Then "&gt;" goes
        /// into slot 3 (moving the mark to 4) and C into slot 4, for a count of 5.
        /// </summary>
        public void AddNewSubHeading(string new_sub_heading)
        {
            // need to shrink existing heading!
            shrink_old_headers();
            // add separator
            add_carrot(true);
            // new sub heading
            add_heading(new_sub_heading, false);
        }

        /// <summary>
        /// Pops two slots (separator and heading), deactivating each, and clamps at 0.
        /// </summary>
        public void ChangeLatestSubHeading(string new_sub_heading)
        {
            // remove the last two things we put in
            for (int i = 0; i < 2; i++)
            {
                // The two slots are hidden at once, with no exit animation. With A > B > C (count
                // 5, mark 4) this leaves a count of 3. shrink_old_headers then finds no slots from
                // 4 up to 3 and just sets the mark to 3, so the new separator and heading land in
                // slots 3 and 4.
                m_curr_header_idx--;
                if (m_curr_header_idx < 0)
                {
                    m_curr_header_idx = 0;
                }
                m_header_animators[m_curr_header_idx].gameObject.SetActive(false);
            }

            // need to shrink existing heading!
            shrink_old_headers();
            // add separator
            add_carrot(true);
            // new sub heading
            add_heading(new_sub_heading, false);
        }

        public void RemoveLatestSubHeading()
        {
            // need to remove heading!
            m_small_header_idx -= 1;
            // Stepping the mark back one slot pulls the separator before the large part into the
            // removal. For A > B > C (mark 4, count 5), slots 3 and 4 animate away, and each is
            // hidden when its animation ends.
            if (m_small_header_idx < 0)
            {
                m_small_header_idx = 0;
            }
            for (int i = m_small_header_idx; i < m_curr_header_idx; i++)
            {
                List<IAnimatableSequenceBlock> things = new List<IAnimatableSequenceBlock>();
                DORNEMEXAnimator anim = new DORNEMEXAnimator(m_header_animators[i], i == m_small_header_idx ? "OldCategoryGoesAway" : "NewCategoryGoesAway", false);
                things.Add(new DORNEMEXAnimSequenceAnimator(anim, true));
                int deactivate_idx = i;
                things.Add(new DORNEMEXAnimSequenceAction(() => deactivate_header(deactivate_idx)));
                var ditto = new DORNEMEXAnimSequence(things, false);
                m_anim_system.PlayDecoration(ditto);
            }
            // go to last big heading
            int idx = 0;
            // Finds the last ">" before the removed part; the large part restarts just after it.
            // In the example that is slot 1, so B in slot 2 grows back with OldToNewCategory and
            // the count becomes 3. A found index of 0 is treated as no separator, which leaves
            // every remaining slot large.
            for (int i = 0; i < m_small_header_idx; i++)
            {
                var tmpu_comp = m_header_animators[i].GetComponent<TMPro.TextMeshProUGUI>();
                if (tmpu_comp.text == ">")
                {
                    idx = i;
                }
            }
            m_curr_header_idx = m_small_header_idx;
            m_small_header_idx = idx;
            if(m_small_header_idx > 0)
            {
                m_small_header_idx++;
            }
            if (m_small_header_idx > m_curr_header_idx)
            {
                m_small_header_idx = m_curr_header_idx;
            }
            for (int i = m_small_header_idx; i < m_curr_header_idx; i++)
            {
                var anim = new DORNEMEXAnimator(m_header_animators[i], "OldToNewCategory", false);
                m_anim_system.PlayDecoration(anim);
            }
        }

        public void RemoveAllHeadings()
        {
            // Every used slot plays an exit animation: Old for shrunk slots and New for large
            // ones. The counters reset immediately, so deactivate_header hides a slot only if no
            // new heading has reused it by then.
            for (int i = 0; i < m_curr_header_idx; i++)
            {
                List<IAnimatableSequenceBlock> things = new List<IAnimatableSequenceBlock>();
                DORNEMEXAnimator anim = new DORNEMEXAnimator(m_header_animators[i], (i < m_small_header_idx) ? "OldCategoryGoesAway" : "NewCategoryGoesAway", false);
                things.Add(new DORNEMEXAnimSequenceAnimator(anim, true));
                int deactivate_idx = i;
                things.Add(new DORNEMEXAnimSequenceAction(() => deactivate_header(deactivate_idx)));
                var ditto = new DORNEMEXAnimSequence(things, false);
                m_anim_system.PlayDecoration(ditto);
            }
            m_small_header_idx = 0;
            m_curr_header_idx = 0;
        }

        public System.Collections.IEnumerator FadeHeadings(bool fade_in)
        {
            // One step runs before the loop so a fade starting exactly at 0 or 1 can leave the
            // endpoint. If alpha already sits at the target, nothing changes and the coroutine
            // ends without yielding.
            float fade_amount = m_title_text_canvas_group.alpha;

            fade_stuff(fade_in, ref fade_amount);
            m_title_text_canvas_group.alpha = fade_amount;
            while (fade_amount > 0.0f && fade_amount < 1.0f)
            {
                fade_stuff(fade_in, ref fade_amount);
                m_title_text_canvas_group.alpha = fade_amount;
                yield return null;
            }
        }

        public CareerPostSeasonProgressBar GetCareerPostSeasonProgressBar()
        {
            return m_career_post_season_progress_bar;
        }

        private void add_carrot(bool start_small)
        {
            add_next_header_string(">", start_small);            
        }

        private void add_heading(string new_heading, bool start_small)
        {
            add_next_header_string(new_heading, start_small);
        }

        private bool has_heading()
        {
            return m_curr_header_idx > 0;
        }

        private void shrink_old_headers()
        {
            // Plays NewToOldCategory on the large part and moves the mark to the end, so
            // everything currently shown becomes the shrunk part.
            for (int i = m_small_header_idx; i < m_curr_header_idx; i++)
            {
                DORNEMEXAnimator anim = new DORNEMEXAnimator(m_header_animators[i], "NewToOldCategory", false);
                m_anim_system.PlayDecoration(anim);
            }
            m_small_header_idx = m_curr_header_idx;
        }

        /// <summary>
        /// Moves fade_amt toward 1 or 0 by deltaTime / TIME_TO_FADE and clamps it, so a full ramp
        /// takes about 0.15 s. At 60 fps each frame adds roughly 0.11, about nine frames in all. A
        /// value already at the target stays put.
        /// </summary>
        private void fade_stuff(bool should_fade_on, ref float fade_amt)
        {
            if (should_fade_on)
            {
                if (fade_amt < 1.0f)
                {
                    fade_amt += UnityEngine.Time.deltaTime / TIME_TO_FADE;
                    if (fade_amt > 1.0f)
                    {
                        fade_amt = 1.0f;
                    }
                }
            }
            else
            {
                if (fade_amt > 0.0f)
                {
                    fade_amt -= UnityEngine.Time.deltaTime / TIME_TO_FADE;
                    if (fade_amt < 0.0f)
                    {
                        fade_amt = 0.0f;
                    }
                }
            }
        }

        void Update()
        {
            // color bar
            if (m_bar_color_t < TIME_TO_FADE)
            {
                // The lerp stops updating once m_bar_color_t reaches TIME_TO_FADE; SetMode resets
                // it to 0 to start the next transition.
                m_bar_color_t += UnityEngine.Time.deltaTime;
                if (m_bar_color_t > TIME_TO_FADE)
                {
                    m_bar_color_t = TIME_TO_FADE;
                }
                SubMode_ColorBar.color = UnityEngine.Color.Lerp(m_cur_bar_color, m_next_bar_color, m_bar_color_t / TIME_TO_FADE);
            }

            // opacity of the darkener bar that goes from side to side below the background blur
            fade_stuff((m_current_mode != BarMode.OFF && m_current_mode != ModeTopBar.BarMode.OFF_AND_REMOVE_BUTTON_BAR_BLUR && m_current_mode != ModeTopBar.BarMode.CHARACTER_CREATOR), ref m_bar_fade_amt);
            // The bar shows in every mode except the two OFF values and CHARACTER_CREATOR; the
            // accents also stay off on MAIN_MENU.
            SubMode_CanvasGroup.alpha = m_bar_fade_amt;

            // opacity of the darkener dots over sub-mode background blur
            fade_stuff((m_current_mode != BarMode.OFF && m_current_mode != ModeTopBar.BarMode.OFF_AND_REMOVE_BUTTON_BAR_BLUR && m_current_mode != ModeTopBar.BarMode.CHARACTER_CREATOR && m_current_mode != BarMode.MAIN_MENU), ref m_bar_accents_fade_amt);
            SubModeAccents_CanvasGroup.alpha = m_bar_accents_fade_amt;

            // top bar gradient (under button bar) fading
            if (m_button_bar_gradient_enabled && m_button_bar_gradient.alpha < 1.0f)
            {
                // The gradient ramps at 3 per second, so a full fade takes about 0.33 s, slower
                // than the 0.15 s fades.
                m_button_bar_gradient.alpha += UnityEngine.Time.deltaTime*3f;
                if (m_button_bar_gradient.alpha > 1.0f)
                {
                    m_button_bar_gradient.alpha = 1.0f;
                }
            }
            else if (!m_button_bar_gradient_enabled && m_button_bar_gradient.alpha > 0.0f)
            {
                m_button_bar_gradient.alpha -= UnityEngine.Time.deltaTime*3f;
                if (m_button_bar_gradient.alpha < 0.0f)
                {
                    m_button_bar_gradient.alpha = 0.0f;
                }
            }

            // fade the blurry panel on or off, and the darkener panel
            if (m_should_blur == BlurMode.QUICK_OFF)
            {
                // QUICK_OFF skips the ramp: both blur amounts drop to 0 and the panels are hidden
                // in the same frame, the darkener only if it is active.
                m_blur_panel_fade_amt = 0.0f;
                m_darkener_blur_panel_fade_amt = 0.0f;
                {
                    var c = BlurPanel.color;
                    c.a = m_blur_panel_fade_amt;
                    BlurPanel.color = c;
                    BlurPanel.gameObject.SetActive(false);
                    if (DarkenerPanel.gameObject.activeSelf)
                    {
                        c = DarkenerPanel.color;
                        c.a = m_bar_accents_fade_amt;
                        DarkenerPanel.color = c;
                        DarkenerPanel.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // ON and ON_AND_DARK both fade the blur in, but only ON_AND_DARK fades the
                // darkener in. Each panel is deactivated while its alpha is 0.1 or below, so it
                // disappears slightly before its fade-out ends.
                fade_stuff((m_should_blur == BlurMode.ON || m_should_blur == BlurMode.ON_AND_DARK), ref m_blur_panel_fade_amt);
                {
                    var c = BlurPanel.color;
                    c.a = m_blur_panel_fade_amt;
                    BlurPanel.color = c;
                    bool vis = (m_blur_panel_fade_amt > 0.1f);
                    BlurPanel.gameObject.SetActive(vis);
                }
                fade_stuff((m_should_blur == BlurMode.ON_AND_DARK), ref m_darkener_blur_panel_fade_amt);
                {
                    var c = DarkenerPanel.color;
                    c.a = m_darkener_blur_panel_fade_amt;
                    DarkenerPanel.color = c;
                    bool vis = (m_darkener_blur_panel_fade_amt > 0.1f);
                    DarkenerPanel.gameObject.SetActive(vis);
                }
            }
        }
    }
}
