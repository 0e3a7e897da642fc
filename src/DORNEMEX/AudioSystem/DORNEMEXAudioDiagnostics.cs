/*
 * Draws an on-screen diagnostics overlay with Unity's immediate-mode GUI, where each registered
 * IDiagnosticDisplay can be switched on by a clickable toggle or its hotkey, and only one is shown
 * at a time. Every OnGUI pass resets a shared static layout cursor, draws the toggle row and a
 * translucent background, and then hands the selected display an OutputContext. The display calls
 * back through that context to lay out labels, bars, toggles, sliders and scrolling graphs. Each
 * call draws at the cursor and moves it down, and new columns move it right by the widest item so
 * far. Update reads keyboard hotkeys between frames to switch displays, flip local toggles and
 * nudge sliders.
 */
using System;
using System.Collections.Generic;
using DORNEMEX.Input;
using DORNEMEX.Types;
using UnityEngine;

namespace DORNEMEX.AudioSystem
{
    public class DORNEMEXAudioDiagnostics : MonoSingleton<DORNEMEXAudioDiagnostics>
    {
        public DORNEMEXAudioDiagnostics()
        {
        }
        
        /// <summary>
        /// A handle for a rolling texture graph: Plot pushes one new sample in, and Destroy
        /// releases its texture.
        /// </summary>
        public interface IScrollingGraph
        {
            void Plot(float value);
            void Destroy();
        }
        
        public enum Orientation
        {
            HORIZONTAL,
            VERTICAL
        }

        public enum PlotMode
        {
            ZERO_TO_ONE,
            NEGATIVE_ONE_TO_ONE
        }
        
        /// <summary>
        /// Forwards to register_impl, which ignores the call until the singleton exists and ignores
        /// a display that is already listed.
        /// </summary>
        public static void Register(IDiagnosticDisplay d)
        {
            register_impl(d);
        }

        public static void Unregister(IDiagnosticDisplay d)
        {
            unregister_impl(d);
        }

        /// <summary>
        /// Every graph is a 128 by 128 texture that gets stretched to w by h when drawn, so w and h
        /// only set its on-screen size.
        /// </summary>
        public static IScrollingGraph MakeScrollingGraph(int w, int h, Color c, PlotMode pmode, Orientation o)
        {
            return new ScrollingGraph(w, h, c, pmode, o);
        }
        
        /// <summary>
        /// The only IDiagnosticOutputContext handed to displays; each method forwards to a static
        /// helper, so all calls share one static layout cursor.
        /// </summary>
        private class OutputContext : IDiagnosticOutputContext
        {
            public OutputContext()
            {
            }


            void IDiagnosticOutputContext.PrintLn(string s)
            {
                print_impl(s);
            }


            void IDiagnosticOutputContext.PrintLnBold(string s)
            {
                bold_impl(s);
            }


            void IDiagnosticOutputContext.PrintLnHilite(string s)
            {
                hilite_impl(s);
            }


            void IDiagnosticOutputContext.NewColumn(string s)
            {
                column_impl(s);
            }


            void IDiagnosticOutputContext.ValueGraph(string label, float t)
            {
                value_graph_impl(label, t);
            }
            
            void IDiagnosticOutputContext.ThruZeroValueGraph(string label, float t)
            {
                thru_zero_graph_impl(label, t);
            }
            
            void IDiagnosticOutputContext.DrawScrollingGraph(IScrollingGraph graph)
            {
                // The cast throws InvalidCastException for any IScrollingGraph that
                // MakeScrollingGraph did not create.
                ScrollingGraph g = (ScrollingGraph)graph;
                draw_cart_graph_impl(g);
            }


            void IDiagnosticOutputContext.BeginOverrideGraphLabelWidth(string s)
            {
                // Two spaces are added because label() pads with one space and draw_value_bar adds
                // another, so the override matches a label measured the normal way.
                m_ovrd_graph_label_width = content_size(s + ' ' + ' ', ContentType.LABEL).x;
                // While this flag is set, draw_value_bar starts every bar at this fixed width
                // instead of at its own label's width, so the bars line up; the flag stays set
                // until EndOverrideGraphLabelWidth.
                m_should_ovrd_graph_label_width = true;
            }


            void IDiagnosticOutputContext.EndOverrideGraphLabelWidth()
            {
                m_should_ovrd_graph_label_width = false;
            }


