using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AOT;

using Globals = DORNEMEX.Globals;

using UnityEngine.Assertions;
using System.Diagnostics;

namespace DORNEMEX.AudioSystem
{
    /// <summary>
    /// DORNEMEX Audio Event.
    /// </summary>
    public sealed class DORNEMEXAudioEvent
    {
        /// <summary>
        /// Selects which FMOD callback create_instance_impl registers; DISABLED registers none, so
        /// PlaybackEvent never fires.
        /// </summary>
        public enum CallbackMode
        {
            DISABLED = 0,
            PLAYBACK_EVENTS = 1,
            ADHOC_SOUND = 2
        }

        /// <summary>
        /// Only these two values are raised; m_event_map decides which FMOD callback types map to
        /// them.
        /// </summary>
        public enum PlaybackEventType
        {
            STARTED = 0,
            STOPPED,
            STARTING = STARTED
        }

        /// <summary>
        /// Collapses FMOD's five playback states into three; STARTING and SUSTAINING count as
        /// Playing, STOPPING counts as Stopped.
        /// </summary>
        public enum PlaybackState
        {
            Playing = 0,
            PlayingButPaused,
            Stopped
        }

        /// <summary>
        /// Raised when the instance starts or stops playing a sound.
        /// FMOD's callbacks are queued and handed out one per Unity update.
        /// </summary>
        public event Action<PlaybackEventType> PlaybackEvent;

        /// <summary>
        /// Create instance for 3D sound with specified path in the FMOD Studio project
        /// </summary>
        /// <param name="fmod_path">The path to the FMOD Studio Event to instantiate</param>
        /// <param name="cb_mode">The callback mode.</param>
        public void CreateInstance(string fmod_path, CallbackMode cb_mode = CallbackMode.DISABLED)
        {
            // A null sound path is passed on; it is only used when cb_mode is ADHOC_SOUND.
            create_instance_impl(fmod_path, cb_mode, null);
        }

        /// <summary>
        /// Create an "Ad-hoc" sound instance for a specified path in the DORNEMEX Sound folder.
        /// 
        /// You would use this if you have the bug where FMOD Studio will loop the last sound a programmer
        /// sound ever played when you do a Stop with fade-out. 
        /// </summary>
        public void CreateAdHocSoundInstance(string fmod_path, string sound_path, CallbackMode cb_mode = CallbackMode.ADHOC_SOUND)
        {
            // The sound path is pinned and stored as instance user data; keep ADHOC_SOUND as the
            // mode or no callback ever loads the file.
            create_instance_impl(fmod_path, cb_mode, sound_path);
        }

        /// <summary>
        /// Destroy the instance.
        /// </summary>
        public void DestroyInstance()
        {
            destroy_instance_impl();
        }

        /// <summary>
        /// Whether this sound event has an instance or not
        /// </summary>
        public bool HasInstance
        {
            get
            {
                return m_has_einst;
            }
        }

        /// <summary>
        /// Plays the sound effect.
        /// </summary>
        public void Play()
        {
            play(false);
        }

        /// <summary>
        /// Restart a particular sound effect (without stopping it first),
        /// even if it is already playing.
        /// </summary>
        public void Restart()
        {
            play(true);
        }

        public void PlayAt(UnityEngine.Vector3 position)
        {
            // Detach so the position set below is not overwritten by the attachment tracking the
            // old transform.
            if (m_xform != null) DetachFromGameObject();

            // Orientation is fixed to world forward and up with zero velocity; only the position
            // comes from the caller.
            set_3D_attr(UnityEngine.Vector3.forward, UnityEngine.Vector3.up, UnityEngine.Vector3.zero, position);

            // Played last, so Play's range check measures from the new position.
            Play();
        }
        
        public void PlayAt(UnityEngine.Transform xform)
        {
            if (m_xform != null) DetachFromGameObject();

            // Uses the transform's pose once; the sound does not follow the transform afterwards.
            set_3D_attr(xform.forward, xform.up, UnityEngine.Vector3.zero, xform.position);

            Play();
        }

        public void AttachToGameObject(UnityEngine.Transform xform, UnityEngine.Rigidbody rbody)
        {
            m_xform = xform;
            m_rbody = rbody;

            // m_xform is kept so is_within_range measures distance from the attached transform
            // rather than the last 3D attributes.
            FMODUnity.RuntimeManager.AttachInstanceToGameObject(m_fmod_einst, m_xform, m_rbody);
        }

        public void AttachToGameObject(UnityEngine.GameObject go)
        {
            var xform = go.transform;
            // Rigidbody may be null when the object has none; that null is passed on unchanged.
            var rbody = go.GetComponent<UnityEngine.Rigidbody>();

            AttachToGameObject(xform, rbody);
        }

        public void DetachFromGameObject()
        {
            m_xform = null;
            m_rbody = null;

            FMODUnity.RuntimeManager.DetachInstanceFromGameObject(m_fmod_einst);
        }

        public void Stop(bool fade_out = false)
        {
            m_fmod_einst.stop(fade_out ? FMOD.Studio.STOP_MODE.ALLOWFADEOUT : FMOD.Studio.STOP_MODE.IMMEDIATE);
        }

        public void Pause(bool p)
        {
            m_fmod_einst.setPaused(p);
        }

