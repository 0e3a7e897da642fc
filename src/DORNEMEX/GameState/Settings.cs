/*
 * Holds the player's game settings as one serializable Data object, builds its defaults for a
 * chosen experience level, and pushes the audio volumes to the mixer manager. A new Settings
 * starts from Normal defaults. NotifyLoad swaps in a loaded Data and re-applies the volumes with
 * the music ramped. When the command line asks for it and it has not yet happened in this process,
 * NotifyLoad also resets only the graphics fields to their defaults. Get and GetSaveData hand out
 * the same live Data reference, so edits made by callers change the stored settings directly.
 * Defaults.MakeDefaults creates the two per-player entries before calling
 * SetDefaultsForExperience, which fills only the fields that depend on experience.
 */
using System;
using DORNEMEX.AudioSystem;
using DORNEMEX.Input;
using UnityEngine;

namespace DORNEMEX.GameState
{
    /// <summary>
    /// Owns the current Data in m_data. Its nested enums are also used by other settings code, such
    /// as TrackSettingsDefaults, which takes Settings.Experience.
    /// </summary>
    public class Settings
    {
        /// <summary>Experience settings</summary>
        public enum Experience
        {
            Casual,
            Normal,
            Hard,
            Expert
        }

        public enum GfxOptimizationSetting
        {
            QUALITY = 0,
            PERFORMANCE = 1
        }

        /// <summary>
        /// MakeDefaults and the graphics reset in NotifyLoad both choose MEDIUM.
        /// </summary>
        public enum DORNEMEXQualityLevel
        {
            LOW = 0,
            MEDIUM = 1,
            HIGH = 2,
            CUSTOM = 3
        }

        /// <summary>
        /// MakeDefaults and the graphics reset in NotifyLoad both choose MEDIUM.
        /// </summary>
        public enum DORNEMEXShadowQuality
        {
            LOW = 0,
            MEDIUM = 1,
            HIGH = 2
        }

        /// <summary>
        /// SetDefaultsForExperience gives race, championship and career the same
        /// PRACTICE_QUICK_QUALIFY value at every experience level.
        /// </summary>
        public enum PQRSetting
        {
            PRACTICE_QUALIFY = 0,
            PRACTICE_QUICK_QUALIFY = 1,
            QUALIFY = 2,
            QUICK_QUALIFY = 3,
            RACE_ONLY = 4
        }

        /// <summary>
        /// Each value is its own bit so outputs can be combined into a capability mask.
        /// MakeDefaults tests each single bit against the controller's caps.
        /// </summary>
        [Flags]
        public enum SpeakerOutput
        {
            SPEAKERS = 1 << 0,
            CONTROLLER = 1 << 1,
            HEADPHONES = 1 << 2,
        }

        /// <summary>
        /// Data holds exactly two of these, at indices 0 and 1, and every default loop here walks
        /// both.
        /// </summary>
        [Serializable]
        public class PerPlayerSettings
        {
            public PhysType.CameraTypeEnum cameraType;
            public bool mirrorEnabled;
            public bool automaticTransmission;
            public PhysType.ABSBraking absBraking;
            public int rumbleEnabled;
            public int draftRumbleEnabled;
            public float steeringSensitivity;       // percentage between 0 and 1
            public float brakeSensitivity;          // percentage between 0 and 1
            public float throttleSensitivity;       // percentage between 0 and 1
            public float brakeRate;                 // multiplier
            public float throttleRate;              // multiplier
            public int steeringRange;
            public bool wheelHint;
            public float wheelSteeringSensitivity;
            public float wheelBrakeSensitivity;
            public float wheelThrottleSensitivity;
            public float wheelForceFeedbackStrength;
            public bool wheelForceEffectsOn;
            public ShiftType wheelShiftType;
            public bool wheelClutchOn;
            public float deadzoneSteering;
            public float deadzoneThrottle;
            public float deadzoneBrake;
            public float deadzoneClutch;
            public float gamepadSteeringDeadzone;
            public bool skidRumble;
            public bool engineRumble;
            public TelemetryData.NumericDisplayType numDisplayType;
            public bool wheelCenterSpring;
            public float gamepadDeadzoneSteering;
            public float gamepadSteeringSpeed;
            public float wheelSteeringRange;
            public int gamepadConfiguration;
        }