            bool IDiagnosticOutputContext.Toggle(string label, bool state, DORNEMEXKeyCode hotkey)
            {
                return ctx_toggle_impl(label, state, hotkey);
            }


            float IDiagnosticOutputContext.HSlider(string label, float value, float min, float max, float step, string format, DORNEMEXKeyCode activation_key)
            {
                return hslider_impl(label, value, min, max, step, format, activation_key);
            }
        }

        /// <summary>
        /// Pairs a registered display with its on/off flag; the toggle and hotkey handlers keep at
        /// most one flag set.
        /// </summary>
        private class DiagnosticDisplay
        {
            public IDiagnosticDisplay diag_object;
            public bool should_display;

            public DiagnosticDisplay()
            {
            }
        }

        /// <summary>
        /// Keeps samples in a CPU-side pixel array that scrolls by one texture row per Plot, and
        /// uploads it to the texture lazily when Draw is called.
        /// </summary>
        private class ScrollingGraph : IScrollingGraph
        {
            public ScrollingGraph(int w, int h, Color c, PlotMode m, Orientation o)
            {
                gui_width = w;
                gui_height = h;
                
                // One colour gives three alpha levels: 0.2 for the background, 0.75 for the fill
                // under the line and 1 for the plotted point itself.
                c.a = GRAPH_BACKGROUND_LEVEL;
                m_background_color = c;
                
                c.a = GRAPH_FILL_LEVEL;
                m_fill_color = c;
                
                c.a = 1;
                m_plot_color = c;
                
                m_plot_mode = m;
                
                m_orientation = o;

                m_tex = make_texture(TEXTURE_SIZE, TEXTURE_SIZE, m_background_color);
                
                m_pixels = m_tex.GetPixels32();
                
                // The texture starts entirely in the background colour, so its first row serves as
                // the blank row that Plot copies in after each scroll.
                m_empty_column = new Color32[m_tex.width];
                System.Array.Copy(m_pixels, m_empty_column, m_tex.width);

                m_is_valid = true;
            }

            
            public bool IsValid()
            {
                return m_is_valid;
            }


            /// <summary>
            /// Draws the texture rotated about the centre of the w by h rect and returns that size
            /// so the caller can advance the layout cursor.
            /// </summary>
            public Vector2 Draw(float x, float y)
            {
                int w = gui_width;
                int h = gui_height;
                
                maybe_update_texture();

                Vector2 pvt = new Vector2(x + w/2, y + h/2);
                // The texture keeps its samples in rows, so it is turned 90 degrees for a
                // horizontal graph and 180 degrees for a vertical one.
                float r = m_orientation == Orientation.HORIZONTAL ? 90f : 180f;
                
                GUIUtility.RotateAroundPivot(r, pvt);
                
                Rect gr = new Rect(x, y + 1, w, h - 1);

                GUI.DrawTexture(gr, m_tex, ScaleMode.StretchToFill);
                
                // Undoes the rotation so the GUI matrix is back as it was for whatever is drawn
                // next.
                GUIUtility.RotateAroundPivot(-r, pvt);
                
                return new Vector2(w, h);
            }

            
            void IScrollingGraph.Plot(float value)
            {
                // Worked numbers: in NEGATIVE_ONE_TO_ONE, max_h = 127/2 = 63, so a value of 0.5
                // gives (int)31.5 = 31, plus an offset of 64, which is 95. In ZERO_TO_ONE, max_h
                // is 127 with no offset, so 0.5 gives 63.
                value = DORNEMEXMath.Bound(value, -1f, 1f);
                
                int max_h = m_plot_mode == PlotMode.ZERO_TO_ONE ? m_tex.height - 1 : (m_tex.height - 1)/2;
                int x = m_tex.width - 1;

                int y = (int)(value * max_h);

                y += get_y_offset();

                // Moves the whole buffer one texture width toward index 0, which drops the oldest
                // row; the next line then clears the last row to the background colour.
                System.Array.Copy(m_pixels, m_tex.width, m_pixels, 0, m_pixels.Length - m_tex.width);
                System.Array.Copy(m_empty_column, 0, m_pixels, m_pixels.Length - m_tex.width, m_tex.width);
                
                map_sideways(x, y, m_plot_color);
                fill(x, y);

                // Only marks the buffer dirty; the GPU upload waits until the next Draw.
                m_graph_changed = true;
            }