        public PlaybackState playbackState
        {
            get
            {
                PlaybackState state = PlaybackState.Stopped;

                // Without an instance this reports STOPPED, so the property is safe to read before
                // CreateInstance.
                switch(get_fmod_playback_state())
                {
                    case FMOD.Studio.PLAYBACK_STATE.PLAYING:
                    case FMOD.Studio.PLAYBACK_STATE.SUSTAINING:
                    case FMOD.Studio.PLAYBACK_STATE.STARTING:
                        {
                            if(is_paused() == true)
                            {
                                state = PlaybackState.PlayingButPaused;
                            }
                            else
                            {
                                state = PlaybackState.Playing;
                            }
                            break;
                        }
                    case FMOD.Studio.PLAYBACK_STATE.STOPPED:
                    case FMOD.Studio.PLAYBACK_STATE.STOPPING:
                    default:
                        {
                            state = PlaybackState.Stopped;
                            break;
                        }
                }

                return state;
            }
        }

        /// <summary>
        /// Checks if this sound effect is currently playing (returns true
        /// only if in PLAYING state).
        /// </summary>
        public bool isReallyPlaying
        {
            get
            {
                FMOD.Studio.PLAYBACK_STATE pb_st = get_fmod_playback_state();

                // Unlike isPlaying, STARTING, SUSTAINING and STOPPING all give false here.
                return pb_st == FMOD.Studio.PLAYBACK_STATE.PLAYING;
            }
        }

        /// <summary>
        /// Actually gets the PLAYBACK_STATE
        /// </summary>
        private FMOD.Studio.PLAYBACK_STATE get_fmod_playback_state()
        {
            // The instance handle is never queried when no instance exists; callers rely on this
            // for the null-instance case.
            if(m_has_einst == false)
            {
                return FMOD.Studio.PLAYBACK_STATE.STOPPED;
            }

            FMOD.RESULT res;
            FMOD.Studio.PLAYBACK_STATE pb_st = FMOD.Studio.PLAYBACK_STATE.STOPPED;
            res = m_fmod_einst.getPlaybackState(out pb_st);

            return pb_st;
        }

        /// <summary>
        /// Checks if this sound effect is currently playing 
        /// (= not stopped and not paused)
        /// </summary>
        public bool isPlaying
        {
            get
            {
                // Paused counts as not playing, and so does STOPPED; STARTING, SUSTAINING and
                // STOPPING count as playing.
                return m_has_einst ? is_playing() : false;
            }
        }

        /// <summary>
        /// The current volume. Usually this is between 0 (silence) 
        /// and 1 (unity gain).
        /// </summary>
        public float volume
        {
            set
            {
                // The value is stored even when not playing and is reapplied by
                // maybe_apply_parameters after the next successful start.
                m_volume = value;
                if (m_has_einst && isPlaying)
                {
                    set_volumef(m_volume.Value);
                }
            }
            get
            {
                // Reads back from FMOD, not from m_volume, so a value set while stopped is not
                // returned until it is applied.
                return get_volumef();
            }
        }

        /// <summary>
        /// The pitch shift of this event.
        /// </summary>
        public float pitch
        {
            set
            {
                // Same deferral as volume: stored now, reapplied on the next successful start.
                m_pitch = value;
                if (m_has_einst && isPlaying)
                {
                    set_pitchf(m_pitch.Value);
                }
            }
            get
            {
                return get_pitchf();
            }
        }

        /// <summary>
        /// The spatialBlend. (0 = 2D sound) (1 = 3D sound)
        /// </summary>
        public float spatialBlend
        {
            set
            {
                // Stored now, applied to the channel group only while playing, and reapplied after
                // the next successful start.
                m_spatial_blend = value;
                if (m_has_einst && isPlaying)
                {
                    set_3D_level(m_spatial_blend.Value);
                }
            }
            get
            {
                // Read from the channel group, which may not exist until the instance has started.
                return get_3D_level();
            }
        }

        /// <summary>
        /// Gets a user property from the event description.
        /// 
        /// Note that because we do not have covariant return types. So you 
        /// have to tell us what type to expect. You should know what types
        /// you've assigned to different properties, so hopefully this is not
        /// a burden.
        /// 
        /// All user props are wrapped up in some fmod structure that we
        /// unwrap here. Unfortunately the structure isn't exposed, so we
        /// need to use the closure to cast it here.
        /// </summary>
        /// <param name="name">The property name as defined in Studio.</param>
        /// <typeparam name="T">The type we wish to return. Must be 
        /// int, bool, float or string.</typeparam>
        public T GetUserProperty<T>(string name)
        {
            FMOD.Studio.EventDescription desc = m_fmod_edesc;
            FMOD.Studio.USER_PROPERTY prop = get_evt_prop(desc, name);
            // get_prop_func returns null for types other than string, int, float and bool, so the
            // call below then throws.
            var inner_func = get_prop_func<T>(prop);

            // Reads the property through the closure; the FMOD result of the lookup is not
            // checked.
            return inner_func();
        }

        /// <summary>
        /// The same as above, but this is a generic getter not specific
        /// to an instance of an event.
        /// </summary>
        public static T GetUserProperty<T>(string fmod_path, string name)
        {
            FMOD.Studio.EventDescription desc = get_evt_desc(fmod_path);
            FMOD.Studio.USER_PROPERTY prop = get_evt_prop(desc, name);
            var inner_func = get_prop_func<T>(prop);

            return inner_func();
        }