        // Resets graphics settings once on game load.
        private static bool reset_graphics_once = false;

        // Member variables.
        private Data m_data;

        // Construction
        public Settings()
        {
            // Starting from Normal defaults means Get returns a complete object before any save is
            // loaded.
            m_data = Defaults.MakeDefaults(Experience.Normal);
            // Volumes are set without ramping. If no mixer manager exists yet, this does nothing,
            // and NotifyLoad later applies the loaded volumes.
            apply_volume(m_data, false);
        }

        // Private member functions.
        private static void apply_volume(Data d, bool ramp_music)
        {
            // The mixer manager is read on each call. When it is null, no volume is applied and
            // nothing is retried.
            var mm = DORNEMEXAudio.mixerManager;
            if (mm == null)
            {
                return;
            }
            // Only music may ramp, and only when ramp_music is true, as on load. Effects, jingle
            // and spotter change at once. The values passed are the 0–10 integers stored in Data,
            // such as the default 8.
            mm.SetVolume0to10(Mixer.MUSIC, d.musicVolume, ramp_music);
            mm.SetVolume0to10(Mixer.EFFECTS, d.sfxVolume, ramp: false);
            mm.SetVolume0to10(Mixer.JINGLE, d.jingleVolume, ramp: false);
            mm.SetVolume0to10(Mixer.SPOTTER, d.spotterVolume, ramp: false);
        }

        /// <summary>
        /// Returns the live Data, not a copy. Changes made through it are exactly what GetSaveData
        /// returns later.
        /// </summary>
        public Data Get()
        {
            return m_data;
        }

        /// <summary>
        /// Returns the same reference as Get, typed as object to match the parameter of NotifyLoad.
        /// </summary>
        public object GetSaveData()
        {
            return m_data;
        }

        /// <summary>
        /// Accepts only a Data instance. Null or any other object returns false and leaves the
        /// current settings and volumes unchanged.
        /// </summary>
        public bool NotifyLoad(object o)
        {
            var data = o as Data;
            if (data == null)
            {
                return false;
            }

            // Apply the settings
            m_data = data;
            // Unlike the constructor, this ramps the music to the loaded level.
            apply_volume(m_data, ramp_music: true);

            // reset_graphics_once is static, so it is shared by every Settings instance. The reset
            // therefore runs at most once per process, and later loads keep their saved graphics.
            if (PlatformProxy.platformFeatures.GetCommandLineParams().ShouldResetGraphics() && !reset_graphics_once)
            {
                // Defaults are built for the loaded experience, but only the eight display fields
                // are copied from them. Audio, driving and per-player values from the save are
                // kept. The reset values stay in m_data, so GetSaveData returns them too.
                var defaultSettings = Defaults.MakeDefaults(m_data.experience);
                m_data.VSync = defaultSettings.VSync;
                m_data.graphicQuality = defaultSettings.graphicQuality;
                m_data.shadowQuality = defaultSettings.shadowQuality;
                m_data.antialiasing = defaultSettings.antialiasing;
                m_data.bloom = defaultSettings.bloom;
                m_data.lensFlare = defaultSettings.lensFlare;
                m_data.lightRays = defaultSettings.lightRays;
                m_data.replayDepthOfFieldEnabled = defaultSettings.replayDepthOfFieldEnabled;
                reset_graphics_once = true;
            }

            return true;
        }

        /// <summary>
        /// MakeDefaults picks SIMPLE.
        /// </summary>
        public enum CarHatSetting
        {
            OFF,
            SIMPLE,
            FULL
        };

        /// <summary>
        /// PADDLE is the default wheel shift type in MakeDefaults.
        /// </summary>
        public enum ShiftType
        {
            PADDLE, SHIFTER
        }