            void IScrollingGraph.Destroy()
            {
                // Releases the texture and marks the graph invalid, and IsValid reports that to
                // the owner.
                UnityEngine.Object.Destroy(m_tex);
                m_tex = null;
                m_is_valid = false;
            }


            /// <summary>
            /// Paints fill-colour pixels one step at a time from the sample toward the baseline,
            /// including the baseline but not the sample pixel. The baseline 64 is half of the
            /// 128-pixel texture, the same row that get_y_offset uses as zero.
            /// </summary>
            private void fill(int x, int y)
            {
                int focus_y = m_plot_mode == PlotMode.NEGATIVE_ONE_TO_ONE ? 64 : 0;

                if (y == focus_y)
                    return;

                int d = y > focus_y ? -1 : 1;

                while (true)
                {
                    y += d;
                    map_sideways(x, y, m_fill_color);
                    if (y == focus_y)
                        break;
                }
            }

            
            /// <summary>
            /// Swaps the coordinates and negates the height before indexing. With x = 127 and y =
            /// 10 the index is -10 + 128*127 = 16246, so larger values land further before the
            /// start of the last row (16256).
            /// </summary>
            private void map_sideways(int x, int y, Color32 c)
            {
                // Don't draw zero value plot whatever line that is.
                if (m_plot_mode == PlotMode.ZERO_TO_ONE && y == 0)
                    y = 1;

                m_pixels[xy_to_idx(-y, x)] = c;
            }

            
            /// <summary>
            /// Uploading with SetPixels32 and Apply is costly, so it runs at most once per Draw,
            /// and only after a Plot has changed the buffer.
            /// </summary>
            private void maybe_update_texture()
            {
                if (m_graph_changed)
                {
                    m_tex.SetPixels32(m_pixels);
                    m_tex.Apply();
                    
                    m_graph_changed = false;
                }
            }


            private int xy_to_idx(int x, int y)
            {
                return x + m_tex.width * y;
            }

            
            /// <summary>
            /// The inverse of xy_to_idx for a non-negative index.
            /// </summary>
            private void idx_to_xy(out int x, out int y, int idx)
            {
                x = idx % m_tex.width;
                y = idx / m_tex.width;
            }

            
            private int get_y_offset()
            {
                return (m_plot_mode == PlotMode.ZERO_TO_ONE) ? 0 : m_tex.height >> 1;
            }


            private Color32 m_background_color;
            private Color32 m_plot_color;
            private Color32 m_fill_color;
            
            private readonly PlotMode m_plot_mode;
            private readonly Orientation m_orientation;

            private Texture2D m_tex;
            private Color32[] m_pixels;
            
            private readonly Color32[] m_empty_column;

            private bool m_is_valid;
            private bool m_graph_changed;
            
            private int gui_width;
            private int gui_height;
            
            private const float GRAPH_FILL_LEVEL = 0.75f;
            private const int TEXTURE_SIZE = 128;
        }

        /// <summary>
        /// Holds the remembered state of one context toggle; it is looked up by hotkey, so toggles
        /// that share a hotkey also share a state.
        /// </summary>
        private class LocalToggleState
        {
            public DORNEMEXKeyCode hotkey;
            public bool state;
            public LocalToggleState()
            {
            }
        }

        /// <summary>
        /// Holds one slider's value, looked up by its key-prefixed name. min, max and step are
        /// taken from the first call that creates it.
        /// </summary>
        private class SliderState
        {
            public string name;
            public DORNEMEXKeyCode activation_key;
            public float value;
            public float min;
            public float max;
            public float step;

            public SliderState()
            {
            }


            public void Increase(bool fast = false)
            {
                change_value(get_step(fast));
            }


            public void Decrease(bool fast = false)
            {
                change_value(-get_step(fast));
            }


            /// <summary>
            /// Holding shift multiplies the step by ten. With step 0.1, a fast increase from 0.95
            /// with max 1 clamps to 1.
            /// </summary>
            private float get_step(bool fast)
            {
                return step * (fast ? 10 : 1);
            }


            private void change_value(float delta)
            {
                value = Mathf.Clamp(value + delta, min, max);
            }
        }