        /// <summary>
        /// Gets the value of a parameter by name.
        /// </summary>
        /// <param name="name">Name of the parameter, as in Studio.</param>
        /// <returns>The value of the parameter.</returns>
        public float GetParameter(string name)
        {
            return get_param(name);
        }

        /// <summary>
        /// Set the specified parameter to the given value. The value is only
        /// stored here; use the Flush method to hand it to FMOD.
        /// </summary>
        /// <param name="name">The path of the parameter</param>
        /// <param name="f">The value of the parameter to set</param>
        public void SetParameter(string name, float f)
        {
            // Names that are not game-controlled parameters of this event are silently ignored.
            set_param(name, f);
        }

        /// <summary>
        /// You can actually batch up setting a bunch of parameters using
        /// the SetParamter method above. When you're ready for FMOD to
        /// actually do something with all those parameters, you Flush.
        /// </summary>
        public void FlushParameters()
        {
            // Nothing is sent while not playing or out of range; values stay buffered until a
            // later flush.
            flush_params();
        }

        /// <summary>
        /// Get the number of parameters for this instance.
        /// </summary>
        public int GetParameterCount()
        {
            // Counts every parameter on the instance, including ones that SetParameter ignores.
            return get_param_count();
        }

        /// <summary>
        /// Sets the 3D attributes for this sound effect all at once.
        /// 
        /// Takes a transform and a velocity vector. Probably the most
        /// common usage of this function is to bind an instance to
        /// an animated component.
        /// </summary>
        /// <param name="t">Transform describing position & orientation</param>
        /// <param name="v">Velocity vector</param>
        public void Set3DParams(UnityEngine.Transform t, UnityEngine.Vector3 v)
        {
            set_3D_attr(t.forward, t.up, v, t.position);
        }

        /// <summary>
        /// Gets the DSP clock of this instance's channel group.
        /// </summary>
        /// <returns>The DSP clock.</returns>
        public ulong GetDSPClock()
        {
            return get_dsp_clock();
        }

        /// <summary>
        /// Sets the listener mask.
        /// 
        /// Unlike most setters, this just passes it through to the event instance.
        /// </summary>
        /// <param name="mask">Mask.</param>
        public void SetListenerMask(uint mask)
        {
            m_fmod_einst.setListenerMask(mask);
        }

        /// <summary>
        /// Returns the current time of the timeline.
        /// </summary>
        /// <returns>The current time in seconds.</returns>
        public double GetTimelineTime()
        {
            int timeline_ms;
            m_fmod_einst.getTimelinePosition(out timeline_ms);

            // Milliseconds to seconds, e.g. 1500 ms gives 1.5.
            return timeline_ms * 1E-3;
        }

        /// <summary>
        /// Returns the current time of the DSP in seconds.
        /// </summary>
        /// <returns>The DSP time.</returns>
        public double GetDSPTime()
        {
            return get_dsp_time();
        }

        public override string ToString()
        {
            // A single space keeps the path and state apart when there is no instance.
            string pref = " ";

            // Check for "virtual" status
            if(m_has_einst)
            {
                pref = (is_virtual()) ? "[VIRTUAL] " : "[REAL] ";
            }

            string name = m_fmod_path + " " + pref;

            // Without an instance, the name ends in " " followed by "[NO INSTANCE]".
            if (m_has_einst == false) return name + "[NO INSTANCE]";

            string pb_state = (isPlaying == true) ? "[PLAY]"
                            : (is_paused() == true) ? "[PAUSE]" : "[STOP]";

            return name + pb_state;
        }

        public string ToStringNoPath()
        {
            var full_str = ToString();
            // Adding one skips the slash itself; with no slash LastIndexOf gives -1, so the whole
            // string is kept.
            int last_slash = full_str.LastIndexOf('/') + 1;

            // Get rid of the fmod event path (event:/User/FeatureTesting/yep becomes yep)
            return full_str.Substring(last_slash);
        }

        // Hack: Need to find a way to AudioAssert given Conditional requirements.
        [Conditional("ENABLE_AUDIO_ASSERTIONS")]
        static void AudioAssert(bool test)
        {
        }

        /// <summary>
        /// Compiled away unless ENABLE_AUDIO_ASSERTIONS is defined, so arguments are not evaluated
        /// in other builds.
        /// </summary>
        [Conditional("ENABLE_AUDIO_ASSERTIONS")]
        static void AudioAssert(bool test, string fmt, params object[] args)
        {
        }

        /// <summary>
        /// Since Mono doesn't actually support function pointers, you can't just pass
        /// a function pointer to native code as you would in C++ or even .NET. Instead,
        /// the callback is held in a delegate with the exact signature of the function that
        /// you want to pass as a function pointer. The runtime manages passing that as a
        /// function pointer on our behalf. Since the variable is static it won't be garbage collected.
        /// 
        /// I deal with this callbacks by binding the shared memory address of the FMOD instance to the
        /// .NET managed class. When the callback occurs, we check the binding dictionary and queue the event.
        /// </summary>
        [MonoPInvokeCallback(typeof(FMOD.Studio.EVENT_CALLBACK))]
        static FMOD.RESULT cb_fmod_event_callback(FMOD.Studio.EVENT_CALLBACK_TYPE type, FMOD.Studio.EventInstance inst, IntPtr p)
        {
            // Runs on an FMOD thread, so only the locked binding lookup and locked queue are
            // touched here; instances without a binding are dropped.
            var mae = EventBindings.Get(inst);

            if (mae != null)
            {
                // The Unity update handler raises PlaybackEvent later; no managed event is invoked
                // on this thread.
                mae.m_event_queue.Enqueue(type);
            }

            return FMOD.RESULT.OK;
        }