        /// <summary>
        /// Serializable snapshot of all settings. Volumes are 0–10 ints, the sfx_ and
        /// driving-assist floats are 0–1, and most display options are ints set to 0 or 1 by
        /// MakeDefaults.
        /// </summary>
        [Serializable]
        public class Data
        {
            // Experience level
            public Experience experience;

            // Default rating
            public int defaultRating;

            // Practice Qualify Race
            public PQRSetting racePracticeQualify;
            public PQRSetting championshipPracticeQualify;
            public PQRSetting careerPracticeQualify;

            // Volume
            public int musicVolume;
            public int sfxVolume;
            public int jingleVolume;
            public float sfx_crowdLevel; // 0-1
            public float sfx_wallReverb; // 0-1
            public bool sfx_bassBoost;
            public string spotter;
            public int spotterVolume;
            public SpeakerOutput spotterOutput;

            // Screen scale factor
            public float screenScaleFactor;

            // Age verification
            public bool playerAgeIsVerified;

            // Display settings.
            public int VSync;
            public DORNEMEXQualityLevel graphicQuality;
            public DORNEMEXShadowQuality shadowQuality;
            public int antialiasing;
            public int bloom;
            public int lensFlare;
            public int lightRays;
            public int replayDepthOfFieldEnabled;

            // Car Hats
            public CarHatSetting carHats;

            // Player physics.
            public VSDrivingAids.Preset drivingAidsPreset;
            public float steeringHelp;           // 0 == no steering help;  1 == max steering help
            public float chassisStabilization;   // 0 == suseptable to skids;  1 == no skids
            public float throttleLiftOversteer;  // 0 == throttle lift does not induce turning;  1 == max induced turning
            public float brakeOversteer;         // 0 == braking does not induce turning;  1 == max induced turning
            public float autoBrake;              // 0 == no brake assist;  1 == max brake assist
            public float wallAvoidance;          // 0 == no wall avoidance;  1 == max wall avoidance Unity only

            // AI physics.
            public PhysType.AIPackSpread aiPackSpread;
            public PhysType.AIStability aiStability;
            public PhysType.AIRecovery aiRecovery;
            public PhysType.AIStartingGridSpread aiStartingGridSpread;
            public PhysType.AIMechanicalFailures aiMechanicalFailures;
            public PhysType.AITireWear aiTireWear;
            public PhysType.AIFuelConsumption aiFuelConsumption;

            // Per player settings
            public PerPlayerSettings[] perPlayerSettings = new PerPlayerSettings[2];
        };

        // Static class for default values
        public static class Defaults
        {
            /// <summary>
            /// This is on the same 0–10 scale as the int volume fields. GetDefaultVolume turns it
            /// into a fraction: 8 * 0.1 = 0.8.
            /// </summary>
            public const int DEFAULT_VOLUME = 8;
            public static float GetDefaultVolume()
            {
                return DEFAULT_VOLUME * 0.1f;
            }