        /// <summary>
        /// Runs once per OnGUI pass and resets the cursor to the top-left of the panel, so the
        /// layout is rebuilt from scratch each time.
        /// </summary>
        private static void show_diagnostics()
        {
            if (m_diags == null || m_diags.Count == 0)
                return;

            m_x = PAD;
            m_y = _Y;

            m_column_cnt = 0;
            
            // Make selective diagnostics selectable.
            do_diagnostic_display_toggles();

            // If no flag is set, only the toggle row is drawn, and there is no background or
            // content.
            DiagnosticDisplay dd = m_diags.Find(d => d.should_display);
            if (dd != null)
            {
                // draw_background must run first because it measures m_bar_height, which
                // column_impl needs to place column headers.
                draw_background();
                dd.diag_object.ShowDiagnostics(m_output_context);
            }
        }


        /// <summary>
        /// If the display has not opened a column yet, a default header is drawn first so there is
        /// a column to write in. Each newline-separated line is then drawn below the last.
        /// </summary>
        private static void print_impl(string s)
        {
            if (m_column_cnt == 0)
                column_impl("DORNEMEXAudioDiagnostics.cs");

            if (s == null)
                s = string.Empty;
            
            string[] tmp = s.Split('\n');

            for (int i = 0; i < tmp.Length; i++)
            {
                Vector2 size = label(tmp[i], m_x, m_y);
                update_spacing(size.x, size.y);
            }
        }


        /// <summary>
        /// Only the first line of s is used as the header. Each column after the first moves right
        /// by m_dx, the widest item in the previous column plus PAD, and m_y goes back to the top.
        /// </summary>
        private static void column_impl(string s)
        {
            if (s == null)
                s = string.Empty;
            
            s = s.Split('\n')[0];

            m_x += m_column_cnt == 0 ? 0 : m_dx;
            m_y = _Y;
            m_dx = 0;

            // The header sits one bar height above _Y, inside the strip that draw_background
            // darkens, and its width counts toward this column's width.
            update_column_spacing(label(s, m_x, m_y - m_bar_height).x);
            
            ++m_column_cnt;
        }


        /// <summary>
        /// The background rect is sized to the first line only, even when s holds more lines, and
        /// print_impl then draws every line over it.
        /// </summary>
        private static void bold_impl(string s, Texture2D bkg = null)
        {
            if (s == null)
                s = string.Empty;
            
            if (bkg == null)
                bkg = m_diags_background;
            
            var tmp = s.Split('\n')[0];

            {
                Vector2 size = content_size(tmp, ContentType.LABEL);
                GUI.DrawTexture(new Rect(m_x, m_y, size.x, size.y), bkg, ScaleMode.StretchToFill);
            }
            
            print_impl(s);
        }


        /// <summary>
        /// The highlight texture is made on first use and then kept for later calls.
        /// </summary>
        private static void hilite_impl(string s)
        {
            if (m_hilite_background == null)
                m_hilite_background = make_tiny_texture(new Color(1f, 0.92f, 0.016f, 0.6f));
            
            bold_impl(s, m_hilite_background);
        }

        
        /// <summary>
        /// Values are clamped to 0..1, so the filled part never runs past the 40-pixel bar.
        /// </summary>
        private static void value_graph_impl(string label, float t)
        {
            t = Mathf.Clamp01(t);
            
            draw_value_bar(label, t, 40f, false);
        }
        
        /// <summary>
        /// Values are clamped to -1..1, and draw_value_bar draws them out from the bar's centre.
        /// </summary>
        private static void thru_zero_graph_impl(string label, float t)
        {
            t = Mathf.Clamp(t, -1, 1);
            
            draw_value_bar(label, t, 40f, true);
        }


        private static void draw_cart_graph_impl(ScrollingGraph g)
        {
            Vector2 size = g.Draw(m_x, m_y);
            update_spacing(size.x, size.y);
        }
        
        
        /// <summary>
        /// The passed state only seeds a toggle the first time its hotkey is seen; after that the
        /// stored state is drawn and returned, including changes made by clicks or hotkeys.
        /// </summary>
        private static bool ctx_toggle_impl(string label, bool default_state, DORNEMEXKeyCode hotkey)
        {
            LocalToggleState s = m_local_toggle_states.Find(x => x.hotkey == hotkey);
            
            if (s == null)
            {
                s = new LocalToggleState {hotkey = hotkey, state = default_state};
                m_local_toggle_states.Add(s);
            }

            Vector2 c_size = content_size(label, ContentType.TOGGLE);
            Rect r = new Rect(m_x, m_y, c_size.x, c_size.y);
            s.state = GUI.Toggle(r, s.state, label);
            
            update_spacing(c_size.x, c_size.y);
            return s.state;
        }