        [MonoPInvokeCallback(typeof(FMOD.Studio.EVENT_CALLBACK))]
        static FMOD.RESULT cb_fmod_adhoc_sound_callback(FMOD.Studio.EVENT_CALLBACK_TYPE type, FMOD.Studio.EventInstance inst, IntPtr p)
        {
            IntPtr pString;
            // The user data is the GCHandle allocated in create_instance_impl; this callback is
            // only registered in ADHOC_SOUND mode.
            inst.getUserData(out pString);
            var gcHandle = GCHandle.FromIntPtr(pString);
            string ad_hoc_sound_path = gcHandle.Target as string;

            switch(type)
            {
                case FMOD.Studio.EVENT_CALLBACK_TYPE.CREATE_PROGRAMMER_SOUND:
                    // CREATESAMPLE decodes the whole file into memory, and LOOP_OFF stops the
                    // programmer sound from repeating by itself.
                    var mode = FMOD.MODE.LOOP_OFF | FMOD.MODE._2D | FMOD.MODE.CREATESAMPLE;
                    var props = (FMOD.Studio.PROGRAMMER_SOUND_PROPERTIES)Marshal.PtrToStructure(p, typeof(FMOD.Studio.PROGRAMMER_SOUND_PROPERTIES));

                    FMOD.Sound s;
                    var res = FMODUnity.RuntimeManager.LowlevelSystem.createSound (ad_hoc_sound_path, mode, out s);

                    if(res == FMOD.RESULT.OK)
                    {
                        props.sound = s.handle;
                        // -1 tells FMOD to use the sound itself rather than a subsound.
                        props.subsoundIndex = -1;
                        // The struct was copied out, so it must be written back for FMOD to see
                        // the new sound.
                        Marshal.StructureToPtr(props, p, false);
                    }
                    break;

                case FMOD.Studio.EVENT_CALLBACK_TYPE.DESTROY_PROGRAMMER_SOUND:
                    var props2 = (FMOD.Studio.PROGRAMMER_SOUND_PROPERTIES)Marshal.PtrToStructure(p, typeof(FMOD.Studio.PROGRAMMER_SOUND_PROPERTIES));

                    FMOD.Sound s2;
                    s2.handle = props2.sound;


                    // Releases the sound created for CREATE_PROGRAMMER_SOUND so it is not leaked
                    // when the instance drops it.
                    s2.release();
                    break;

                case FMOD.Studio.EVENT_CALLBACK_TYPE.DESTROYED:
                    // Freed only when the instance is destroyed, so the path stays valid for every
                    // programmer-sound callback before then.
                    gcHandle.Free();
                    break;

                default:
                    // We don't do anything for this type.
                    break;
            }
            return FMOD.RESULT.OK;
        }



        //// Implementation /////

        private static readonly FMOD.Studio.EVENT_CALLBACK m_event_callback_delegate = cb_fmod_event_callback;
        /// <summary>
        /// Static delegate fields keep the callbacks reachable so native code never calls a
        /// collected delegate.
        /// </summary>
        private static readonly FMOD.Studio.EVENT_CALLBACK m_adhoc_sound_event_callback_delegate = cb_fmod_adhoc_sound_callback;

        /// <summary>
        /// Its keys are also OR-ed together to form the callback mask, so adding an entry both
        /// subscribes and maps it.
        /// </summary>
        private static readonly Dictionary<FMOD.Studio.EVENT_CALLBACK_TYPE, PlaybackEventType> m_event_map
            = new Dictionary<FMOD.Studio.EVENT_CALLBACK_TYPE, PlaybackEventType>
            {
                { FMOD.Studio.EVENT_CALLBACK_TYPE.SOUND_PLAYED,  PlaybackEventType.STARTED },
                { FMOD.Studio.EVENT_CALLBACK_TYPE.SOUND_STOPPED, PlaybackEventType.STOPPED },
            };

        private UnityEngine.Transform m_xform = null;
        private UnityEngine.Rigidbody m_rbody = null;

        /// <summary>
        /// Negative means no distance limit; is_within_range then always reports in range.
        /// </summary>
        private float m_max_dist = -1f;

        /// <summary>
        /// A null value means never set, so the event's authored value is left untouched on start.
        /// </summary>
        private float? m_volume = null;
        private float? m_pitch = null;
        private float? m_spatial_blend = null;

        private string m_fmod_path = null;

        private CallbackMode m_callback_mode = CallbackMode.DISABLED;
        private bool m_has_einst = false; // the HasInstance flag
        private FMOD.Studio.EventInstance m_fmod_einst = new FMOD.Studio.EventInstance();
        private FMOD.Studio.EventDescription m_fmod_edesc = new FMOD.Studio.EventDescription();
        /// <summary>
        /// Maps parameter name to slot in m_params; m_idxes holds FMOD's index for each slot, and
        /// all three are null while there is no instance.
        /// </summary>
        private Dictionary<string, int> m_param_idx_map = null;
        private float[] m_params = null;
        private int[] m_idxes = null;

