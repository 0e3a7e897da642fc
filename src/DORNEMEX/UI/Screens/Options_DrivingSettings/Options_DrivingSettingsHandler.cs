/*
 * Backs an options screen for driving aids and AI race settings, using DrivingSettings as a
 * snapshot gathered from three stores: the main settings data, the day-1 patch data and the day-3
 * patch data. The handler builds one snapshot from saved state and one from the screen, and
 * compares them to detect unsaved edits. Its update coroutine polls input each frame. Cancelling
 * with edits opens a popup; accepting it assigns the screen snapshot onto the fetched settings
 * objects and saves to the memory card. Defaults depend on the experience level, which is captured
 * at init and refreshed through the difficulty listener.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.Utility.MemCard;

namespace DORNEMEX.UI.Screens.Options_DrivingSettings
{
    internal class Options_DrivingSettingsConstants
    {
        public const string DRIVING_AIDS_TITLE = "Driving Aids";
        public const string DRIVING_AID_PRESET_ID = "Preset";
        public const string AI_SETTINGS_TITLE = "AI Settings";
        public const string SKILL_RANGE_ID = "Skill Range";
        public const string STABILITY_ID = "Stability";
        public const string RECOVERY_ID = "Recovery Skill";
        public const string STARTING_GRID_SPREAD_ID = "Starting Spread";
        public const string MECHANICAL_FAILURES_ID = "Mechanical Failures";
        public const string AI_TIRE_WEAR_ID = "Tire Wear Effect";
        public const string AI_FUEL_CONSUMPTION_ID = "Fuel Consumption";
        public const string AI_IMPACT_FORCES_ID = "Impact Forces";
        public const string AI_DRAFT_PARTNERS_ENABLED = "Draft Partners";
        public const string DRAFT_EFFECT_LABEL = "Draft Effect";
        public const string DRAFT_EFFECT_SUPERSPEEDWAY_ID = "Super Speedways";
        public const string DRAFT_EFFECT_OTHER_ID = "Other Tracks";

        /// <summary>
        /// Each array holds the display labels for one option; most have three entries,
        /// MECHANICAL_FAILURES_LABELS and DRAFT_EFFECT_LABELS have four, and ENABLED_LABELS has
        /// two.
        /// </summary>
        public static string[] SKILL_RANGE_LABELS = new[] { "Wide", "Normal", "Narrow" };
        public static string[] STABILITY_LABELS = new[] { "More Stable", "Normal", "Less Stable" };
        public static string[] RECOVERY_LABELS = new[] { "More Skill", "Normal", "Less Skill" };
        public static string[] STARTING_GRID_SPREAD_LABELS = new[] { "Expanded", "Normal", "Compressed" };
        public static string[] MECHANICAL_FAILURES_LABELS = new[] { "None", "Infrequent", "Normal", "Frequent" };
        public static string[] WEAR_LABELS = new[] { "Less Effect", "Normal", "More Effect" };
        public static string[] FUEL_LABELS = new[] { "Slower", "Normal", "Faster" };
        public static string[] IMPACT_FORCES_LABELS = new[] { "Low", "Normal", "High" };
        public static string[] ENABLED_LABELS = new[] { "Enabled", "Disabled" };
        public static string[] DRAFT_EFFECT_LABELS = new[] { "Lowest", "Low", "Normal", "High" };
    }

    /// <summary>
    /// Plain value snapshot of every setting the screen edits, so saved and on-screen state can be
    /// compared field by field.
    /// </summary>
    internal class DrivingSettings
    {
        public VSDrivingAids.Preset drivingAidPreset;
        /// <summary>
        /// Each aid is stored at index (int)aid, so every aid visited by ForEachDrivingAid must
        /// cast to a value below 6 or the write throws.
        /// </summary>
        public float[] drivingAids = new float[6];

        public PhysType.AIPackSpread aiPackSpread;
        public PhysType.AIStability aiStability;
        public PhysType.AIRecovery aiRecovery;
        public PhysType.AIStartingGridSpread aiStartingGridSpread;
        public PhysType.AIMechanicalFailures aiMechanicalFailures;
        public PhysType.AITireWear aiTireWear;
        public PhysType.AIFuelConsumption aiFuelConsumption;
        public PhysType.PlayerCollisionRecoveryAid aiImpactForces;
        public bool aiDraftPartnersEnabled;
        public PhysType.DraftInfluenceFactor draftSuperSpeedway;
        public PhysType.DraftInfluenceFactor draftOther;

        /// <summary>
        /// Both arguments must be non-null, since every field is read without a check. Calls with
        /// two DrivingSettings bind to this overload rather than object.Equals.
        /// </summary>
        public static bool Equals(DrivingSettings a, DrivingSettings b)
        {
            return
                a.drivingAidPreset == b.drivingAidPreset &&
                a.aiPackSpread == b.aiPackSpread &&
                a.aiStability == b.aiStability &&
                a.aiRecovery == b.aiRecovery &&
                a.aiStartingGridSpread == b.aiStartingGridSpread &&
                a.aiMechanicalFailures == b.aiMechanicalFailures &&
                a.aiTireWear == b.aiTireWear &&
                a.aiFuelConsumption == b.aiFuelConsumption &&
                a.aiImpactForces == b.aiImpactForces &&
                a.aiDraftPartnersEnabled == b.aiDraftPartnersEnabled &&
                a.draftSuperSpeedway == b.draftSuperSpeedway &&
                a.draftOther == b.draftOther &&
                driving_aids_are_equal(a, b);
        }

        /// <summary>
        /// Loops over a's array length and compares with exact float equality, so b's array must be
        /// at least as long; both are created with six entries here.
        /// </summary>
        static bool driving_aids_are_equal(DrivingSettings a, DrivingSettings b)
        {
            var arr0 = a.drivingAids;
            var arr1 = b.drivingAids;
            for (int i = 0; i < arr0.Length; i++)
            {
                if (arr0[i] != arr1[i])
                    return false;
            }

            return true;
        }

        public static DrivingSettings GetDrivingSettingsFromSettings(
            Settings.Data sd,
            SettingsAddenda.Day1PatchData d1pd,
            SettingsAddenda.Day3PatchData d3pd)
        {
            DrivingSettings dst = new DrivingSettings();
            dst.drivingAidPreset = sd.drivingAidsPreset;
            // Aid values are always read for the CUSTOM preset, whatever drivingAidPreset holds,
            // matching apply_drivingsettings, which writes them back as custom aids.
            VSDrivingAids.ForEachDrivingAid(d => dst.drivingAids[(int)d] = VSDrivingAids.GetDrivingAid(VSDrivingAids.Preset.CUSTOM, d));

            dst.aiPackSpread = sd.aiPackSpread;
            dst.aiStability = sd.aiStability;
            dst.aiRecovery = sd.aiRecovery;
            dst.aiStartingGridSpread = sd.aiStartingGridSpread;
            dst.aiMechanicalFailures = sd.aiMechanicalFailures;
            dst.aiTireWear = sd.aiTireWear;
            dst.aiFuelConsumption = sd.aiFuelConsumption;
            // These two fields come from day-1 patch data rather than the main settings, and the
            // draft factors below come from day-3 patch data.
            dst.aiImpactForces = d1pd.playerCollisionRecoveryAid;
            dst.aiDraftPartnersEnabled = d1pd.enableDraftBuddies;
            dst.draftOther = d3pd.draftFactorOther;
            dst.draftSuperSpeedway = d3pd.draftFactorSuperSpeedway;
            return dst;
        }

        /// <summary>
        /// Matches the value against 0 to 1 in 0.05 steps and returns the whole percent as text;
        /// for example 0.35f matches at i = 7 and yields "35". Values off that grid or outside the
        /// range, such as 0.33f, fall through to "0".
        /// </summary>
        public static string ConvertPercentToPercentStep(float percent)
        {
            for (int i = 0; i <= 20; ++i)
            {
                if (UnityEngine.Mathf.Approximately(i * 0.05f, percent))
                    return (i * 5).ToString();
            }

            return "0";
        }
    }

    public class Options_DrivingSettingsHandler :
        AMachScreenHandler<Options_DrivingSettingsReturn>,
        IDifficultyListener
    {
        /// <summary>
        /// Experience level that defaults are built from; set in mach_init and replaced by
        /// UpdateExperience.
        /// </summary>
        Settings.Experience m_last_known_experience;

        public Options_DrivingSettingsHandler() :
            base(typeof(Options_DrivingSettings).ToString(), HandlerAction.HA_PRESENT)
        {
        }

        static DrivingSettings get_drivingsettings_from_saved_settings()
        {
            var ssd = GSProxy.playerState.GetSettingsData();
            var d1 = GSProxy.playerState.GetSettingsAddenda().GetDay1PatchData();
            var d3 = GSProxy.playerState.GetSettingsAddenda().GetDay3PatchData();
            return DrivingSettings.GetDrivingSettingsFromSettings(ssd, d1, d3);
        }

        DrivingSettings get_drivingsettings_from_screen()
        {
            // Reads the current on-screen values through the screen's named "GetDrivingSettings"
            // query.
            return m_screen.GetValue<DrivingSettings>("GetDrivingSettings");
        }

        /// <summary>
        /// Sets the preset and custom aids through VSDrivingAids and assigns the rest onto the
        /// settings objects it fetches. It does not write to the memory card; set_settings does
        /// that when asked.
        /// </summary>
        static void apply_drivingsettings(DrivingSettings src)
        {
            VSDrivingAids.SetSelectedPreset(src.drivingAidPreset);
            VSDrivingAids.ForEachDrivingAid(d => VSDrivingAids.SetCustomDrivingAid(d, src.drivingAids[(int)d]));
            var sd = GSProxy.playerState.GetSettingsData();
            var patch1 = GSProxy.playerState.GetSettingsAddenda().GetDay1PatchData();
            var patch3 = GSProxy.playerState.GetSettingsAddenda().GetDay3PatchData();
            sd.aiPackSpread = src.aiPackSpread;
            sd.aiStability = src.aiStability;
            sd.aiRecovery = src.aiRecovery;
            sd.aiStartingGridSpread = src.aiStartingGridSpread;
            sd.aiMechanicalFailures = src.aiMechanicalFailures;
            sd.aiFuelConsumption = src.aiFuelConsumption;
            sd.aiTireWear = src.aiTireWear;
            patch1.playerCollisionRecoveryAid = src.aiImpactForces;
            patch1.enableDraftBuddies = src.aiDraftPartnersEnabled;
            patch3.draftFactorSuperSpeedway = src.draftSuperSpeedway;
            patch3.draftFactorOther = src.draftOther;
        }

        protected override void mach_init()
        {
            base.mach_init();
            // The experience must be stored before "SetDefaultButton", which receives it.
            m_last_known_experience = GSProxy.playerState.GetSettingsData().experience;
            m_screen.DoImmediateAction("SetDefaultButton", m_last_known_experience);
            m_screen.DoImmediateAction("InitializeButtons");
            m_screen.DoImmediateAction("ShowAcceptButton", false);
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();
        }

        /// <summary>
        /// Handles at most one input per pass, and every branch yields, so the loop advances once
        /// per frame or after a screen action finishes.
        /// </summary>
        protected override IEnumerator mach_update()
        {
            bool should_exit = false;

            while (should_exit == false)
            {
                if (m_input_state.CANCEL_BTN)
                {
                    // Clearing input first keeps the same cancel press from being read again after
                    // the popup returns.
                    ClearInput();
                    if (changes_were_made())
                    {
                        MachPopupHandler popupHandler = new MachPopupHandler(HandlerAction.HA_ACCEPT);

                        yield return MachUIWindowManager.DoScreen(popupHandler);

                        if (popupHandler.GetReturnValue().Accepted())
                        {
                            // Passing true makes set_settings write to the memory card after
                            // applying the values.
                            yield return save_changes(true);

                            SetReturnValue(new Options_DrivingSettingsReturn(HandlerAction.HA_CONFIRM));
                            should_exit = true;
                        }
                        else if (popupHandler.GetReturnValue().Canceled())
                        {
                            // Cancelling the popup keeps the screen open with its edits and shows
                            // the menu again.
                            should_exit = false;
                            yield return m_screen.DoAction("ShowMenu");
                        }
                        else
                        {
                            // Any other popup result leaves with HA_CONFIRM without applying or
                            // saving the on-screen edits.
                            SetReturnValue(new Options_DrivingSettingsReturn(HandlerAction.HA_CONFIRM));
                            should_exit = true;
                        }
                    }
                    else
                    {
                        SetReturnValue(new Options_DrivingSettingsReturn(HandlerAction.HA_BACK));
                        should_exit = true;
                    }
                }
                else if (m_input_state.ALT2_BTN)
                {
                    play_sound(HandlerAction.HA_OPTION);
                    // Only the screen values are reset to defaults; nothing is applied or saved
                    // until the player confirms.
                    set_defaults(m_last_known_experience);
                    yield return null;
                }
                else if (m_input_state.UP)
                {
                    m_screen.DoImmediateAction("SelectUp");
                    yield return null;
                }
                else if (m_input_state.DOWN)
                {
                    m_screen.DoImmediateAction("SelectDown");
                    yield return null;
                }
                else if (m_input_state.RIGHT)
                {
                    // Left and right wait on the screen's coroutine, which may span several
                    // frames, unlike up and down, which run immediately.
                    yield return m_screen.DoAction("SelectRight");
                }
                else if (m_input_state.LEFT)
                {
                    yield return m_screen.DoAction("SelectLeft");
                }
                else
                {
                    yield return null;
                }
            }

            yield break;
        }

        protected override IEnumerator save_changes(bool save)
        {
            // Reads the screen again instead of reusing an earlier snapshot, so it saves exactly
            // what is shown now.
            var ds = m_screen.GetValue<DrivingSettings>("GetDrivingSettings");
            yield return set_settings(ds, save);
        }

        protected override IEnumerator cancel_changes(bool save)
        {
            // Nothing needs undoing, because this handler only changes settings inside
            // set_settings.
            yield break;
        }

        protected override string get_tab_name()
        {
            return "Driving";
        }

        public override Options_DrivingSettingsReturn GetExitValue()
        {
            return new Options_DrivingSettingsReturn(HandlerAction.HA_EXIT);
        }

        void set_defaults(Settings.Experience exp)
        {
            // Main data and day-1 patch data take experience-dependent defaults, while day-3 patch
            // data is simply reset; all three are fresh objects, so saved settings are untouched.
            var data = Settings.Defaults.MakeDefaults(exp);
            var d1 = new SettingsAddenda.Day1PatchData();
            d1.SetDefaults(exp);
            var d3 = new SettingsAddenda.Day3PatchData();
            d3.Reset();
            var ds = DrivingSettings.GetDrivingSettingsFromSettings(data, d1, d3);
            m_screen.DoImmediateAction("SetDrivingSettings", ds);
        }

        protected override bool changes_were_made()
        {
            var og = get_drivingsettings_from_saved_settings();
            var current = get_drivingsettings_from_screen();
            // Returns true when any field or any custom aid value differs between saved settings
            // and the screen.
            return DrivingSettings.Equals(og, current) == false;
        }

        IEnumerator set_settings(DrivingSettings ds, bool do_save)
        {
            // Values are applied before the optional card save so that the save picks up the new
            // settings.
            apply_drivingsettings(ds);
            if (do_save)
            {
                yield return MemCardSystem.Save();
            }
        }

        /// <summary>
        /// A difficulty change replaces the stored experience, updates the default button and
        /// overwrites the screen with the new defaults, discarding unsaved edits shown there.
        /// </summary>
        void IDifficultyListener.UpdateExperience(Settings.Experience exp)
        {
            m_last_known_experience = exp;
            m_screen.DoImmediateAction("SetDefaultButton", m_last_known_experience);
            set_defaults(exp);
        }
    }
}