        /// <summary>
        /// The key is put in front of the label, so two sliders with the same label but different
        /// keys keep separate state.
        /// </summary>
        private static float hslider_impl(string s, float default_value, float min, float max, float step, string format, DORNEMEXKeyCode key)
        {
            s = $"({key}) {s}";
            
            SliderState st = m_slider_states.Find(x => x.name == s);

            if (st == null)
            {
                st = new SliderState
                {
                    name = s, activation_key = key, value = default_value, 
                    min = min, max = max, step = step
                };
                
                m_slider_states.Add(st);
            }

            Vector2 n_size = label(s + ": " + st.value.ToString(format), m_x, m_y);
            // The slider bar is a fixed 100 pixels wide and sits just to the right of the label
            // and value text.
            Rect slider_r = new Rect(m_x + n_size.x, m_y, 100, n_size.y);
            // The GUI slider uses the min and max passed in this call, while the keyboard step
            // uses the values stored when the state was created.
            st.value = GUI.HorizontalSlider(slider_r, st.value, min, max);
            
            update_spacing(n_size.x + 100, n_size.y);
            return st.value;
        }
        
        
        private enum ContentType
        {
            LABEL,
            TOGGLE
        }
        
        
        private static Vector2 label(string s, float pos_x, float pos_y)
        {
            // somehow it's cutting off the last character, need some kind of padding
            s += ' ';
            
            Vector2 size = content_size(s, ContentType.LABEL);
            GUI.Label(new Rect(pos_x, pos_y, size.x, size.y), s);
            return size;
        }


        /// <summary>
        /// Measures s with the skin's label or toggle style, so layout matches what GUI.Label or
        /// GUI.Toggle will draw.
        /// </summary>
        private static Vector2 content_size(string s, ContentType ct)
        {
            GUIContent c = new GUIContent(s);
            GUIStyle gs = ct == ContentType.LABEL ? GUI.skin.label : ct == ContentType.TOGGLE ? GUI.skin.toggle : null;
            Vector2 r = gs.CalcSize(c);
            return r;
        }


        /// <summary>
        /// Returns true, which tells Update to skip the other hotkeys, when there is no keyboard,
        /// when nothing is registered, or when a display's hotkey was hit. Only the first display
        /// whose hotkey was hit is switched.
        /// </summary>
        private static bool handle_diagnostic_activation_hotkeys()
        {
            IMGIKeyboard kb = InputSys.Global().GetKeyboard();

            if (kb == null)
                return true;

            if (m_diags == null || m_diags.Count == 0)
                return true;

            DiagnosticDisplay target =  m_diags.Find(x => kb.GetKeyHit(x.diag_object.GetHotKey()));
            
            if (target != null)
            {
                // Flips the hit display and turns every other display off, so pressing its key
                // again hides it.
                m_diags.ForEach((x) => x.should_display = x == target ? !x.should_display : false);
                return true;
            }

            return false;
        }


        /// <summary>
        /// Behaves like a radio group: the first toggle whose hotkey was hit is flipped, and every
        /// other local toggle is turned off.
        /// </summary>
        private static void handle_local_toggle_hotkeys()
        {
            IMGIKeyboard kb = InputSys.Global().GetKeyboard();

            if (kb == null)
                return;

            LocalToggleState target = m_local_toggle_states.Find(x => kb.GetKeyHit(x.hotkey));

            if (target != null)
            {
                m_local_toggle_states.ForEach(x => x.state = x == target ? !x.state : false);
            }
        }


        /// <summary>
        /// A slider's activation key makes it the current slider, after which comma lowers it and
        /// period raises it, ten times faster with either shift key held.
        /// </summary>
        private static void handle_slider_hotkeys()
        {
            IMGIKeyboard kb = InputSys.Global().GetKeyboard();

            if (kb == null)
                return;
            
            foreach (var x in m_slider_states)
            {
                if (kb.GetKeyHit(x.activation_key))
                {
                    m_current_slider_id = x.name;
                }
                
                if (x.name == m_current_slider_id)
                {
                    bool fast = kb.GetKeyDown(DORNEMEXKeyCode.LEFT_SHIFT) || kb.GetKeyDown(DORNEMEXKeyCode.RIGHT_SHIFT);

                    if (kb.GetKeyDown(DORNEMEXKeyCode.COMMA))
                        x.Decrease(fast);

                    if (kb.GetKeyDown(DORNEMEXKeyCode.PERIOD))
                        x.Increase(fast);
                }
            }
        }


