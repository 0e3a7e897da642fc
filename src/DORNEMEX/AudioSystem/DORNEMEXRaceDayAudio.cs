/*
 * Turns sound-set data into ready-to-play audio event instances for race day: engine, exhaust,
 * transmission, wind, surface, crash and mixer snapshot sounds. The four sound sets are fixed at
 * construction. Every Create method picks an event path from them, choosing the AI variant when
 * is_ai is set, and hands it to create_audio_event. Engine and transmission paths are looked up by
 * the current league from the league manager singleton on each call, so a league change takes
 * effect on the next Create call. An empty path yields null instead of an event, so callers must
 * handle null.
 */
using UnityEngine;

using DORNEMEX.TrackSupport;
using DORNEMEX.AudioSystem.SerializableTypes;
using DORNEMEX;

using DORNEMEX.Types;

namespace DORNEMEX.AudioSystem
{
    public sealed class DORNEMEXRaceDayAudio
    {
        public enum WindSoundType
        {
            FRONT,
            REAR,
        }

        /// <summary>
        /// Converts metres per second to kilometres per hour by multiplying by 3600 and dividing by
        /// 1000, and drops the sign so reversing also reads positive. For example, -10 m/s gives
        /// 36.
        /// </summary>
        public static float KPH(float mps)
        {
            return Mathf.Abs((mps * 60) * 60 / 1000);
        }

        /// <summary>
        /// Sound sets supplied by the constructor and never replaced; the Create methods read event
        /// paths from them on each call.
        /// </summary>
        DORNEMEX.AudioSystem.SerializableTypes.EngineSoundSet m_engine_sounds;
        DORNEMEX.AudioSystem.SerializableTypes.MiscSoundSet m_misc_sounds;
        DORNEMEX.AudioSystem.SerializableTypes.SurfaceSoundSet m_surface_sounds;
        DORNEMEX.AudioSystem.SerializableTypes.TransmissionSoundSet m_transmission_sounds;


        // .ctor
        public DORNEMEXRaceDayAudio(DORNEMEX.AudioSystem.SerializableTypes.EngineSoundSet engine_sounds,
                               DORNEMEX.AudioSystem.SerializableTypes.MiscSoundSet misc_sounds,
                               DORNEMEX.AudioSystem.SerializableTypes.SurfaceSoundSet surface_sounds,
                               DORNEMEX.AudioSystem.SerializableTypes.TransmissionSoundSet transmission_sounds)
        {
            m_engine_sounds = engine_sounds;
			m_misc_sounds = misc_sounds;
			m_surface_sounds = surface_sounds;
            m_transmission_sounds = transmission_sounds;
        }

        /// <summary>
        /// Like the other engine Create methods, this fetches the league entry fresh, so the result
        /// follows the league active at call time. The lite set is used on Xbox One.
        /// </summary>
        public DORNEMEXAudioEvent CreateChaseTone(bool is_ai)
        {
            LeagueEngineSounds engine_sounds = get_engine_sounds_for_current_league();
            string evt_string = is_ai ? engine_sounds.AI_ChaseTone : engine_sounds.ChaseTone;
            return create_audio_event(evt_string);
        }

        public DORNEMEXAudioEvent CreateChaseCrackle(bool is_ai)
        {
            LeagueEngineSounds engine_sounds = get_engine_sounds_for_current_league();
            string evt_string = is_ai ? engine_sounds.AI_ChaseCrackle : engine_sounds.ChaseCrackle;
            return create_audio_event(evt_string);
        }

        public DORNEMEXAudioEvent CreateEngineSound(bool is_ai)
        {
            LeagueEngineSounds engine_sounds = get_engine_sounds_for_current_league();
            string evt_string = is_ai ? engine_sounds.AI_Engine : engine_sounds.Engine;
            return create_audio_event(evt_string);
        }

        public DORNEMEXAudioEvent CreateExhaustSound(bool is_ai)
        {
            LeagueEngineSounds engine_sounds = get_engine_sounds_for_current_league();
            string evt_string = is_ai ? engine_sounds.AI_Exhaust : engine_sounds.Exhaust;
            return create_audio_event(evt_string);
        }

        public DORNEMEXAudioEvent CreateStarterSound(bool is_ai)
        {
            LeagueEngineSounds engine_sounds = get_engine_sounds_for_current_league();
            string evt_string = is_ai ? engine_sounds.AI_Starter : engine_sounds.Starter;
            return create_audio_event(evt_string);
        }

        /// <summary>
        /// Only FRONT and REAR set a path. Any other value leaves the empty string, which
        /// create_audio_event turns into null.
        /// </summary>
        public DORNEMEXAudioEvent CreateWindSound(bool is_ai, WindSoundType t)
        {
            string evt_string = string.Empty;
            switch (t)
            {
                case WindSoundType.FRONT:
                    evt_string = is_ai ? m_misc_sounds.AI_WindBuffet : m_misc_sounds.WindBuffet;
                    break;

                case WindSoundType.REAR:
                    evt_string = is_ai ? m_misc_sounds.AI_WindRear : m_misc_sounds.WindRear;
                    break;
            }

            return create_audio_event(evt_string);
        }

        public DORNEMEXAudioEvent CreateSuspensionSound()
        {
            string evt_string = m_misc_sounds.Suspension;
            return create_audio_event(evt_string);
        }

        /// <summary>
        /// The enum value is used directly as an index into the AI or player array, so that array's
        /// order and length must match SurfaceSound.
        /// </summary>
        public DORNEMEXAudioEvent CreateSurfaceSound(SurfaceSound s, bool is_ai)
        {
            var fmod_events = is_ai ? m_surface_sounds.AI : m_surface_sounds.Player;
            return create_audio_event(fmod_events[(int)s].FMOD_Event);
        }