            /// <summary>
            /// Sets only experience-dependent fields and leaves volumes, display and control
            /// settings untouched, so it can retune an existing Data. The locals start at the
            /// Normal values, and each branch overrides some of them.
            /// </summary>
            public static void SetDefaultsForExperience(Data data, Experience e)
            {
                data.experience = e;
                var defaultRating = 90;
                var drivingAidsPreset = VSDrivingAids.Preset.NORMAL;
                var aiPackSpread = PhysType.AIPackSpread.AIPS_NORMAL;
                var aiStability = PhysType.AIStability.Normal;
                var aiRecovery = PhysType.AIRecovery.Normal;
                var aiStartingGridSpread = PhysType.AIStartingGridSpread.Normal;
                var aiMechanicalFailures = PhysType.AIMechanicalFailures.Normal;
                var aiTireWear = PhysType.AITireWear.ATW_NORMAL;
                var aiFuelConsumption = PhysType.AIFuelConsumption.AFC_NORMAL;
                var pqr = PQRSetting.PRACTICE_QUICK_QUALIFY;
                // Casual sets rating 85, EASY aids, a loose pack, low AI stability and recovery,
                // and a high starting-grid spread.
                if (e == Experience.Casual)
                {
                    defaultRating = 85;
                    drivingAidsPreset = VSDrivingAids.Preset.EASY;
                    aiPackSpread = PhysType.AIPackSpread.AIPS_LOOSE;
                    aiStability = PhysType.AIStability.Low;
                    aiRecovery = PhysType.AIRecovery.Low;
                    aiStartingGridSpread = PhysType.AIStartingGridSpread.High;
                    aiMechanicalFailures = PhysType.AIMechanicalFailures.Normal;
                }
                else if (e == Experience.Hard)
                {
                    // Hard and Expert keep the Normal AI behaviour. They differ from Normal only
                    // in rating (97 and 100) and in driving-aid preset.
                    defaultRating = 97;
                    drivingAidsPreset = VSDrivingAids.Preset.HARD;
                    aiPackSpread = PhysType.AIPackSpread.AIPS_NORMAL;
                    aiStability = PhysType.AIStability.Normal;
                    aiRecovery = PhysType.AIRecovery.Normal;
                    aiStartingGridSpread = PhysType.AIStartingGridSpread.Normal;
                    aiMechanicalFailures = PhysType.AIMechanicalFailures.Normal;
                }
                else if (e == Experience.Expert)
                {
                    defaultRating = 100;
                    drivingAidsPreset = VSDrivingAids.Preset.EXPERT;
                    aiPackSpread = PhysType.AIPackSpread.AIPS_NORMAL;
                    aiStability = PhysType.AIStability.Normal;
                    aiRecovery = PhysType.AIRecovery.Normal;
                    aiStartingGridSpread = PhysType.AIStartingGridSpread.Normal;
                    aiMechanicalFailures = PhysType.AIMechanicalFailures.Normal;
                }
                // else fall through to defaults

                data.defaultRating = defaultRating;
                data.drivingAidsPreset = drivingAidsPreset;
                data.aiPackSpread = aiPackSpread;
                data.aiStability = aiStability;
                data.aiRecovery = aiRecovery;
                data.aiStartingGridSpread = aiStartingGridSpread;
                data.aiMechanicalFailures = aiMechanicalFailures;
                // AI tire wear, AI fuel consumption and the practice/qualify choice take the same
                // values at every level.
                data.aiTireWear = aiTireWear;
                data.aiFuelConsumption = aiFuelConsumption;

                data.racePracticeQualify = pqr;
                data.championshipPracticeQualify = pqr;
                data.careerPracticeQualify = pqr;

                // Null per-player entries are skipped, so ABS is set only on entries that already
                // exist. ABS is HIGH for Casual and Normal and LOW for Hard and Expert.
                for (int p = 0; p < 2; ++p)
                {
                    var pps = data.perPlayerSettings[p];
                    if (pps != null)
                    {
                        pps.absBraking = PhysType.ABSBraking.AB_HIGH;
                        if (e == Experience.Hard || e == Experience.Expert)
                        {
                            pps.absBraking = PhysType.ABSBraking.AB_LOW;
                        }
                    }
                }
            }