        private EventQueue m_event_queue = null;

        // I'm assuming that creating a handle to a sound event is so expensive that doing it with
        // the singleton won't really gain much. That said, we should try to minimized the number
        // of FMOD event handles we create.
        private class EventQueue
        {
            /// <summary>
            /// FMOD threads enqueue and the Unity update thread dequeues, so every access is
            /// serialized on this lock.
            /// </summary>
            private readonly object m_lock = new object();
            private Queue<FMOD.Studio.EVENT_CALLBACK_TYPE> m_queue = new Queue<FMOD.Studio.EVENT_CALLBACK_TYPE>();

            public EventQueue()
            {

            }

            public void Enqueue(FMOD.Studio.EVENT_CALLBACK_TYPE e)
            {
                lock (m_lock)
                {
                    m_queue.Enqueue(e);
                }
            }

            public FMOD.Studio.EVENT_CALLBACK_TYPE? Dequeue()
            {
                FMOD.Studio.EVENT_CALLBACK_TYPE? e = default(FMOD.Studio.EVENT_CALLBACK_TYPE?);
                // An unlocked Count check lets the common empty case return without locking; the
                // count is checked again under the lock.
                if (m_queue.Count > 0)
                {
                    lock (m_lock)
                    {
                        if (m_queue.Count > 0)
                        {
                            e = m_queue.Dequeue();
                        }
                    }
                }

                return e;
            }

            public void Clear()
            {
                lock (m_lock)
                {
                    m_queue.Clear();
                }
            }
        }

        /// <summary>
        /// Maps native instance handles back to their wrapper so the static callback can find its
        /// queue; shared by all instances.
        /// </summary>
        private static class EventBindings
        {
            static readonly object m_lock = new object();
            static readonly Dictionary<FMOD.Studio.EventInstance, DORNEMEXAudioEvent> m_bindings =
                new Dictionary<FMOD.Studio.EventInstance, DORNEMEXAudioEvent>();

            public static bool Add(FMOD.Studio.EventInstance ei, DORNEMEXAudioEvent mae)
            {
                bool success = false;

                lock (m_lock)
                {
                    // A duplicate handle is rejected, not overwritten, and Add then returns false.
                    if (m_bindings.ContainsKey(ei) == false) 
                    {
                        m_bindings.Add(ei, mae);
                        success = true;
                    }
                }

                return success;
            }

            public static bool Remove(FMOD.Studio.EventInstance ei)
            {
                bool success = false;

                lock (m_lock)
                {
                    if (m_bindings.ContainsKey(ei))
                    {
                        m_bindings.Remove(ei);
                        
                        success = true;
                    }
                }

                return success;
            }

            public static bool ContainsKey(FMOD.Studio.EventInstance ei)
            {
                bool b = false;
                lock(m_lock)
                {
                    b = m_bindings.ContainsKey(ei);
                }

                return b;
            }

            public static DORNEMEXAudioEvent Get(FMOD.Studio.EventInstance ei)
            {
                DORNEMEXAudioEvent mae = null;
                lock (m_lock)
                {
                    if(m_bindings.ContainsKey(ei))
                    {
                        mae = m_bindings[ei];
                    }
                }

                return mae;
            }
        }

        private void play(bool force_start)
        {
            bool paused;
            // Unpause first so a paused event resumes even when start is skipped below.
            m_fmod_einst.getPaused(out paused);

            if (paused == true)
            {
                m_fmod_einst.setPaused(false);
            }

            bool is_within_dist = is_within_range();

            if (is_within_dist == true)
            {
                bool is_playing = isPlaying;

                // Without force_start an instance already playing is left alone; Restart starts it
                // again regardless.
                if (is_playing == false || force_start == true)
                {
                    var result = m_fmod_einst.start();

                    if (result == FMOD.RESULT.OK)
                    {
                        // Stored volume, pitch and spatial blend need a started instance, so they
                        // are applied only after a successful start.
                        maybe_apply_parameters();
                    }
                }
            }
            else
            {
                // Out of range for every listener, the event is stopped instead of started, even
                // when already playing.
                Stop(); // Make sure this is stopped.
            }
        }