        /// <summary>
        /// Values other than IN and OUT return null before any path is read.
        /// </summary>
        public DORNEMEXAudioEvent CreateTransmissionSound(TransmissionSound te, bool is_ai)
        {
            LeagueTransmissionSounds trans_sounds = get_trans_sounds_for_current_league();
            string evt_string = null;
            switch (te)
            {
                case TransmissionSound.IN:
                    evt_string = is_ai ? trans_sounds.AI_Trans_In : trans_sounds.Trans_In;
                break;

                case TransmissionSound.OUT:
                    evt_string = is_ai ? trans_sounds.AI_Trans_Out : trans_sounds.Trans_Out;
                break;

                default:
                    return null;
            }

            return create_audio_event(evt_string);
        }

        public DORNEMEXAudioEvent CreateShiftSound(bool is_ai)
        {
            LeagueTransmissionSounds trans_sounds = get_trans_sounds_for_current_league();
            string evt_string = is_ai ? trans_sounds.AI_Shift : trans_sounds.Shift;
            return create_audio_event(evt_string);
        }

        public DORNEMEXAudioEvent CreateCrashSound(bool is_ai)
        {
            return create_audio_event(is_ai ? m_misc_sounds.AI_CrashSound : m_misc_sounds.CrashSound);
        }

        /// <summary>
        /// Both cockpit snapshots come from the engine sound set itself, not from the per-league
        /// entries.
        /// </summary>
        public DORNEMEXAudioEvent CreateCockpitSnapshot(bool open_cockpit)
        {
            if (open_cockpit)
            {
                return create_audio_event(m_engine_sounds.CockpitOpenSnapshot);
            }
            else
            {
                return create_audio_event(m_engine_sounds.CockpitSnapshot);
            }
        }

        public DORNEMEXAudioEvent CreateSlipstreamSnapshot()
        {
            return create_audio_event(m_misc_sounds.SlipstreamSnapshot);
        }

        public DORNEMEXAudioEvent CreateAIDuckingSnapshot()
        {
            return create_audio_event(m_misc_sounds.AIDuckingSnapshot);
        }

        public DORNEMEXAudioEvent CreateLeftWallSnapshot()
        {
            return create_audio_event(m_engine_sounds.LeftWallSnapshot);
        }

        public DORNEMEXAudioEvent CreateRightWallSnapshot()
        {
            return create_audio_event(m_engine_sounds.RightWallSnapshot);
        }

        public DORNEMEXAudioEvent CreateCrowdNoise()
        {
            return create_audio_event(m_misc_sounds.CrowdNoise);
        }

        public DORNEMEXAudioEvent CreateCabinRattle()
        {
            return create_audio_event(m_misc_sounds.CabinRattle);
        }

        public DORNEMEXAudioEvent CreateWallReverbSnapshot()
        {
            return create_audio_event(m_engine_sounds.WallReverbSnapshot);
        }

        public DORNEMEXAudioEvent CreateCrowdSnapshot()
        {
            return create_audio_event(m_misc_sounds.CrowdSnapshot);
        }

        public DORNEMEXAudioEvent CreateBassBoostSnapshot()
        {
            return create_audio_event(m_misc_sounds.BassBoostSnapshot);
        }

        /// <summary>
        /// Shared by every Create method. A null or empty path returns null rather than an
        /// instance, which is how an unassigned slot in a sound set turns that sound off. Instances
        /// are created with callbacks disabled and are not started here; the caller plays and
        /// destroys them.
        /// </summary>
        static private DORNEMEXAudioEvent create_audio_event(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            DORNEMEXAudioEvent evt = new DORNEMEXAudioEvent();
            evt.CreateInstance(path, DORNEMEXAudioEvent.CallbackMode.DISABLED);
            
            return evt;
        }

        /// <summary>
        /// Xbox One is the only platform that gets the lite engine sounds; every other platform
        /// falls through to false.
        /// </summary>
        static private bool platform_uses_lite_engine_sounds(PlatformType.Platform p)
        {
            switch(p)
            {
                case PlatformType.Platform.XBOXONE:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Casts the current league type to an int and uses it as the index into the lite or full
        /// per-league array. Both arrays therefore need an entry at every league value that can be
        /// current.
        /// </summary>
        private LeagueEngineSounds get_engine_sounds_for_current_league()
        {
            ILeagueManager league_mgr = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance;
            LeagueType league_type = league_mgr.GetCurrentLeagueInfo().leagueType;
            int idx = (int)league_type;
            PlatformType.Platform plt = PlatformProxy.platformFeatures.GetPlatformType().platform;
            bool uses_lite_sounds = platform_uses_lite_engine_sounds(plt);
            if(uses_lite_sounds)
            {
                return m_engine_sounds.LeagueSoundsLite[idx];
            }

            return m_engine_sounds.LeagueSounds[idx];
        }

        /// <summary>
        /// Same league lookup as the engine sounds but with no lite variant; the array is indexed
        /// by the league enum value.
        /// </summary>
        private LeagueTransmissionSounds get_trans_sounds_for_current_league()
        {
            ILeagueManager league_mgr = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance;
            LeagueType league_type = league_mgr.GetCurrentLeagueInfo().leagueType;
            int idx = (int)league_type;
            return m_transmission_sounds.LeagueSounds[idx];
        }

    } // class DORNEMEXRaceDayAudio

} // namespace DORNEMEX.AudioSystem
