/*
 * Builds and runs a visual options screen with a screen-scale slider and a graphics optimization
 * choice, and the handler that drives it from player input. The screen owns a vertical list
 * controller and exposes it only through named messages registered in mach_init, so the handler
 * reads and changes rows solely by those names. At init the handler records the original scale and
 * optimization, then writes the scale into the settings data whenever a horizontal move or reset
 * may have changed it. On back it compares current and original values to decide whether to ask
 * before discarding. The optimization choice reaches the patch data only through save_changes.
 */
using DORNEMEX.GameState;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using System.Collections.Generic;


namespace DORNEMEX.UI.Screens.Options_MachVisualSettings
{
    public class Options_MachVisualSettings : AMachScreen
    {
        /// <summary>
        /// Assigned in the Unity inspector; every row read or written on this screen goes through
        /// this controller.
        /// </summary>
        [SerializeField]
        MachBasicVerticalListController m_visual_settings_controller;

        /// <summary>
        /// Created in init_settings_controller before any row is built; converts between float
        /// scale values and the slider's step ids for SCREEN_ADJ, so it must exist before SetScale
        /// or GetScale is handled.
        /// </summary>
        SliderHelper m_sh;

        /// <summary>
        /// Used both as the row title and as its id; the handler copies it into its own constant so
        /// the two classes address the same row.
        /// </summary>
        public const string SCREEN_ADJ = "Screen Adjustment";
        public const string OPTIMIZE_GFX = "Optimize Visuals For";

