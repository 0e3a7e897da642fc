/*
 * Central audio hub on FMOD's Unity integration: a persistent singleton whose Awake loads the main
 * banks and then builds static helpers for mixers, race-day sounds, music, jingles and the spotter
 * from its inspector data. Static methods turn enum values into FMOD event paths by array index,
 * play one-shots or restartable UI loops, and load or unload bank groups. Each logical bank is
 * handled as three FMOD banks: name, name.assets and name.streams. Race-day banks are chosen by
 * the current league and remembered in a static array so they can be released later, including on
 * quit and destroy. Update drives a per-frame ramp system that feeds progress values from 0 to 1
 * to callbacks, and mutes reverb mixers while paused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DORNEMEX.AudioSystem.SerializableTypes;
using FMOD;
using FMOD.Studio;
using FMODUnity;
using DORNEMEX.Globals;
using DORNEMEX.Types;
using UnityEngine;
using Application = UnityEngine.Application;
using Random = UnityEngine.Random;
using Time = UnityEngine.Time;

namespace DORNEMEX.AudioSystem
{
   // Singleton class that holds all the banks, samples, and what-not.
   //
   public sealed class DORNEMEXAudio : MonoPersistentSingleton<DORNEMEXAudio>
   {
      //---------------------------- Statics ------------------------------

      public static DORNEMEXMusicPlayer musicPlayer { get { return m_music_player; } }
      public static DORNEMEXMixerManager mixerManager { get { return m_mixers; } }
      public static DORNEMEXRaceDayAudio raceDayAudio { get { return m_raceday_audio; } }
      /// <summary>
      /// jinglePlayer and spotterPlayer, like musicPlayer, stay null when Awake returns early
      /// outside game-project run mode; the mixer and race-day accessors are set before that check.
      /// </summary>
      public static DORNEMEXJinglePlayer jinglePlayer { get { return m_jingle_player; } }
      public static DORNEMEXSpotterPlayer spotterPlayer { get { return m_spotter_player; } }


      /// <summary>
      /// The enum value is used directly as an index into UISounds, so the inspector array must
      /// follow UISound's order; OnValidate keeps its length at UISound.COUNT.
      /// </summary>
      public static void PlayUISound (UISound s)
      {
         var idx = (int)s;
         var fmod_path = Instance.UISounds [idx].FMOD_Event;
         PlayOneshot (fmod_path);
      }
      
      public static void PlayOneshot (string fmod_path)
      {
         RuntimeManager.PlayOneShot (fmod_path);
      }

      public static void PlayOneshotAttached (string fmod_path, GameObject go)
      {
         RuntimeManager.PlayOneShotAttached (fmod_path, go);
      }

      public static void PlayOneshotAtLocation (string fmod_path, Vector3 location)
      {
         RuntimeManager.PlayOneShot (fmod_path, location);
      }
      
      /// <summary>
      /// Starts the loop for this slot from the beginning: an instance already playing is stopped
      /// and destroyed and a new one created, so a second call restarts the sound rather than
      /// layering it. One DORNEMEXAudioEvent per UILoop value is kept in m_ui_loop_events, indexed
      /// like UILoops.
      /// </summary>
      public static void PlayUILoop (UILoop l)
      {
         var idx = (int)l;

         var fmod_path = Instance.UILoops [idx].FMOD_Event;

         var ui_event = m_ui_loop_events [idx];
         if (null != ui_event && ui_event.HasInstance)
         {
            ui_event.Stop ();
            ui_event.DestroyInstance ();
         }
         else
         {
            // Reached on first use of the slot, and also when the existing event has no instance,
            // in which case the old wrapper object is replaced.
            ui_event = new DORNEMEXAudioEvent ();
            m_ui_loop_events [idx] = ui_event;
         }

         // Callbacks are disabled for UI loops; the instance lives until StopUILoop or the next
         // PlayUILoop for the same slot.
         ui_event.CreateInstance (fmod_path, DORNEMEXAudioEvent.CallbackMode.DISABLED);
         ui_event.Play ();
      }

      /// <summary>
      /// Does nothing if the loop was never played or is already stopped; the wrapper stays in its
      /// slot for reuse by PlayUILoop.
      /// </summary>
      public static void StopUILoop (UILoop l)
      {
         var idx = (int)l;
         var ui_event = m_ui_loop_events [idx];
         if (null == ui_event) return;
         if (ui_event.HasInstance)
         {
            ui_event.Stop ();
            ui_event.DestroyInstance ();
         }
      }


      /// <summary>
      /// Coroutine: queues loads for the current league's race-day banks plus the current spotter's
      /// bank, then yields each frame until FMOD reports no bank still loading. The loaded list is
      /// remembered so the unload methods and unload_all release the same set.
      /// </summary>
      public static IEnumerator LoadRacedayBanks ()
      {
         var t0 = Time.realtimeSinceStartup;

         // The league's enum value indexes RacedayBanks, so its entries must follow LeagueType
         // order.
         var league_idx = (int)InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo ().leagueType;
         m_loaded_raceday_banks = Instance.RacedayBanks [league_idx].Banks;
         Array.ForEach (m_loaded_raceday_banks, load_banks);
         load_banks (spotterPlayer.GetBankForCurrentSpotter ());
         
         yield return wait_for_banks ();
      }

      /// <summary>
      /// Frees only sample data, leaving the banks themselves loaded; Array.ForEach throws on a
      /// null array, so this must follow LoadRacedayBanks.
      /// </summary>
      public static void UnloadRacedaySamples ()
      {
         Array.ForEach (m_loaded_raceday_banks, unload_samples);
         unload_samples (spotterPlayer.GetBankForCurrentSpotter ());
      }
      
      /// <summary>
      /// Fully unloads the league set and spotter bank, and likewise needs LoadRacedayBanks to have
      /// run first; clearing m_loaded_raceday_banks afterwards tells unload_all there is no
      /// race-day set left to release.
      /// </summary>
      public static void UnloadRacedayBanks ()
      {
         Array.ForEach (m_loaded_raceday_banks, unload_banks);
         unload_banks (spotterPlayer.GetBankForCurrentSpotter ());
         m_loaded_raceday_banks = null;
      }

      /// <summary>
      /// Only ERR_EVENT_NOTFOUND counts as absent; any other result from lookupID, successful or
      /// not, returns true.
      /// </summary>
      public static bool EventExists (string event_path)
      {
         Guid id;
         return RESULT.ERR_EVENT_NOTFOUND != RuntimeManager.StudioSystem.lookupID (event_path, out id);
      }

      public static void SetListenerCount (int cnt)
      {
         RuntimeManager.StudioSystem.setNumListeners (cnt);
      }


      /// <summary>
      /// Public entry to the three-bank load scheme of load_banks; like it, this does nothing
      /// outside game-project run mode. Pair it with WaitForLoadsToComplete when the caller must
      /// wait for the load.
      /// </summary>
      public static void LoadBank (string bank_name)
      {
         load_banks (bank_name);
      }
      
      public static void UnloadBank (string bank_name)
      {
         unload_banks (bank_name);
      }

      /// <summary>
      /// Returns the same polling enumerator LoadRacedayBanks uses, which ends once no bank is
      /// loading; the caller runs it as a coroutine.
      /// </summary>
      public static IEnumerator WaitForLoadsToComplete ()
      {
         return wait_for_banks ();
      }


      public static string GetMovieEventPath ()
      {
         return Instance.MovieSound.FMOD_Event;
      }



      
      //------------------------ INTERNALS ------------------------------


      // If COMMAND_QUEUE_SIZE needs to be increased then the initial capacity of the internal command queue
      // must be increased which is allocated in FMOD.Studio.System::create.  This has the downside of increasing
      // memory but removing the possibility of system stalls due to memory allocation.
      public const int FMOD_COMMAND_QUEUE_SIZE = 512 * 3072;    //  1,572,864 bytes
      
      // Volume threshold below which FMOD treats a sound as virtual.
      public const float FMOD_VIRTUAL_VOL = 1.0e-3f;
      //
      // fwiw:
      public const float IMMEDIATE   =  0f;
      public const float SLOW_RAMP   =  4.5f;
      public const float FAST_RAMP   =  2f;

      //
      //  Internal buses (useful for control and monitoring)
      //
      static DORNEMEXMixerManager m_mixers;

      /// <summary>
      /// Mixers is read by position in Awake, so element i configures the bus and default volume
      /// for (Mixer)i.
      /// </summary>
      [Header ("Mixers")]
      [SerializeField, NamedArray(typeof(Mixer))] MixerInfo[] Mixers = new MixerInfo[(int)Mixer.COUNT];

      //------ Music ---------
      [Header("Music")]
      [SerializeField, FMODUnity.BankRef] private string MusicBank;
      [SerializeField, FMODUnity.EventRef] private string MusicSnapshot;
      static DORNEMEXMusicPlayer m_music_player = null;

      //------- Sample Banks -------
      [Header ("UI Sounds")]
      [SerializeField, NamedArray(typeof(UISound))] FMOD_EventWrapper[] UISounds = new FMOD_EventWrapper[(int)UISound.COUNT];
      /// <summary>
      /// m_ui_loop_events is sized from this array's length in Awake, one runtime event per entry.
      /// </summary>
      [SerializeField, NamedArray (typeof(UILoop))] FMOD_EventWrapper[] UILoops = new FMOD_EventWrapper[(int)UILoop.COUNT];
      
      [Header ("Raceday")]
      [SerializeField] EngineSoundSet EngineSounds = new EngineSoundSet();
      [SerializeField] TransmissionSoundSet TransmissionSounds = new TransmissionSoundSet();
      [SerializeField] SurfaceSoundSet SurfaceSounds = new SurfaceSoundSet();
      static DORNEMEXRaceDayAudio m_raceday_audio;

      [Header ("Movies")]
      [SerializeField] FMOD_EventWrapper MovieSound = new FMOD_EventWrapper();
      
      
      //------ Jingles -------
      [SerializeField] private JingleSoundSet Jingles;
      static DORNEMEXJinglePlayer m_jingle_player;


      //------ Misc Sounds --------
      [SerializeField] private MiscSoundSet MiscSounds;

      //------ Raceday Samples -------
      [Header ("Banks")]
      [SerializeField, FMODUnity.BankRef] private List<string> MainBanks;
      /// <summary>
      /// OnValidate keeps this at one LeagueBanks entry per LeagueType.
      /// </summary>
      [SerializeField, NamedArray (typeof(LeagueType))] LeagueBanks[] RacedayBanks = new LeagueBanks [(int)LeagueType.COUNT];
      //
      [SerializeField] List<SpotterBankInfo> SpotterBanks;
      /// <summary>
      /// Index into SpotterBanks of the bank validate_spotter_banks keeps as default; serialized so
      /// the choice survives between validations, but hidden from the inspector.
      /// </summary>
      [SerializeField, HideInInspector] int m_spotter_bank_default_index;
      static DORNEMEXSpotterPlayer m_spotter_player;

      /// <summary>
      /// Null except between LoadRacedayBanks and UnloadRacedayBanks; unload_all uses that to
      /// decide whether race-day banks need releasing.
      /// </summary>
      static string[] m_loaded_raceday_banks;
      
      //------ UI Loops -----------
      static DORNEMEXAudioEvent[] m_ui_loop_events;


      // Asset extensions 
      const string ASSETS_EXT = ".assets";
      /// <summary>
      /// Suffixes for the two companion banks that load_banks and unload_banks handle alongside
      /// each base bank name.
      /// </summary>
      const string STREAM_EXT = ".streams";

      protected override void Awake ()
      {
         // Runs first so the singleton Instance is usable, since load_main_banks reads MainBanks
         // through it.
         base.Awake ();

         load_main_banks ();

         // Slots start null; PlayUILoop fills them on demand.
         m_ui_loop_events = new DORNEMEXAudioEvent[UILoops.Length];

         //--------
         // Mixer setup
         var mixer_to_fmod_path = new LiteDictionary<Mixer, string> ();
         var mixer_to_default_vol = new List<DORNEMEXMixerManager.VolumeInfo> ();
         // Builds the bus path and default volume tables by position, e.g. Mixers[0] becomes the
         // entry for (Mixer)0.
         for (int i = 0; i < Mixers.Length; ++i)
         {
            mixer_to_fmod_path.Add ((Mixer)i, Mixers[i].FMOD_Bus);
            mixer_to_default_vol.Add (new DORNEMEXMixerManager.VolumeInfo((Mixer)i, Mixers[i].default_volume));
         }
         m_mixers = new DORNEMEXMixerManager (mixer_to_fmod_path, mixer_to_default_vol);


         // Mixers and race-day audio are created in every run mode; everything after the run-mode
         // check below exists only in the game project.
         m_raceday_audio = new DORNEMEXRaceDayAudio (EngineSounds, MiscSounds, SurfaceSounds, TransmissionSounds);


         if (!AppManager.AppRunModeIsGameProject ()) return;

         //------------
         // MUSIC setup
         //------------
         var music = get_event_paths_from_bank (MusicBank);
         // getBank finds only loaded banks, so the music list comes from whatever is loaded by
         // now; get_event_paths_from_bank returns an empty list if the lookup fails.
         m_music_player = new DORNEMEXMusicPlayer (music, MusicSnapshot);

         //-------------
         // JINGLES setup
         //-------------
         var jingles = new List<JingleInfo> ();
         
         // special case for no jingle
         for (int i = 0; i < (int)JingleCategory.COUNT; ++i)
         {
            var cat = (JingleCategory)i;
            
            // None gets a synthetic entry with a null event and "None" as both id and display
            // name; its slot in JingleCategories is never read.
            if (cat == JingleCategory.None)
            {
               var none = JingleCategory.None.ToString ();
               var info = new JingleInfo
               {
                  category = JingleCategory.None,
                  displayName = none,
                  FMOD_Event = null,
                  id = none
               };
               jingles.Add (info);
               continue;
            }
            
            // JingleCategories is indexed by the category's enum value, so it needs an element at
            // every index below COUNT, None's included. Each JingleInfo from the inspector data is
            // updated in place with its category, id and display name.
            var category_infos = Jingles.JingleCategories [i].JingleInfos;
            foreach (var info in category_infos)
            {
               info.category = cat;
               // The id is the text after the last '/', e.g. "event:/Jingles/Win" gives "Win"; a
               // path with no '/' gives LastIndexOf -1, so the whole path is kept.
               info.id = info.FMOD_Event.Substring (info.FMOD_Event.LastIndexOf('/')+1);
               if (string.IsNullOrEmpty (info.displayName))
               {
                  info.displayName = info.id;
               }
               jingles.Add (info);
            }
         }
         
         // get FMOD Snapshot path
         var snapshot = Jingles.JingleSnapshot;
         m_jingle_player = new DORNEMEXJinglePlayer (jingles, snapshot);

         //--------------
         // SPOTTER setup
         //--------------
         m_spotter_player = new DORNEMEXSpotterPlayer (SpotterBanks);

         // Phrase verification runs only in the editor, not in builds.
         if (Application.isEditor)
         {
            m_spotter_player.VerifySpotterPhrases ();
         }
      }

      void Update ()
      {
         // Ramps advance here once per frame, before the pause check.
         DORNEMEXAudio.RampRunner.UpdateRamps ();

         var pc = DORNEMEXPauseController.TryGlobal ();
         if (null != pc)
         {
            // Called every frame with the current pause state, so reverb mixers are muted while
            // paused and unmuted once play resumes; frames without a pause controller leave the
            // mixers as they are.
            mixerManager.MuteMixersWithReverb (pc.IsPaused());
         }
      }

      /// <summary>
      /// Editor-time repair of inspector data: fixed-size arrays whose length no longer matches
      /// their enum's COUNT are replaced with new empty arrays, dropping their old entries, and
      /// invalid sound sets are reset to defaults.
      /// </summary>
      void OnValidate ()
      {
         if (UISounds.Length != (int)UISound.COUNT)
         {
            UISounds = new FMOD_EventWrapper[(int)UISound.COUNT];
         }

         if (Mixers.Length != (int)Mixer.COUNT)
         {
            Mixers = new MixerInfo [(int)Mixer.COUNT];
         }

         // surface sound parameters
         if (!SurfaceSounds.is_valid ())
         {
            SurfaceSounds = new SurfaceSoundSet ();
         }

         // engine sound parameters
         if (!EngineSounds.is_valid())
         {
            EngineSounds = new EngineSoundSet ();
         }

         // transmission sound parameters
         if (!TransmissionSounds.is_valid ())
         {
            TransmissionSounds = new TransmissionSoundSet ();
         }
         
         if (RacedayBanks.Length != (int)LeagueType.COUNT)
         {
            RacedayBanks = new LeagueBanks [(int)LeagueType.COUNT];
         }
         
         // Runs last, so spotter default flags are normalised each time the inspector data
         // changes.
         validate_spotter_banks ();
      }
      
      /// <summary>
      /// On quit only sample data is released; OnDestroy later unloads the banks themselves.
      /// </summary>
      void OnApplicationQuit ()
      {
         unload_all (AssetType.SAMPLES);
      }

      protected override void OnDestroy ()
      {
         unload_all (AssetType.BANKS);
         base.OnDestroy ();
      }

      /// <summary>
      /// Collects the path of every event in a loaded bank; failed FMOD calls are skipped, so the
      /// result may be partial or empty but is never null.
      /// </summary>
      static List<string> get_event_paths_from_bank (string bank_name)
      {
         var event_paths = new List<string> ();
         
         Bank music_bank;
         var result = RuntimeManager.StudioSystem.getBank (bank_name, out music_bank);
         if (RESULT.OK == result)
         {
            EventDescription[] event_list;
            result = music_bank.getEventList (out event_list);
            if (RESULT.OK == result)
            {
               for (int i = 0; i < event_list.Length; ++i)
               {
                  string path;
                  result = event_list [i].getPath (out path);
                  if (RESULT.OK == result)
                  {
                     event_paths.Add (path);
                  }
               }
            }
         }

         return event_paths;
      }



      static void load_banks (string bank_name)
      {
         if (!AppManager.AppRunModeIsGameProject ()) return;

         // The .assets bank and the base bank are loaded together with their sample data; the
         // .streams bank is loaded without it.
         RuntimeManager.LoadBank (bank_name + ASSETS_EXT, true);
         RuntimeManager.LoadBank (bank_name + STREAM_EXT);
         RuntimeManager.LoadBank (bank_name, true);

         // fmod is kinda 'on its own' by default, but we want to be deterministic...
         RuntimeManager.StudioSystem.flushCommands ();
      }
      
      /// <summary>
      /// Yields null, so the coroutine checks again next frame; it ends at once if nothing is
      /// loading.
      /// </summary>
      static IEnumerator wait_for_banks ()
      {
         while (RuntimeManager.AnyBankLoading())
            yield return null;
      }

      static void unload_banks (string bank_name)
      {
         if (!AppManager.AppRunModeIsGameProject ()) return;

         // Unloads the same three names load_banks used, so a bank loaded through either entry
         // point is released whole.
         RuntimeManager.UnloadBank (bank_name + ASSETS_EXT);
         RuntimeManager.UnloadBank (bank_name + STREAM_EXT);
         RuntimeManager.UnloadBank (bank_name);
         RuntimeManager.StudioSystem.flushCommands ();
      }

      /// <summary>
      /// Frees the sample data of the bank named exactly bank_name; its .assets and .streams
      /// companions are not touched here.
      /// </summary>
      static void unload_samples (string bank_name)
      {
         if (!AppManager.AppRunModeIsGameProject()) return;

         Bank assets_bank;
         RuntimeManager.StudioSystem.getBank (bank_name, out assets_bank);
         assets_bank.unloadSampleData ();
         
         RuntimeManager.StudioSystem.flushCommands ();
      }



      void unload_all (AssetType t)
      {
         // Both the quit and destroy paths reach here, so this returns early when FMOD's
         // RuntimeManager is not initialized.
         if (!RuntimeManager.IsInitialized) return;
         if (!AppManager.AppRunModeIsGameProject ()) return;

         // The cast gives the conditional a delegate type so it compiles, selecting unload_banks
         // for BANKS and unload_samples for SAMPLES.
         Action <string> bank_action 
            = (t==AssetType.BANKS ? unload_banks : (Action<string>)unload_samples);

         MainBanks.ForEach(bank_action);
         // Race-day and spotter banks are included only while a race-day set is loaded.
         if (null != m_loaded_raceday_banks)
         {
            Array.ForEach (m_loaded_raceday_banks, bank_action);
            bank_action (m_spotter_player.GetBankForCurrentSpotter ());
         }
      }

      void load_main_banks ()
      {
         Instance.MainBanks.ForEach (load_banks);

         // HACK - always load as we use for name lookups, and editor does not like this being in banks w/build
         RuntimeManager.LoadBank ("Master Bank.strings", true);

         // Blocks until pending sample data loads finish, so main-bank samples are ready when
         // Awake continues.
         RuntimeManager.StudioSystem.flushSampleLoading ();
      }

      /// <summary>
      /// Keeps the default flags in SpotterBanks in step with m_spotter_bank_default_index after
      /// inspector edits; with exactly one default among several banks it changes nothing.
      /// </summary>
      void validate_spotter_banks ()
      {
         if (0 == SpotterBanks.Count) return; // function does not operate on empty set...

         #region SpotterBankEquality
         Func<SpotterBankInfo, SpotterBankInfo, bool> default_spotters_are_identical
            = (a, b) =>
            {
               var are_identical = a.IsDefault == b.IsDefault;
               are_identical &= a.FriendlyName == b.FriendlyName;
               are_identical &= a.Bank == b.Bank;
               are_identical &= a.id == b.id;

               return are_identical;
            };
         #endregion SpotterBankEquality

         // A bank marked default is never left marked as DLC.
         SpotterBanks.ForEach (x => { if (x.IsDLC && x.IsDefault) { x.IsDLC = false; } });

         // With a single bank, or with none marked default, the first bank becomes the non-DLC
         // default at index 0.
         if (SpotterBanks.Count == 1 || SpotterBanks.TrueForAll (x=>!x.IsDefault))
         {
            SpotterBanks [0].IsDefault = true;
            SpotterBanks [0].IsDLC = false;
            m_spotter_bank_default_index = 0;
         }
         else
         {
            var defs = SpotterBanks.FindAll (x => x.IsDefault);

            // Two defaults: if they match on default flag, name, bank and id, the one at the
            // stored index stays default and the other is cleared; otherwise the stored one is
            // cleared and the other becomes default. E.g. stored index 0 with bank 3 newly ticked
            // gives index 3.
            if (2 == defs.Count)
            {
               if (default_spotters_are_identical (defs [0], defs [1]))
               {
                  defs.ForEach
                  (
                     x => 
                     { 
                        if (SpotterBanks.IndexOf (x) != m_spotter_bank_default_index) 
                        {
                           x.IsDefault = false; 
                        }
                     }
                  );
               }
               else
               {
                  SpotterBanks [m_spotter_bank_default_index].IsDefault = false; // turn 'old' default bank(s) off
                  m_spotter_bank_default_index = SpotterBanks.FindIndex (x => x.IsDefault);  // turn 'new' default bank on
               }
            }
            else if (2 < defs.Count)
            {
               // More than two defaults: every one except the bank at the stored index is cleared.
               defs.ForEach
               (
                  x => 
                  { 
                     if (SpotterBanks.IndexOf (x) != m_spotter_bank_default_index) 
                     {
                        x.IsDefault = false; 
                     }
                  }
               );
            }
         }
      }
      

      /// <summary>
      /// Maps wrappers to their event paths, keeping their order.
      /// </summary>
      static string[] to_string_array (FMOD_EventWrapper[] a)
      {
         return Array.ConvertAll<FMOD_EventWrapper, string> (a, x => x.FMOD_Event);
      }



      
      
      //=======================      INNER CLASSES     =======================

      /// <summary>
      /// Named handle for a value ramp that is advanced once per frame by the audio singleton.
      /// The callback receives the ramp's progress from 0 to 1 over the given duration, and is
      /// called with 1 once the ramp has completed, after which the ramp is removed.
      /// </summary>
      public class Ramp
      {
         string m_name;
         
         /// <summary>
         /// The Ramp object itself is the key in RampRunner, so two Ramp instances with the same
         /// name run independently.
         /// </summary>
         public Ramp (string name)
         {
            m_name = name;
         }

         /// <summary>
         /// Restarting a ramp that is still running discards its progress and begins again from 0
         /// with the new duration and callback.
         /// </summary>
         public void Start (float duration, Action<float> func)
         {
            RampRunner.Start (this, m_name, duration, func);
         }
         public void Pause (bool pause)
         {
            RampRunner.Pause (this, pause);
         }
         public void Stop ()
         {
            RampRunner.Stop (this);
         }
      }

      /// <summary>
      /// Runs the active ramps from Update, advancing each linearly by the frame's delta time
      /// and removing the ones that have finished.
      /// </summary>
      private static class RampRunner
      {
         /// <summary>
         /// Per-ramp state: the pause flag and the closure that holds the ramp's progress.
         /// </summary>
         private class RampData
         {
            public bool paused;
            public Action updateFunc;
         }
         
         private static readonly LiteDictionary<Ramp, RampData> m_running_ramps = new LiteDictionary<Ramp, RampData>();
         /// <summary>
         /// Ramps whose final callback has run; they are removed at the start of the next
         /// UpdateRamps or Start, so a finished ramp receives 1 only once.
         /// </summary>
         private static readonly List<Ramp> m_finished_ramps = new List<Ramp>();

         public static void Start (Ramp ramp, string name, float duration, Action<float> func)
         {
            // Starting a ramp whose earlier run has finished but not yet been removed would
            // otherwise collide with the stale entry in Add. A ramp that is still running is
            // stopped before it is added again.
            stop_and_clear_finished_ramps ();
            Stop (ramp);

            // A duration of about zero finishes on its first tick, calling func(1) with no
            // intermediate value.
            var duration_is_zero = Mathf.Approximately (0f, duration);

            float dt = 0f;
            if (!duration_is_zero)
            {
               // dt is progress per second, e.g. a 2 second ramp gives 0.5.
               dt = 1 / duration;
            }
            float t = 0;

            // Each tick reports the current t, then advances it. With duration 2 and 0.5 second
            // frames the callback gets 0, 0.25, 0.5, 0.75 and finally 1, after which the ramp is
            // queued as finished.
            Action tick_runner = () =>
            {
               if (duration_is_zero || t >= 1)
               {
                  func (1);
                  m_finished_ramps.Add(ramp);
               }
               else
               {
                  // Clamp01 caps t at 1, so the t >= 1 test fires on the next tick; a paused ramp
                  // is not ticked, so its t does not advance.
                  func (t);
                  
                  // DO increment timer
                  t = Mathf.Clamp01 (t + Time.deltaTime * dt);
               }
            };

            m_running_ramps.Add
            (
               ramp, 
               new RampData 
                  { 
                     paused = false, 
                     updateFunc = tick_runner
                  }
            );
         }
         
         /// <summary>
         /// Does nothing for a ramp that is not running; a paused ramp stays registered but is
         /// skipped by UpdateRamps.
         /// </summary>
         public static void Pause (Ramp ramp, bool pause)
         {
            if (!m_running_ramps.ContainsKey(ramp)) return;

            m_running_ramps [ramp].paused = pause;
         }


         /// <summary>
         /// Ignores ramps that are not running; stopping mid-ramp gives the callback no final 1.
         /// </summary>
         public static void Stop (Ramp ramp)
         {
            if (!m_running_ramps.ContainsKey (ramp)) return;

            m_running_ramps.Remove (ramp);
         }

         public static void UpdateRamps ()
         {
            // Removes last frame's finished ramps before ticking, so none of them is called again.
            stop_and_clear_finished_ramps ();

            if (0 == m_running_ramps.Count) return;

            // The keys are copied first, so ramps stopped or started from inside a callback during
            // this loop do not change the collection being iterated.
            foreach (var ramp in m_running_ramps.Keys)
            {
               // A callback earlier in this loop may have stopped this ramp.
               if (!m_running_ramps.ContainsKey (ramp)) continue;
               var d = m_running_ramps [ramp];
               if (d.paused)
               {
                  continue;
               }
               d.updateFunc ();
            }
         }

         private static void stop_and_clear_finished_ramps ()
         {
            if (m_finished_ramps.Count > 0)
            {
               m_finished_ramps.ForEach (Stop);
               m_finished_ramps.Clear ();
            }
         }
      }

      
      /// <summary>
      /// Selects what unload_all releases: sample data only, or whole banks.
      /// </summary>
      private enum AssetType { SAMPLES, BANKS }
   }
}