        private void create_instance_impl(string fmod_path, CallbackMode cb_mode, string sound_path)
        {
            // Our shim kills off sounds when the application closes. Adding a ref here 
            // seems less risky for the SFX system, even though it will kill all sounds on 
            // play stop.
            var msg_relay = Globals.MessageRelay.Instance;
            // Subscribed on every create; destroy_instance_impl unsubscribes once.
            msg_relay.e_OnApplicationQuit += cb_cleanup_on_app_quit;

            m_fmod_einst = FMODUnity.RuntimeManager.CreateInstance(fmod_path);
            m_fmod_einst.getDescription(out m_fmod_edesc);

            m_has_einst = true;

            var res = m_fmod_edesc.getMaximumDistance(out m_max_dist);

            if (res == FMOD.RESULT.OK)
            {
                // A max distance of zero, or ad-hoc mode, disables range culling.
                if (UnityEngine.Mathf.Approximately(m_max_dist, 0f) || cb_mode == CallbackMode.ADHOC_SOUND)
                {
                    m_max_dist = -1f; // make sure we are always in range
                }
            }

            int param_count = 0;
            m_fmod_edesc.getParameterCount(out param_count);
            // create param index map
            int num_whole_times = 0;
            // First pass only counts game-controlled parameters so the arrays can be sized
            // exactly.
            for (int i = 0; i < param_count; ++i)
            {
                FMOD.Studio.PARAMETER_DESCRIPTION parDesc;
                res = m_fmod_edesc.getParameterByIndex(i, out parDesc);
                if (res != FMOD.RESULT.OK)
                    continue;
                // only include game-controlled parameters
                if (parDesc.type == FMOD.Studio.PARAMETER_TYPE.GAME_CONTROLLED)
                {
                    ++num_whole_times;
                }
            }
            m_params = new float[num_whole_times];
            m_idxes = new int[num_whole_times];

            m_param_idx_map = new Dictionary<string, int>(num_whole_times);
            int widx = 0;
            for (int i = 0; i < param_count; ++i)
            {
                FMOD.Studio.PARAMETER_DESCRIPTION parDesc;
                res = m_fmod_edesc.getParameterByIndex(i, out parDesc);
                if (res != FMOD.RESULT.OK)
                    continue;
                // only include game-controlled parameters
                if (parDesc.type == FMOD.Studio.PARAMETER_TYPE.GAME_CONTROLLED)
                {
                    // A slot number is stored, not the FMOD index; e.g. with parameters [auto,
                    // game, game], "game" names map to slots 0 and 1, and m_idxes becomes [1, 2].
                    m_param_idx_map.Add(parDesc.name, widx);
                    m_idxes[widx] = i;
                    ++widx;
                }
            }

            // The value is in seconds and is passed as the SCHEDULE_LOOKAHEAD property.
            const float LOOKAHEAD_TIME_IN_SECONDS = 3072.0f;

            m_fmod_einst.setProperty(FMOD.Studio.EVENT_PROPERTY.SCHEDULE_LOOKAHEAD,
                                     LOOKAHEAD_TIME_IN_SECONDS); // Haven't figured out what various lookahead times or delays do in the FMOD Studio UI, have to do it in code

            m_callback_mode = cb_mode;
            if (m_callback_mode == CallbackMode.PLAYBACK_EVENTS)
            {
                // The queue is reused if this object already made an instance, so callbacks keep
                // one target.
                if (m_event_queue == null) m_event_queue = new EventQueue(); // very unlikely to throw away.

                FMOD.Studio.EVENT_CALLBACK_TYPE et = 0;
                foreach (var key in m_event_map.Keys)
                {
                    et |= key;
                }
                m_fmod_einst.setCallback(m_event_callback_delegate, et);
                var added = EventBindings.Add(m_fmod_einst, this);
                // Binding a handle twice trips this assertion; the instance is new, so it should
                // not already be bound.
                Assert.IsTrue(added, "It failed to add"); // is new event.
                // if that fails, chances are quit playback callback will go unhandled.
                msg_relay.e_OnUpdate += cb_dequeue_events;
            }
            else if(m_callback_mode == CallbackMode.ADHOC_SOUND)
            {
                var types = FMOD.Studio.EVENT_CALLBACK_TYPE.DESTROYED |
                            FMOD.Studio.EVENT_CALLBACK_TYPE.DESTROY_PROGRAMMER_SOUND |
                            FMOD.Studio.EVENT_CALLBACK_TYPE.CREATE_PROGRAMMER_SOUND;

                m_fmod_einst.setCallback(m_adhoc_sound_event_callback_delegate, types);

                // Don't put in GC collection.
                GCHandle pString = GCHandle.Alloc(sound_path, GCHandleType.Pinned);
                m_fmod_einst.setUserData(GCHandle.ToIntPtr(pString));
            }

            // Non-2D events start at the world origin facing forward until a position is set.
            if (is_2D() == false)
            {
                set_3D_attr(UnityEngine.Vector3.forward, UnityEngine.Vector3.up, UnityEngine.Vector3.zero, UnityEngine.Vector3.zero);
            }

            m_fmod_path = fmod_path;
        }

        private void destroy_instance_impl()
        {
            // A second call without a new instance does nothing.
            if (m_has_einst == false) return;

            Stop(); // Make sure this is really stopped..

            if(m_callback_mode == CallbackMode.PLAYBACK_EVENTS)
            {
                // Unbind before release so a late callback cannot queue into this object.
                EventBindings.Remove(m_fmod_einst);

                if (m_event_queue != null)
                {
                    m_event_queue.Clear();
                }

                // The relay may already be gone during shutdown, so it is only touched while it
                // exists.
                if (Globals.MessageRelay.isInstantiated == true)
                {
                    Globals.MessageRelay.Instance.e_OnUpdate -= cb_dequeue_events;
                }
            }

            m_fmod_einst.release();
            m_has_einst = false;
            m_param_idx_map = null; // free up memory for list
            m_params = null;
            m_idxes = null;

            // cleanup on app quit
            if(Globals.MessageRelay.isInstantiated == true)
            {
                Globals.MessageRelay.Instance.e_OnApplicationQuit -= cb_cleanup_on_app_quit;
            }
        }

