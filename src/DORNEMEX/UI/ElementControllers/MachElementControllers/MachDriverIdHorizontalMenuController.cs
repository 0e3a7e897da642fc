/*
 * Horizontal driver picker that builds its own button rows from prefabs and, as the selection
 * moves, loads the chosen driver's headshot and car paint schemes. Initialize pads the data when
 * the list doesn't loop, instantiates a regular row and a three-button highlighted row, and sets
 * up the base with history off. It then loads the starting driver, waiting for the car.
 * DriverSelectLeft/Right start loading the neighbouring driver before the slide runs, and
 * NextPaintjob cycles through the current driver's appearances. m_car_appearances and
 * m_selected_appearance are filled by select_driver and read by the paint-job methods, so
 * Initialize must run before any of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.Screens.Common_MachDriverSelection;
using DORNEMEX.Types;
using DORNEMEX.AudioSystem;
using DORNEMEX.Utility.Coroutines;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachDriverIdHorizontalMenuController : MachHorizontalMenuController<MachTwoLineMenuDataElement, MachHorizontalMenuTwoLineButton>
    {
        /// <summary>
        /// Prefab for the three buttons under the highlight attach point.
        /// </summary>
        [SerializeField] private MachHorizontalMenuTwoLineButton m_button_selected_prefab = null;
        /// <summary>
        /// Prefab for the regular row under the buttons attach point.
        /// </summary>
        [SerializeField] private MachHorizontalMenuTwoLineButton m_button_deselected_prefab = null;
        [SerializeField] private MUI_DriverHeadshot m_headshot = null;
        /// <summary>
        /// Animator for the paint-scheme button; which state it was last sent to is tracked in
        /// m_showing_paint_scheme_button.
        /// </summary>
        [SerializeField] private Animator m_paintjob_anim = null;
        [SerializeField] private TextMeshProUGUI m_paintjob_text = null;
        /// <summary>
        /// Appearances of the driver last passed to select_driver; indices into it are 0-based.
        /// </summary>
        private List<CarAppearanceId> m_car_appearances;
        private CarAppearanceId m_selected_appearance;
        /// <summary>
        /// Starts false, matching the TransitionOff end state Initialize snaps the animator to, so
        /// the first driver with several schemes plays TransitionOn.
        /// </summary>
        private bool m_showing_paint_scheme_button;

        /// <summary>
        /// Padding entry with a null payload: enabled and visible but not selectable.
        /// </summary>
        private MachTwoLineMenuDataElement make_blank_data_element()
        {
            return make_data_element(null, string.Empty, string.Empty, true, false, true);
        }

        private MachTwoLineMenuDataElement make_data_element(PersonaId payload, string label, string label2, bool is_enabled, bool is_selectable, bool is_visible)
        {
            var el = new MachTwoLineMenuDataElement(label, label2, is_enabled, is_selectable, is_visible);
            el.SetPayload(payload);
            return el;
        }

        /// <summary>
        /// Instantiates from the selected or deselected prefab under p_xform, at local x with unit
        /// scale.
        /// </summary>
        private MachHorizontalMenuTwoLineButton make_visual_element(bool is_highlighted, Transform p_xform, float x)
        {
            MachHorizontalMenuTwoLineButton button = GameObject.Instantiate(is_highlighted ? m_button_selected_prefab : m_button_deselected_prefab, p_xform);
            button.transform.position = Vector3.zero;
            button.transform.localScale = Vector3.one;
            button.transform.localPosition = new Vector3(x, 0, 0);
            return button;
        }

        /// <summary>
        /// As an iterator, none of this runs until the caller drives it as a coroutine.
        /// </summary>
        public IEnumerator Initialize(List<MachTwoLineMenuDataElement> data_list, string starting_id, DORNEMEXAnimationSystem anim_sys)
        {
            // A non-positive configured window falls back to 5, the same default the base
            // rebinding uses.
            int window_size = (m_window_size <= 0 ? 5 : m_window_size);
            // One more button than the window, so a window of 5 builds 6 regular buttons.
            int BUTTON_COUNT = (window_size - 1) + 2;
            if (!m_list_loops)
            {
                // Without looping, one blank goes before the first driver and window_size blanks
                // after the last, so the row still has entries to show at either end. This edits
                // the caller's list.
                data_list.Insert(0, make_blank_data_element());
                for (int i = 0; i < window_size; i++)
                {
                    data_list.Add(make_blank_data_element());
                }
            }

            List<MachHorizontalMenuTwoLineButton> regular_btns = new List<MachHorizontalMenuTwoLineButton>();
            List<MachHorizontalMenuTwoLineButton> highlighted_btns = new List<MachHorizontalMenuTwoLineButton>();
            for (int i = 0; i < BUTTON_COUNT; i++)
            {
                // Regular buttons sit left to right one width apart, starting at local x 0.
                float x = i * m_button_width;
                regular_btns.Add(make_visual_element(false, m_buttons_attach_point, x));
            }
            for (int i = 0; i < 3; i++)
            {
                // The three highlighted buttons sit at -width, 0 and +width. With 6 regular
                // buttons and a window of 5, the middle one and regular button 0 both show the
                // selected entry.
                float x = (i - 1) * m_button_width;
                MachHorizontalMenuTwoLineButton btn = make_visual_element(true, m_highlight_buttons_attach_point, x);
                ((IMachListable<IMachMenuButtonDisplayable>)btn).OnSelected();
                highlighted_btns.Add(btn);
            }

            // History is skipped, so the selection starts at the index of starting_id.
            init_list_controller(data_list, regular_btns, highlighted_btns, starting_id, anim_sys, HistoryPreference.DontUseHistory);
            // Jumps to the end (normalized time 1) of the off transition so the paint-scheme
            // button starts hidden without animating.
            m_paintjob_anim.Play("PaintScheme_TransitionOff", 0, 1.0f);
            // force initial load (with wait)
            IPersona initial_persona = GetSelectedPayload<IPersona>();
            // from_right is false, and the true flag picks UICar.SetCarAppearance over the quick
            // variant.
            yield return select_driver(initial_persona, false, true);
        }

        public IEnumerator NextPaintjob()
        {
            // With one appearance or none, the press animation and sound are skipped.
            if (m_car_appearances.Count > 1)
            {
                m_paintjob_anim.Play("PaintSchemePressed", 0, 0.0f);
                DORNEMEXAudio.PlayUISound(UISound.AltAction);
                // Steps to the next appearance and wraps: with 3 appearances at index 2, (2+1)%3
                // gives 0. A selection missing from the list gives FindIndex -1 and so index 0.
                int old_idx = m_car_appearances.FindIndex(x => x == m_selected_appearance);
                int cur_idx = old_idx + 1;
                cur_idx %= m_car_appearances.Count;
                // Uses the quick load so cycling doesn't wait for the full car setup.
                yield return set_car_appearance(GetSelectedPayload<IPersona>().id, cur_idx, false);
            }
            else
            {
                yield break;
            }
        }

        private IEnumerator select_driver(IPersona persona, bool from_right, bool wait_for_car_appearance)
        {
            // Refreshes the shared appearance list before any index into it is used.
            m_car_appearances = CarAppearanceManager.GetCarAppearancesForPersona(persona.id);
            // Asynch Headshot load
            m_headshot.SetPersona(persona, false, from_right);
            // Load Initial PaintJob, or asynch
            if (wait_for_car_appearance)
            {
                // A newly selected driver always starts on appearance index 0.
                yield return set_car_appearance(persona.id, 0, wait_for_car_appearance);
            }
            else
            {
                // Runs detached so a driver change doesn't wait for the car, and the slide in
                // DriverSelectLeft/Right can start at once.
                DORNEMEXCoroutine.StartCoroutine(set_car_appearance(persona.id, 0, wait_for_car_appearance));
            }
        }

        private void adjust_car_paintscheme_display(DLCPaintSchemeStruct driver_display)
        {
            set_paintjob_visibility(driver_display.display_paintjob);
            if (driver_display.display_paintjob)
            {
                // For the second of three schemes this reads: count colour, "2/3", a space, title
                // colour, then the scheme name.
                m_paintjob_text.text = MachStyleSupplier.bonusContentPaintSchemeCountTextColor +
                    driver_display.paint_job_idx + "/" + driver_display.paint_job_total +
                    " " + MachStyleSupplier.bonusContentPaintSchemeTitleTextColor + driver_display.paintjob_name;
            }
        }

        private void set_paintjob_visibility(bool is_visible)
        {
            // Plays a transition only on a change of state, so repeated updates with the same
            // visibility don't restart the animation.
            if (m_showing_paint_scheme_button != is_visible)
            {
                m_showing_paint_scheme_button = is_visible;
                m_paintjob_anim.Play(is_visible
                ? "PaintScheme_TransitionOn" : "PaintScheme_TransitionOff");
            }
        }

        private IEnumerator set_car_appearance(PersonaId persona_id, int appearance_idx, bool must_wait)
        {
            int cur_idx = appearance_idx;
            // Negative indices become 0; callers keep the index below m_car_appearances.Count, as
            // NextPaintjob's modulo does.
            if (cur_idx < 0) cur_idx = 0;
            m_selected_appearance = m_car_appearances[cur_idx];
            // UICar calls this with the new appearance. It shows the 1-based position (index 1 of
            // 3 becomes 2/3) and shows the button only when there are at least two appearances.
            UICar.CarAppearanceOnChangeFunc update_car_paintscheme_display = x =>
            {
                DLCPaintSchemeStruct driver_display = new DLCPaintSchemeStruct(
                                                    m_car_appearances.Count > 1,
                                                    x.displayName,
                                                    cur_idx + 1,
                                                    m_car_appearances.Count);

                adjust_car_paintscheme_display(driver_display);
            };

            // must_wait picks the full SetCarAppearance over SetCarAppearanceQuick; either way
            // this coroutine waits on it.
            if (must_wait)
            {
                yield return UICar.SetCarAppearance(m_selected_appearance, update_car_paintscheme_display);
            }
            else
            {
                yield return UICar.SetCarAppearanceQuick(m_selected_appearance, update_car_paintscheme_display);
            }
        }

        public bool HasMoreThanOnePaintScheme()
        {
            return m_car_appearances.Count > 1;
        }

        public CarAppearanceId GetSelectedCarAppearance()
        {
            return m_selected_appearance;
        }

        public IEnumerator DriverSelectLeft()
        {
            // The neighbour's payload is read before the selection moves, so its headshot and car
            // begin loading while the slide plays.
            IPersona next_driver = GetLeftPayload<IPersona>();
            yield return select_driver(next_driver, false, false);
            yield return this.SelectLeft();
        }

        public IEnumerator DriverSelectRight()
        {
            IPersona next_driver = GetRightPayload<IPersona>();
            // from_right is true for this direction and false in DriverSelectLeft.
            yield return select_driver(next_driver, true, false);
            yield return this.SelectRight();
        }
    }
}