        /// <summary>
        /// Of the platform cases handled here, only PS4 returns false; any other platform gets the
        /// size slider.
        /// </summary>
        public static bool platform_has_size_slider(PlatformType p)
        {
            switch (p.platform)
            {
                case PlatformType.Platform.PS4:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The optimization row is shown only where the platform reports itself as enhanced.
        /// </summary>
        public static bool platform_has_optimize_gfx_option(PlatformType p)
        {
            return p.isEnhanced;
        }

        static SliderHelper create_sh()
        {
            // The single slider is registered under SCREEN_ADJ; the span from 0.85 to 1.15 divided
            // by 0.005 gives 60 steps, and the handler's default of 1.0 lies inside it.
            List<SliderHelper.SliderDef> slider_list = new List<SliderHelper.SliderDef>
            {
                new SliderHelper.SliderDef( SCREEN_ADJ, SCREEN_ADJ, 0.85f, 1.15f, 0.005f ),
            };

            return new SliderHelper(slider_list);
        }

        void select_up()
        {
            m_visual_settings_controller.SelectUp();
        }

        void select_down()
        {
            m_visual_settings_controller.SelectDown();
        }

        /// <summary>
        /// Horizontal moves are coroutines, so they are registered with RegisterAction and the
        /// handler can wait for them before reading the new value.
        /// </summary>
        IEnumerator select_left()
        {
            yield return m_visual_settings_controller.SelectLeft();
        }

        IEnumerator select_right()
        {
            yield return m_visual_settings_controller.SelectRight();
        }

        /// <summary>
        /// Goes through the SliderHelper rather than the controller directly, because the
        /// controller holds step ids and the helper maps the float onto one.
        /// </summary>
        void set_payload_by_id(string id, float val)
        {
            m_sh.SetValInController(m_visual_settings_controller, id, val);
        }

        void set_scale(float val)
        {
            set_payload_by_id(SCREEN_ADJ, val);
        }

        float get_payload_by_id(string id)
        {
            return m_sh.GetValFromController(m_visual_settings_controller, id);
        }

        float get_scale()
        {
            return get_payload_by_id(SCREEN_ADJ);
        }

        void set_gfx_optimization(Settings.GfxOptimizationSetting gfx_opt)
        {
            // The enum name is the sub-control id, matching the nodes built from the
            // GfxOptimizationSetting type when the row is created.
            var id =  gfx_opt.ToString();

            m_visual_settings_controller.SetSubControlSelectedById(OPTIMIZE_GFX, id);
        }

        Settings.GfxOptimizationSetting get_gfx_optimization()
        {
            // Returns the selected node's payload typed as the enum, so the handler gets a value
            // it can store in the patch data directly.
            return m_visual_settings_controller.GetPayloadById<Settings.GfxOptimizationSetting>(OPTIMIZE_GFX);
        }

        void init_settings_controller()
        {
            m_sh = create_sh();

            // Display labels passed to CreateControlNodes together with the GfxOptimizationSetting
            // type when the row is built.
            var gfx_opt_labels = new string[] { "Quality", "Performance" };

            List<MachVListSubDataElement> visual_settings_data = new List<MachVListSubDataElement>();

            var settings_data = GSProxy.playerState.GetSettingsData();

            // probably in the tutorial
            if (settings_data != null)
            {
                // With no settings data the list stays empty, yet the controller is still
                // initialized below with an empty list.
                visual_settings_data.Add(MachDataElementUtil.MakeVListCategory("DISPLAY"));
                visual_settings_data.Add(m_sh.MakeSlider(SCREEN_ADJ));
                visual_settings_data.Add(MachDataElementUtil.MakeVListSubDataElement(OPTIMIZE_GFX, MachDataElementUtil.CreateControlNodes(typeof(Settings.GfxOptimizationSetting),gfx_opt_labels), null));
            }

            var platform_type = PlatformProxy.platformFeatures.GetPlatformType();

            bool has_size_slider = platform_has_size_slider(platform_type);
            bool has_optimize_gfx_option = platform_has_optimize_gfx_option(platform_type);

            // Without the size slider the first selection falls to the optimization row, so the
            // cursor never starts on a hidden row.
            string default_selected_id = SCREEN_ADJ;

            if (!has_size_slider)
            {
                default_selected_id = OPTIMIZE_GFX;
            }

            m_visual_settings_controller.Initialize(visual_settings_data, default_selected_id, m_anim_system);

            if ( settings_data != null )
            {
                // Snaps the stored scale to the nearest slider step, so a saved value between
                // steps still selects a valid entry; this has to follow Initialize because it
                // selects within rows the controller already holds.
                var sel_id = m_sh.GetNearestStepId(SCREEN_ADJ, settings_data.screenScaleFactor);

                m_visual_settings_controller.SetSubControlSelectedById(SCREEN_ADJ, sel_id);
            }

            // The rows are hidden and made unselectable but not removed, so SetScale and GetScale
            // still resolve SCREEN_ADJ on these platforms.
            if (!has_size_slider)
            {
                m_visual_settings_controller.SetIsVisibleById(SCREEN_ADJ, false);
                m_visual_settings_controller.SetIsSelectableById(SCREEN_ADJ, false);
            }

            if (!has_optimize_gfx_option)
            {
                m_visual_settings_controller.SetIsVisibleById(OPTIMIZE_GFX, false);
                m_visual_settings_controller.SetIsSelectableById(OPTIMIZE_GFX, false);
            }
        }

        /// <summary>
        /// The controller is built first so that every handler registered below has rows to act on.
        /// </summary>
        protected override void mach_init()
        {
            init_settings_controller();

            m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);
            m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterAction("SelectRight", select_right);

            // Immediate actions and requests return at once; only the two horizontal moves yield.
            m_msg_handler_registry.RegisterImmediateAction<float>("SetScale", set_scale);
            m_msg_handler_registry.RegisterRequest<float>("GetScale", get_scale);

            m_msg_handler_registry.RegisterImmediateAction<Settings.GfxOptimizationSetting>("SetGfxOptimization", set_gfx_optimization);
            m_msg_handler_registry.RegisterRequest<Settings.GfxOptimizationSetting>("GetGfxOptimization", get_gfx_optimization);
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return m_visual_settings_controller.TransitionOn();
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return m_visual_settings_controller.TransitionOff();
        }
    }


    /// <summary>
    /// Result handed back when the screen closes; selection stays NONE unless exit_screen sets
    /// EXIT.
    /// </summary>
    public class Options_MachVisualSettingsReturn : HandlerReturn
    {
        public enum ReturnValue { EXIT, NONE };

        public ReturnValue selection;

        public Options_MachVisualSettingsReturn( HandlerAction action_to_exit ) : base( action_to_exit )
        {
        }
    }