            /// <summary>
            /// Builds a full Data in three steps: per-player objects first, then the experience
            /// fields, then fixed values that are identical at every level.
            /// </summary>
            public static Data MakeDefaults(Experience e)
            {
                Data data = new Data();
                // This loop must run before SetDefaultsForExperience. Its per-player loop skips
                // null entries and would otherwise leave absBraking unset.
                for (int i = 0; i < 2; ++i)
                {
                    data.perPlayerSettings[i] = new PerPlayerSettings();
                }

                SetDefaultsForExperience(data, e);

                // Volume
                data.musicVolume = DEFAULT_VOLUME;
                data.sfxVolume = DEFAULT_VOLUME;
                data.jingleVolume = DEFAULT_VOLUME;
                data.spotterVolume = DEFAULT_VOLUME;
                data.sfx_crowdLevel = 0.6f;
                data.sfx_wallReverb = 0.6f;
                data.sfx_bassBoost = false;

                // Display settings.
                data.VSync = 1;
                data.graphicQuality = DORNEMEXQualityLevel.MEDIUM;
                data.shadowQuality = DORNEMEXShadowQuality.MEDIUM;
                data.antialiasing = 1;
                data.bloom = 1;
                data.lensFlare = 0;
                data.lightRays = 0;
                data.replayDepthOfFieldEnabled = 1;

                // Player physics.
                data.steeringHelp = 0.0f;
                data.chassisStabilization = 0.0f;
                data.throttleLiftOversteer = 0.0f;
                data.brakeOversteer = 0.0f;
                data.autoBrake = 0.0f;
                data.wallAvoidance = 0.0f;

                // Spotter settings
                data.spotter = "";   // Default spotter voice name
                data.spotterOutput = SpeakerOutput.SPEAKERS;
                // The controller is queried only once a user has begun. Otherwise spotter output
                // stays SPEAKERS.
                if (PlatformProxy.hasUserBegun)
                {
                    // choose default value based on controller is possible
                    var controllerAudio = PlatformProxy.platformUserFeatures.GetControllerAudio();
                    var caps = controllerAudio.GetCaps();
                    // Enum.GetValues lists the flags in ascending order: SPEAKERS, CONTROLLER,
                    // HEADPHONES. The first flag wholly contained in caps wins. For example, caps
                    // = CONTROLLER|HEADPHONES (6) fails SPEAKERS (1) and picks CONTROLLER (2).
                    // Caps of 0 matches nothing, so SPEAKERS is kept.
                    var all = (SpeakerOutput[]) Enum.GetValues(typeof(SpeakerOutput));
                    for (var i = 0; i < all.Length; ++i)
                    {
                        var options = all[i];
                        if ((caps & options) == options)
                        {
                            data.spotterOutput = options;
                            break;
                        }
                    }
                }

                // Screen scale factor
                data.screenScaleFactor = 1.0f;

                // Age verification
                data.playerAgeIsVerified = false;

                data.carHats = CarHatSetting.SIMPLE;

                // Now initialize per-player stuff
                for (int p = 0; p < 2; ++p)
                {
                    // Both entries exist because of the loop at the top, and both players get
                    // identical defaults.
                    var pps = data.perPlayerSettings[p];
                    pps.cameraType = PhysType.CameraTypeEnum.CAMERA_NEAR_CHASE;
                    pps.mirrorEnabled = true;
                    pps.rumbleEnabled = 1;
                    pps.draftRumbleEnabled = 1;
                    pps.steeringSensitivity = 0.5f;
                    pps.brakeSensitivity = 0.5f;
                    pps.throttleSensitivity = 0.5f;
                    pps.brakeRate = 1;
                    pps.throttleRate = 1;
                    pps.automaticTransmission = true;


                    // default wheel settings
                    pps.steeringRange = 900;
                    pps.wheelHint = false;
                    pps.wheelSteeringSensitivity = 0.5f;
                    pps.wheelBrakeSensitivity = 0.5f;
                    pps.wheelThrottleSensitivity = 0.5f;
                    pps.wheelForceFeedbackStrength = 0.7f;
                    pps.wheelForceEffectsOn = true;
                    pps.wheelShiftType = ShiftType.PADDLE;
                    pps.wheelClutchOn = false;
                    pps.deadzoneSteering = 0f;
                    pps.deadzoneThrottle = 0f;
                    pps.deadzoneBrake = 0f;
                    pps.deadzoneClutch = 0f;
                    pps.gamepadSteeringSpeed = 0.5f;
                    pps.gamepadSteeringDeadzone = 0.05f;
                    pps.wheelSteeringRange = 0.5f;
                    pps.skidRumble = true;
                    pps.engineRumble = true;
                    pps.numDisplayType = TelemetryData.NumericDisplayType.SPEED;
                    pps.wheelCenterSpring = false;
                    pps.gamepadConfiguration = 0;
                }

                return data;
            }
        }
    }
}