        private void maybe_apply_parameters()
        {
            // Goes through the property setters, which apply values only while isPlaying is true.
            if (m_volume.HasValue == true)
                volume = m_volume.Value;
            if (m_pitch.HasValue == true)
                pitch = m_pitch.Value;
            if (m_spatial_blend.HasValue == true)
                spatialBlend = m_spatial_blend.Value;
        }

        private void cb_cleanup_on_app_quit()
        {
            if (m_has_einst)
            {
                // Unlike destroy_instance_impl, m_has_einst stays true, the update handler is not
                // removed, and the ad-hoc handle is left to the DESTROYED callback.
                EventBindings.Remove(m_fmod_einst);
                m_fmod_einst.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                m_fmod_einst.release();
            }
        }

        private void cb_dequeue_events()
        {
            // Only one event per update is taken, so a burst of callbacks is spread over several
            // frames.
            FMOD.Studio.EVENT_CALLBACK_TYPE? e = m_event_queue.Dequeue();

            if (e.HasValue == false) return;

            // Callback types without a mapping are dropped.
            if (m_event_map.ContainsKey(e.Value) == false) return;

            if (PlaybackEvent != null)
            {
                PlaybackEvent(m_event_map[e.Value]);
            }
        }

        [Conditional("VERBOSE")]
        private void handle_fmod_result(FMOD.RESULT r, string message)
        {
            if (r != FMOD.RESULT.OK) return;
        }

        private bool is_paused()
        {
            bool paused = false;
            var result = m_fmod_einst.getPaused(out paused);
            return paused;
        }

        private bool is_playing()
        {
            if (is_paused())
                return false;

            FMOD.Studio.PLAYBACK_STATE pb_st = get_fmod_playback_state();

            // Default to "is playing" unless the stop state was achieved. Unity uses curr_state == "not stopped", FMOD
            // uses "is playing" == false.
            return (pb_st != FMOD.Studio.PLAYBACK_STATE.STOPPED);
        }

        private static FMOD.Studio.EventDescription get_evt_desc(string fmod_path)
        {
            return FMODUnity.RuntimeManager.GetEventDescription(fmod_path);
        }

        private static FMOD.Studio.USER_PROPERTY get_evt_prop(FMOD.Studio.EventDescription d, string name)
        {
            FMOD.Studio.USER_PROPERTY prop;
            d.getUserProperty(name, out prop);

            return prop;
        }

        private bool is_within_range()
        {
            FMOD.RESULT r;
            // Copied so a live-update refresh below does not change the value cached at creation.
            float _max_dist = m_max_dist;

            bool is3D;
            r = m_fmod_edesc.is3D(out is3D);

            if(is3D == false)
            {
                return true;
            }

            // Live update lets the authored max distance change at run time, so it is read again
            // on every check.
            if (FMODUnity.RuntimeManager.LiveUpdateIsEnabled())
            {
                m_fmod_edesc.getMaximumDistance(out _max_dist);

                if (UnityEngine.Mathf.Approximately(_max_dist, 0f))
                {
                    _max_dist = -1f;
                }
            }

            if(_max_dist < 0)
            {
                return true;
            }

            // We need some way to deal with the really weird bug where the sound stops playing
            // but in the wrong way where all the buffered audio is still played out. This always
            // happens the first stop after the stop/play cycle occurs for the first time in a 
            // session.
            // 
            // The worst part is, this doesn't seem to happen on a built executable, only in editor.

            UnityEngine.Vector3 axform;
            // An attached transform is used because the instance's 3D attributes may lag behind
            // it.
            if (m_xform != null)
            {
                axform = m_xform.position;
            }
            else
            {
                FMOD.ATTRIBUTES_3D attrs = new FMOD.ATTRIBUTES_3D();
                r = m_fmod_einst.get3DAttributes(out attrs);

                axform = new UnityEngine.Vector3(attrs.position.x, attrs.position.y, attrs.position.z);
            }

            // Compares squared lengths to avoid a square root; e.g. max distance 20 gives 400.
            var sqrDistance = _max_dist * _max_dist;

            FMOD.Studio.System sys = FMODUnity.RuntimeManager.StudioSystem;
            int num_listeners = 0;
            r = sys.getNumListeners(out num_listeners);

            for (int i = 0; i < num_listeners; ++i)
            {
                FMOD.ATTRIBUTES_3D listener = new FMOD.ATTRIBUTES_3D();
                r = sys.getListenerAttributes(i, out listener);

                var xform = new UnityEngine.Vector3(listener.position.x, listener.position.y, listener.position.z);
                // One listener in range is enough; the comparison is strict, so exactly at max
                // distance is out of range.
                if ((axform - xform).sqrMagnitude < sqrDistance) return true;
            }

            // Also reached when there are no listeners.
            return false;
        }

        private bool is_virtual()
        {
            bool is_virtual;
            FMOD.RESULT res = m_fmod_einst.isVirtual(out is_virtual);

            return is_virtual;
        }

        private float get_param(string param)
        {
            float value;
            float final_value;
            var result = m_fmod_einst.getParameterValue(param, out value, out final_value);

            // Returns the value set by the game, not the final value after automation and
            // modulation.
            return value;
        }

        private int get_param_count()
        {
            int count = 0;
            m_fmod_einst.getParameterCount(out count);

            return count;
        }

        private void set_param_by_idx(int idx, float value)
        {
            var result = m_fmod_einst.setParameterValueByIndex(idx, value);
        }