        /// <summary>
        /// Draws one toggle per registered display in a row at y = 127, each placed after the
        /// previous toggle's width plus PAD.
        /// </summary>
        private static void do_diagnostic_display_toggles()
        {
            int idx = -1;

            float x = PAD;
            float y = 127f;

            for (int i = 0; i < m_diags.Count; i++)
            {
                DiagnosticDisplay dd = m_diags[i];

                string title = dd.diag_object.GetTitle();
                string hk = " (" + dd.diag_object.GetHotKey() + ")";

                Vector2 c_size = content_size(title + hk, ContentType.TOGGLE);

                Rect r = new Rect(x, y, c_size.x, c_size.y);
                
                bool old_state = dd.should_display;

                bool new_state = GUI.Toggle(r, dd.should_display, title + hk);
                
                if (old_state != new_state)
                {
                    // If more than one toggle changed in the same pass, the last one wins.
                    idx = i;
                }

                x += c_size.x + PAD;
            }

            if (idx >= 0)
            {
                m_dx = 0;

                for (int i = 0; i < m_diags.Count; i++)
                {
                    // Only one display can be shown at once: the clicked one is flipped and the
                    // others are turned off.
                    m_diags[i].should_display = i == idx ? !m_diags[i].should_display : false;
                }

                // Clearing these means a newly chosen display starts with its own default toggle
                // states and slider values, not leftovers from the last display.
                m_local_toggle_states.Clear();
                m_slider_states.Clear();
                m_current_slider_id = null;
            }
        }


        /// <summary>
        /// Draws a label followed by a bar w pixels wide. When thru_zero is set, the bar grows out
        /// from the centre: with w = 40, t = -0.5 fills from +10 to +20 and t = 0.5 fills from +20
        /// to +30.
        /// </summary>
        private static void draw_value_bar(string s, float t, float w, bool thru_zero)
        {
            if (m_value_bar_background == null)
                m_value_bar_background = make_tiny_texture(new Color(1f,0f,0f, GRAPH_BACKGROUND_LEVEL));
            if (m_value_bar_forground == null)
                m_value_bar_forground = make_tiny_texture(new Color(1f,0f,0f, 1f));
            
            if (s == null)
                s = string.Empty;
            
            // The added space plus label's own space leaves a gap between the text and the bar.
            Vector2 n_size = label(s + ' ', m_x, m_y);

            if (m_should_ovrd_graph_label_width)
            {
                n_size.x = m_ovrd_graph_label_width;
            }
            
            float h = n_size.y;
            
            float x = m_x + n_size.x;
            
            // The bar background
            GUI.DrawTexture(new Rect(x, m_y + 1, w, h - 1), m_value_bar_background, ScaleMode.StretchToFill);

            if (thru_zero == false)
            {
                GUI.DrawTexture(new Rect(x, m_y + 1, t * w, h - 1), m_value_bar_forground, ScaleMode.StretchToFill);
            }
            else
            {
                float bar_draw_w = Mathf.Abs(t * (w / 2));
                x = t < 0 ? x + ((1 + t) * (w / 2)) : x + (w / 2);
                GUI.DrawTexture(new Rect(x, m_y + 1, bar_draw_w, h - 1), m_value_bar_forground, ScaleMode.StretchToFill);
            }
            
            // The cursor moves by the full label plus bar width, so the column widens to fit the
            // bar.
            update_spacing(w + n_size.x, h);
        }


        /// <summary>
        /// The first rect darkens everything from the header strip down to the bottom of the
        /// screen. The second draws the strip again on top, so it looks darker than the area below.
        /// </summary>
        private static void draw_background()
        {
            if (m_diags_background == null)
                m_diags_background = make_tiny_texture(new Color(0,0,0,0.3f));
            
            // a lazy way to handle cases where the scalar of the screen isn't 1. to 1.
            // Especially for camera(s) with the Viewport Rect weighting < 1...
            m_bar_height = content_size("TEXT", ContentType.LABEL).y;
            
            GUI.DrawTexture(new Rect(0, _Y - m_bar_height, Screen.width, Screen.height - _Y + m_bar_height), m_diags_background, ScaleMode.StretchToFill);
            
            GUI.DrawTexture(new Rect(0, _Y - m_bar_height, Screen.width, m_bar_height), m_diags_background, ScaleMode.StretchToFill);
        }