    /// <summary>
    /// Drives the screen above purely through its message names and owns the original values used
    /// for change detection and cancel.
    /// </summary>
    public class Options_MachVisualSettingsHandler : AMachScreenHandler<Options_MachVisualSettingsReturn>
    {
        const string SCREEN_ADJ = Options_MachVisualSettings.SCREEN_ADJ;
        const float DEFAULT_SCALE = 1.0f;

        /// <summary>
        /// Keeps the enum's default value when no patch data exists at init, which is then what
        /// changes_were_made compares against.
        /// </summary>
        private Settings.GfxOptimizationSetting m_original_gfx_optimization;

        // since the slider only changes in blocks, just track the one piece of info that you need.
        private float m_original_ui_screen_size = DEFAULT_SCALE;

        /// <summary>
        /// The screen is found by the full type name of the screen class.
        /// </summary>
        public Options_MachVisualSettingsHandler() : base(typeof(Options_MachVisualSettings).ToString(), HandlerAction.HA_PRESENT)
        {
        }

        float get_scale_from_screen()
        {
            return m_screen.GetValue<float>("GetScale");
        }

        /// <summary>
        /// Builds a fresh patch object and applies SetDefaults for the player's experience value,
        /// then reads its optimization field as the default; with no settings data the fresh
        /// object's own field value is returned unchanged.
        /// </summary>
        Settings.GfxOptimizationSetting get_default_gfx_optimization()
        {
            var settings_data = GSProxy.playerState.GetSettingsData();

            var patch = new SettingsAddenda.Day1PatchData();
            if (settings_data != null)
            {
                patch.SetDefaults(settings_data.experience);
            }

            // cheesy way of getting the default.
            return patch.gfxOptimization;
        }

        Settings.GfxOptimizationSetting get_optimization_from_screen()
        {
            return m_screen.GetValue<Settings.GfxOptimizationSetting>("GetGfxOptimization");
        }

        protected override void mach_init()
        {
            // The base init runs first so m_screen is available before messages are sent to it.
            base.mach_init();

            var settings_data = GSProxy.playerState.GetSettingsData();

            // probably in the tutorial
            if ( settings_data != null)
            {
                m_original_ui_screen_size = settings_data.screenScaleFactor;
            }

            // SetScale is always sent, with 1.0 when there is no settings data, so the slider
            // starts on a defined step.
            m_screen.DoImmediateAction("SetScale", m_original_ui_screen_size);

            // Gfx Optimization
            var settings_addenda = GSProxy.playerState.GetSettingsAddenda();
            var outDayPatchData = settings_addenda.GetDay1PatchData();

            // Without patch data the optimization row keeps whatever selection the controller gave
            // it, and the recorded original keeps its default.
            if(outDayPatchData != null)
            {
                var g_o = outDayPatchData.gfxOptimization;
                m_original_gfx_optimization = g_o;

                m_screen.DoImmediateAction("SetGfxOptimization", g_o);
            }
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();
        }