        private void set_param(string param, float value)
        {
            string idx = param;
            if (m_param_idx_map.ContainsKey(idx))
            {
                int i = m_param_idx_map[idx];
                // Only the buffer changes here; FMOD sees the value after flush_params.
                m_params[i] = value;
            }
        }

        private void flush_params()
        {
            if (isPlaying && is_within_range())
            {
                int n = m_params.Length;
                if (n > 0)
                {
                    // Sends all buffered slots at once, including ones never set, which still hold
                    // 0.
                    var result = m_fmod_einst.setParameterValuesByIndices(m_idxes, m_params, n);
                }
            }
        }

        private void set_volumef(float v)
        {
            var result = m_fmod_einst.setVolume(v);
        }

        private float get_volumef()
        {
            float final_v = 0.0f;
            float v = 0.0f;
            var result = m_fmod_einst.getVolume(out v, out final_v);

            // Returns the set volume, not the final volume after the mixer.
            return v;
        }

        private void set_pitchf(float p)
        {
            var result = m_fmod_einst.setPitch(p);
        }

        private float get_pitchf()
        {
            float final_pitch = 1.0f;
            float pitch = 1.0f;
            var result = m_fmod_einst.getPitch(out pitch, out final_pitch);

            return pitch;
        }

        private void set_3D_attr(UnityEngine.Vector3 forward, UnityEngine.Vector3 up, UnityEngine.Vector3 velocity, UnityEngine.Vector3 position)
        {
            var einst = m_fmod_einst;

            FMOD.ATTRIBUTES_3D attr = new FMOD.ATTRIBUTES_3D()
            {
                forward = FMODUnity.RuntimeUtils.ToFMODVector(forward),
                up = FMODUnity.RuntimeUtils.ToFMODVector(up),
                velocity = FMODUnity.RuntimeUtils.ToFMODVector(velocity),
                position = FMODUnity.RuntimeUtils.ToFMODVector(position)
            };

            var result = einst.set3DAttributes(attr);
        }
        
        private ulong get_dsp_clock()
        {
            FMOD.Studio.EventInstance einst = m_fmod_einst;
            var cg = get_channel_group(einst);

            ulong parent_dsp, dsp;
            FMOD.RESULT res = cg.getDSPClock(out dsp, out parent_dsp);

            return dsp;
        }

        private double get_dsp_time()
        {
            int sampleRate;
            FMOD.SPEAKERMODE sp_mode;
            int rawSpeakers;

            var res = FMODUnity.RuntimeManager.LowlevelSystem.getSoftwareFormat(out sampleRate, out sp_mode, out rawSpeakers);

            var dsp_time = get_dsp_clock();

            // Clock samples over the mixer rate, e.g. 96000 samples at 48000 Hz is 2.0 seconds.
            return (double)dsp_time / (double)sampleRate;
        }

        private void set_3D_level(float l)
        {
            var einst = m_fmod_einst;

            var chgrp = get_channel_group(einst);
            var result = chgrp.set3DLevel(l);
        }

        private float get_3D_level()
        {
            var einst = m_fmod_einst;

            float f0;
            var chgrp = get_channel_group(einst);
            var result = chgrp.get3DLevel(out f0);

            return f0;
        }

        /// <summary>
        /// For some silly reason, 3d attribute functions exist on the
        /// ChannelGroup class, but the volume functions exist either
        /// on the Channel or ChannelGroup, none of which are accessible
        /// from an eventInstance, so here we are.
        /// </summary>
        /// <returns><c>true</c> if the event plays in 2D; otherwise, <c>false</c>.</returns>
        private bool is_2D()
        {
            var einst = m_fmod_einst;
            var chgrp = get_channel_group(einst);
            var mode = get_playback_mode(chgrp);
            // True only if the channel group mode has the _2D bit set.
            return mode_has_flag(mode, FMOD.MODE._2D);
        }

        private static bool mode_has_flag(FMOD.MODE m, FMOD.MODE flag)
        {
            // Every bit in flag must be set, not just one of them.
            return (m & flag) == flag;
        }

        private static FMOD.MODE get_playback_mode(FMOD.ChannelGroup cg)
        {
            FMOD.MODE m;
            cg.getMode(out m);

            return m;
        }

        private static FMOD.ChannelGroup get_channel_group(FMOD.Studio.EventInstance ei)
        {
            FMOD.ChannelGroup cg;
            ei.getChannelGroup(out cg);
            return cg;
        }

        private static string get_path(FMOD.Studio.EventDescription edesc)
        {
            string path;
            edesc.getPath(out path);

            return path;
        }

        private static Func<T> get_prop_func<T>(FMOD.Studio.USER_PROPERTY p)
        {
            var t0 = typeof(T);

            if (t0 == typeof(string))
            {
                // Each boxing round-trip works only when T is exactly the type checked, so no
                // conversion happens.
                return () => (T)(object)p.stringValue();
            }
            else if (t0 == typeof(int))
            {
                return () => (T)(object)p.intValue();
            }
            else if (t0 == typeof(float))
            {
                return () => (T)(object)p.floatValue();
            }
            else if (t0 == typeof(bool))
            {
                return () => (T)(object)p.boolValue();
            }
            else
            {
                // fail
                return null;
            }
        }
    }
}
