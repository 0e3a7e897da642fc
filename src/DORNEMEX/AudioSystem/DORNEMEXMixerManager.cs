/*
 * Sets, fades and reads FMOD bus volumes for four logical mixers, moves their channel groups to
 * other audio ports, and mutes a fixed list of reverb buses. The constructor stores the
 * mixer-to-bus-path map in a static field and then applies default volumes, so an instance must
 * exist before get_mixer can resolve any bus. Every volume change goes through set_volume, which
 * either sets the bus at once or hands off to ramp_volume and that mixer's Ramp from a static
 * per-mixer map. Relative volumes are scaled by the player's saved 0–10 settings, which are read
 * through GSProxy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX.GameState;

namespace DORNEMEX.AudioSystem
{
    public sealed class DORNEMEXMixerManager
    {
        #region Structs
        /// <summary>
        /// Pairs a mixer with a volume so that several volumes can be passed as one list.
        /// </summary>
        public struct VolumeInfo
        {
            public Mixer mixer;
            public float volume;

            public VolumeInfo(Mixer m, float v)
            {
                mixer = m;
                volume = v;
            }
        }
        #endregion

        // statics
        static readonly LiteDictionary<Mixer, DORNEMEXAudio.Ramp> m_ramp_map = new LiteDictionary<Mixer, DORNEMEXAudio.Ramp>()
        {
            { Mixer.EFFECTS, new DORNEMEXAudio.Ramp("EFFECTS MIXER") },
            { Mixer.JINGLE,  new DORNEMEXAudio.Ramp("JINGLE MIXER")  },
            { Mixer.MUSIC,   new DORNEMEXAudio.Ramp("MUSIC MIXER")   },
            { Mixer.SPOTTER, new DORNEMEXAudio.Ramp("SPOTTER MIXER") }
        };

        /// <summary>
        /// Highest value a volume setting can hold in the save data; get_volume_from_settings
        /// divides by it to get 0..1.
        /// </summary>
        const int SAVEFILE_MAX = 10;
        
        /// <summary>
        /// Static, so every get_mixer call uses the map given to the most recently constructed
        /// instance.
        /// </summary>
        static LiteDictionary<Mixer, string> m_mixer_map;

        /// <summary>
        /// Bus paths that MuteMixersWithReverb mutes and unmutes together.
        /// </summary>
        static string[] m_mixers_with_reverb = new string[] 
        {
            "bus:/SUB_MASTER/SFX_Post/SFX_Pre/vehicles",
        };
        /// <summary>
        /// Last mute state applied, used to skip calls that would not change anything.
        /// </summary>
        bool m_reverb_is_muted;

        #region Init
        public DORNEMEXMixerManager(LiteDictionary<Mixer, string> mixer_map, List<VolumeInfo> default_volumes)
        {
            m_mixer_map = mixer_map;
            // Default volumes are applied without a fade, right after the map is stored, because
            // set_volume needs the map to find each bus.
            SetVolume(default_volumes);
        }
        #endregion

        #region Logic
        public void SetVolume(Mixer m, float v, bool ramp = false) { set_volume(m, v, ramp); }
        public void SetVolume(VolumeInfo info, bool ramp = false) { SetVolume(info.mixer, info.volume, ramp); }
        public void SetVolume(List<VolumeInfo> infos, bool ramp = false)
        {
            // Each entry is applied in list order through the single-item overload, with ramp
            // false.
            infos.ForEach(x => SetVolume(x, ramp: false));
        }

        /// <summary>
        /// Turns a 0–10 step into a bus volume by dividing by ten, so 7 becomes 0.7; nothing is
        /// clamped here, so 12 would give 1.2.
        /// </summary>
        public void SetVolume0to10(Mixer m, int v, bool ramp = false)
        {
            var vinfo = new VolumeInfo()
            {
                mixer = m,
                volume = v / 10.0f,
            };
            SetVolume(vinfo, ramp);
        }

        public void SetVolumeRelative(Mixer m, float v, bool ramp = false)
        {
            // The saved settings cannot be read before the game state proxy exists, so the call
            // does nothing then.
            if (!GSProxy.isInstantiated) // when we're applying the settings
                return;
            
            // The input is a fraction of the player's setting: with music saved at 8 and v = 0.5
            // the bus gets 0.5 × 0.8 = 0.4; inputs above 1 are clamped first, so 1.5 gives 0.8.
            v = Mathf.Clamp01(v);
            float max = get_volume_from_settings(m);
            v *= max;

            set_volume(m, v, ramp);
        }
        public void SetVolumeRelative(VolumeInfo info, bool ramp = false) { SetVolumeRelative(info.mixer, info.volume, ramp); }
        public void SetVolumeRelative(List<VolumeInfo> infos, bool ramp = false)
        {
            infos.ForEach(x => SetVolumeRelative(x, ramp: false));
        }

        /// <summary>
        /// Returns the first value FMOD reports, the volume last set on the bus, not the final
        /// volume it also reports.
        /// </summary>
        public float GetVolume(Mixer m)
        {
            float volume; float final_volume;
            get_mixer(m).getVolume(out volume, out final_volume);
            return volume;
        }

        public void RouteMixerThroughSpecialAudioPort(Mixer m, uint port_type, ulong port_index)
        {
            FMOD.RESULT result;
            FMOD.ChannelGroup cg;

            // A failure here is only logged, and the method still goes on to the port call.
            result = get_mixer(m).getChannelGroup(out cg);
            if (result != FMOD.RESULT.OK)
                DebugTools.DORNEMEXDebug.PrintError("RouteMixerThroughSpecialPort: couldn't getChannelGroup for Mixer: " + m);

            // Sends the mixer's channel group to the given port type and index; the false passThru
            // argument keeps it from also reaching the main mix.
            result = FMODUnity.RuntimeManager.LowlevelSystem.attachChannelGroupToPort(port_type, port_index, cg, false);
            if (result != FMOD.RESULT.OK)
                DebugTools.DORNEMEXDebug.PrintError("RouteMixerThroughSpecialPort: couldn't route Mixer: " + m + "\nAudioPort: " + port_type);
        }
        public void RouteMixerThroughMainAudioPort(Mixer m)
        {
            FMOD.RESULT result;
            FMOD.ChannelGroup cg;

            result = get_mixer(m).getChannelGroup(out cg);
            if (result != FMOD.RESULT.OK)
                DebugTools.DORNEMEXDebug.PrintError("RouteMixerThroughMainPort: couldn't getChannelGroup for Mixer: " + m);

            // Detaching the group from its port returns it to the main output.
            result = FMODUnity.RuntimeManager.LowlevelSystem.detachChannelGroupFromPort(cg);
            if (result != FMOD.RESULT.OK)
                DebugTools.DORNEMEXDebug.PrintError("RouteMixerThroughMain: couldn't route Mixer: " + m);
        }

        /// <summary>
        /// Coroutine: locks the bus's channel group, then waits one frame at a time until
        /// getChannelGroup succeeds, because the group may not be ready on the frame the lock is
        /// requested. The caller yields on it and later calls UnlockMixer.
        /// </summary>
        public IEnumerator LockMixer(Mixer m)
        {
            FMOD.Studio.Bus bus = get_mixer(m);
            bus.lockChannelGroup();

            FMOD.RESULT result = FMOD.RESULT.OK;
            // Caps the wait at about 500 frames; after that the coroutine ends even if the group
            // never became available.
            int inf_loop_detector = 500;

            do
            {
                yield return null;
                if (inf_loop_detector-- <= 0)
                    break;
                FMOD.ChannelGroup cg;
                result = bus.getChannelGroup(out cg);
            } while (result != FMOD.RESULT.OK);
            
        }
        public void UnlockMixer(Mixer m)
        {
            get_mixer(m).unlockChannelGroup();
        }
        #endregion

        #region API
        public void MuteMixersWithReverb(bool should_mute)
        {
            if (should_mute == m_reverb_is_muted)
                return;

            foreach (var name in m_mixers_with_reverb)
            {
                FMOD.Studio.Bus bus = FMODUnity.RuntimeManager.GetBus(name);
                FMOD.RESULT result = bus.setMute(should_mute);
                if (result != FMOD.RESULT.OK)
                    DebugTools.DORNEMEXDebug.PrintError("Failed to mute bus: " + name + " " + result);
            }
            // The flag is updated after the loop whether or not every bus accepted the change.
            m_reverb_is_muted = should_mute;
        }
        #endregion

        #region Utility
        /// <summary>
        /// Turns a mixer's saved 0–10 setting into 0..1, so jingleVolume 3 gives 0.3; a mixer not
        /// handled by the switch gives 0.
        /// </summary>
        static float get_volume_from_settings(Mixer m)
        {
            var data = GSProxy.playerState.GetSettingsData();
            switch(m)
            {
                case Mixer.EFFECTS: return data.sfxVolume    / (float)SAVEFILE_MAX;
                case Mixer.JINGLE:  return data.jingleVolume / (float)SAVEFILE_MAX;
                case Mixer.MUSIC:   return data.musicVolume  / (float)SAVEFILE_MAX;
                case Mixer.SPOTTER: return data.spotterVolume/ (float)SAVEFILE_MAX;
            }
            return 0.0f;
        }
        void set_volume(Mixer m, float v, bool ramp)
        {
            if (!ramp)
                get_mixer(m).setVolume(v);
            else
                ramp_volume(m ,v);
        }
        /// <summary>
        /// Fades from the bus's current volume to the target. The ramp length is 3 × the distance
        /// between them, so 0.2 to 0.8 gives 1.8 and a full 0-to-1 fade gives 3.0.
        /// </summary>
        void ramp_volume(Mixer m, float target_volume)
        {
            float current_volume = GetVolume(m);
            float v1 = target_volume;
            float v2 = current_volume;

            float rate = 3.0f * (Mathf.Max(v1, v2) - Mathf.Min(v1, v2));

            var ramp = m_ramp_map[m];
            // Any fade still running on this mixer is stopped first, even when no new fade
            // follows, so two fades never drive one bus.
            ramp.Stop();

            if (Mathf.Approximately(0.0f, rate)) // exact match - no need to set
                return;

            FMOD.Studio.Bus bus = get_mixer(m);
            // On each tick the volume is lerped from the captured start volume to the target by
            // the ramp's progress t.
            ramp.Start(rate, (t) => 
            { // lerp
                var v = Mathf.Lerp(v2, v1, t);
                bus.setVolume(v);
            });
        }
        /// <summary>
        /// Looks the bus up by path on every call, using the static map.
        /// </summary>
        static FMOD.Studio.Bus get_mixer(Mixer m)
        {
            return FMODUnity.RuntimeManager.GetBus(m_mixer_map[m]);
        }
        #endregion
    }
}