        /// <summary>
        /// Handles at most one input per pass. did_yield records whether an action already waited,
        /// so a bare frame yield is added only when nothing else yielded and the loop never spins
        /// within one frame.
        /// </summary>
        protected override IEnumerator mach_update()
        {
            bool should_exit = false;

            while (!should_exit)
            {
                bool did_yield = false;

                // MANUAL BACK
                if ( m_input_state.CANCEL_BTN )
                {
                    // With no changes, back exits at once with HA_BACK and no popup.
                    if (changes_were_made())
                    {
                        // popup to ask if they really want to cancel
                        const string POPUP_TITLE = "Discard Changes";
                        const string POPUP_MESSAGE = "Are you sure you would like to discard your changes?";
                        const string POPUP_CONFIRM = "Discard";
                        const string POPUP_CANCEL = "Cancel";
                        const bool POPUP_CANCELATBOTTOM = true;

                        var popupHandler = new Screens.Popups.MachPopup.MachPopupHandler(HandlerAction.HA_BACK,
                            POPUP_TITLE, POPUP_MESSAGE,
                            POPUP_CONFIRM, POPUP_CANCEL,
                            POPUP_CANCELATBOTTOM);

                        // Waits until the popup closes before reading its result.
                        yield return update_yield(MachUIWindowManager.DoScreen(popupHandler), ref did_yield);

                        // if they are sure they want to cancel the updates
                        if (popupHandler.GetReturnValue().Accepted())
                        {
                            // On accept, the original scale is written back and saved before
                            // exiting with HA_CONFIRM; if the popup is declined, the loop simply
                            // continues on this screen.
                            yield return this.cancel_changes(true);

                            should_exit = exit_screen(HandlerAction.HA_CONFIRM);
                        }
                    }
                    else
                    {
                        should_exit = exit_screen(HandlerAction.HA_BACK);
                    }
                }
                // RESTORE DEFAULTS
                else if ( m_input_state.ALT2_BTN )
                {
                    // Resets both rows on screen, then pushes the 1.0 scale into the settings data
                    // right away.
                    play_sound(HandlerAction.HA_OPTION);

                    var default_gfx_op = get_default_gfx_optimization();
                    m_screen.DoImmediateAction("SetGfxOptimization", default_gfx_op);

                    m_screen.DoImmediateAction("SetScale", DEFAULT_SCALE);
                    // Scale changes take effect in the settings data immediately, while the
                    // optimization choice stays on screen until save_changes.
                    set_scale_from_screen();
                }
                // VERTICAL PROPS
                else if ( m_input_state.UP )
                {
                    m_screen.DoImmediateAction("SelectUp");
                }
                else if ( m_input_state.DOWN )
                {
                    m_screen.DoImmediateAction("SelectDown");
                }
                // HORIZONTAL PROPS
                else if ( m_input_state.RIGHT )
                {
                    // After the move finishes the scale is read back and stored even if the moved
                    // row was the optimization row, in which case the unchanged scale is
                    // rewritten.
                    yield return update_yield( m_screen.DoAction("SelectRight"), ref did_yield);
                    set_scale_from_screen();
                }
                else if ( m_input_state.LEFT )
                {
                    yield return update_yield( m_screen.DoAction("SelectLeft"), ref did_yield);
                    set_scale_from_screen();
                }

                if (!did_yield)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Only the optimization needs copying here, because the scale was already written into the
        /// settings data as it changed. With save false nothing is written to the memory card.
        /// </summary>
        protected override IEnumerator save_changes(bool save)
        {
            var settings_addenda = GSProxy.playerState.GetSettingsAddenda();
            var outDayPatchData = settings_addenda.GetDay1PatchData();

            if (outDayPatchData != null)
            {
                outDayPatchData.gfxOptimization = get_optimization_from_screen();
            }

            if (save)
            {
                yield return Utility.MemCard.MemCardSystem.Save();
            }
        }

        /// <summary>
        /// Restores only the scale recorded at init; with save true the memory card is saved
        /// afterwards.
        /// </summary>
        protected override IEnumerator cancel_changes(bool save)
        {
            set_changes(m_original_ui_screen_size);

            if (save)
            {
                yield return Utility.MemCard.MemCardSystem.Save();
            }
        }

        protected override string get_tab_name()
        {
            return "Display";
        }

        public override Options_MachVisualSettingsReturn GetExitValue()
        {
            return new Options_MachVisualSettingsReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Uses exact float comparison; the screen value is the slider's step value, so a stored
        /// scale that lay between steps reads as changed.
        /// </summary>
        protected override bool changes_were_made()
        {
            float scale = get_scale_from_screen();
            var go = get_optimization_from_screen();

            return scale != m_original_ui_screen_size ||
                   go != m_original_gfx_optimization;
        }

        /// <summary>
        /// Always returns true so callers can assign its result straight to should_exit.
        /// </summary>
        private bool exit_screen(HandlerAction action_to_exit)
        {
            var ret = new Options_MachVisualSettingsReturn(action_to_exit);
            ret.selection = Options_MachVisualSettingsReturn.ReturnValue.EXIT;
            SetReturnValue(ret);
            return true;
        }

        private void set_scale_from_screen()
        {
            float scale = get_scale_from_screen();
            set_changes(scale);
        }

        /// <summary>
        /// With no settings data nothing is stored and the call does nothing.
        /// </summary>
        private void set_changes(float screen_size)
        {
            var settings_data = GSProxy.playerState.GetSettingsData();

            if (settings_data != null)
            {
                settings_data.screenScaleFactor = screen_size;
            }
        }
    }
}