        /// <summary>
        /// Moves the cursor down by h and widens the current column to at least w + PAD.
        /// </summary>
        private static void update_spacing(float w, float h)
        {
            update_row_spacing(h);
            update_column_spacing(w);
        }


        private static void update_row_spacing(float y)
        {
            m_y += y;
        }


        private static void update_column_spacing(float x)
        {
            m_dx = Mathf.Max(m_dx, x + PAD);
        }

        
        /// <summary>
        /// Does nothing until the singleton exists. New displays start hidden, and registering the
        /// same object twice adds it only once.
        /// </summary>
        private static void register_impl(IDiagnosticDisplay d)
        {
            if (!isInstantiated)
                return;

            DiagnosticDisplay existing = m_diags.Find(x => x.diag_object == d);

            if (existing == null)
            {
                m_diags.Add(new DiagnosticDisplay { diag_object = d, should_display = false });
            }
        }


        /// <summary>
        /// Removes the entry for d if one is present; an unknown d is ignored.
        /// </summary>
        private static void unregister_impl(IDiagnosticDisplay d)
        {
            if (!isInstantiated)
                return;
            
            if (m_diags == null)
                return;
            
            DiagnosticDisplay existing = m_diags.Find(x => x.diag_object == d);
            
            if (existing != null)
                m_diags.Remove(existing);
        }


        // Simple utilities...
        private static Texture2D make_texture(int w, int h, Color c)
        {
            // Fills every pixel with c; each texture here is either a 1x1 swatch or a scrolling
            // graph buffer.
            Texture2D tx = new Texture2D(w, h);
            
            int sz = w * h;
            
            Color[] cfill = new Color[sz];
            for (int i = 0; i < sz; i++)
                cfill[i] = c;
            
            tx.SetPixels(cfill);
            tx.Apply();

            return tx;
        }


        private static Texture2D make_tiny_texture(Color c)
        {
            return make_texture(1, 1, c);
        }


        /// <summary>
        /// Unity calls OnGUI for each GUI event, so the layout and drawing steps run every time it
        /// is called.
        /// </summary>
        private void OnGUI()
        {
            show_diagnostics();
        }


        /// <summary>
        /// Activation hotkeys take priority; toggle and slider keys are handled only when no
        /// display hotkey was hit.
        /// </summary>
        private void Update()
        {
            bool dont_also_handle_other_hotkeys = handle_diagnostic_activation_hotkeys();

            if (dont_also_handle_other_hotkeys == false)
            {
                handle_local_toggle_hotkeys();
                handle_slider_hotkeys();
            }
        }


        /// <summary>
        /// The display list is static and would outlive this object, so it is emptied when the
        /// singleton is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            m_diags.Clear();
        }

        
        private static readonly OutputContext m_output_context = new OutputContext();

        private static readonly List<DiagnosticDisplay> m_diags = new List<DiagnosticDisplay>();
        
        private static Texture2D m_diags_background;
        private static Texture2D m_hilite_background;
        private static Texture2D m_value_bar_background;
        private static Texture2D m_value_bar_forground;
        
        /// <summary>
        /// The shared layout cursor: m_x and m_y mark where the next item is drawn, m_dx is the
        /// current column's width, and m_column_cnt counts the columns opened this pass.
        /// </summary>
        private static int m_column_cnt = 0;
        private const float _X = 10;
        /// <summary>
        /// Top of the content area; the display toggle row is drawn higher up, at y = 127.
        /// </summary>
        private const float _Y = 192;
        private static float m_x = _X;
        private static float m_y = _Y;
        private static float m_dx = 0.0f;
        /// <summary>
        /// Height of one label line, measured in draw_background each pass so headers follow the
        /// current GUI skin and scaling.
        /// </summary>
        private static float m_bar_height = 0;

        private const float PAD = 10;

        private static bool m_should_ovrd_graph_label_width = false;
        private static float m_ovrd_graph_label_width = 0;

        private const float GRAPH_BACKGROUND_LEVEL = 0.2f;
        private const float GRAPH_FOREGROUND_LEVEL = 1f;

        private static List<LocalToggleState> m_local_toggle_states = new List<LocalToggleState>();
        
        private static List<SliderState> m_slider_states = new List<SliderState>();
        
        /// <summary>
        /// Name of the slider that currently takes comma and period presses; null means no slider
        /// does.
        /// </summary>
        private static string m_current_slider_id = null;
        
        private static Predicate<DiagnosticDisplay> brp;
    }
}
