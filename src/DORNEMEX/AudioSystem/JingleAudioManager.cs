/*
 * Plays a jingle for a race winner and saves the local player's chosen jingle. An update handler
 * hooked to the game's update relay checks the record provider on each tick. Once any car has
 * finished, it finds the first-place car and picks that car's jingle: the local selection, a human
 * network player's jingle id, or none for every other car. It then plays that jingle once per
 * race. Playing pauses the music player with a two-second fade and may start a jingle snapshot;
 * the FMOD STOPPED callback stops the snapshot, destroys the instance and resumes paused music.
 * The selection is stored through a nested object registered with the memory-card system as
 * "JingleSave".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;

using DORNEMEX.AudioSystem.SerializableTypes;
using DORNEMEX.GameState;
using DORNEMEX.Globals;
using DORNEMEX.Utility.MemCard;

namespace DORNEMEX.AudioSystem
{
    /// <summary>
    /// Menu-facing description of one jingle: its id, display name and category, the last of which
    /// is used for sorting.
    /// </summary>
    public struct JingleFontendInfo
    {
        public string id;
        public string name;

        public JingleCategory category;

        public JingleFontendInfo(string _id, string _name, JingleCategory _category)
        {
            id = _id;
            name = _name;
            category = _category;
        }
    }

    public sealed class DORNEMEXJinglePlayer
    {
        // vars
        bool m_jingle_is_playing;
        /// <summary>
        /// Set once the current race's jingle has been handled; cleared whenever no car has
        /// finished, which rearms it for the next race.
        /// </summary>
        bool m_has_played_jingle_for_current_race;

        /// <summary>
        /// Selected jingle of the local player, or null for none.
        /// </summary>
        JingleInfo m_player_jingle;

        List<JingleInfo> m_jingles;
        Coroutine      m_cort;
        DORNEMEXAudioEvent  m_audio_event;
        DORNEMEXAudioEvent  m_jingle_snapshot;

        // memcard
        private const int MEMCARD_VERSION = 0;
        private readonly JingleSave m_save_data;
        /// <summary>
        /// Memory-card adapter in which only the game-year-agnostic part holds data, the selected
        /// jingle id; the year-dependent part saves nothing and accepts any load.
        /// </summary>
        private class JingleSave : IMemCardSavable
        {
            private DORNEMEXJinglePlayer player;

            [Serializable]
            private class JingleMemcardBlock
            {
                public string name;
                public JingleMemcardBlock(string name)
                {
                    this.name = name;
                }
            }

            public JingleSave(DORNEMEXJinglePlayer player) { this.player = player; }

            void IMemCardSavable.ResetSaveDataGameYearDependent() { }
            /// <summary>
            /// A reset selects no jingle.
            /// </summary>
            void IMemCardSavable.ResetSaveDataGameYearAgnostic() { player.SetSelectedPlayerJingle(DORNEMEXJinglePlayer.NO_JINGLE); }

            object IMemCardSavable.GetSaveDataGameYearDependent() { return null; }

            object IMemCardSavable.GetSaveDataGameYearAgnostic() 
            { 
                return new JingleMemcardBlock(player.GetSelectedPlayerJingle());
            }

            bool IMemCardSavable.NotifyLoadGameYearDependent(object o) { return true; }
            /// <summary>
            /// Accepts only a JingleMemcardBlock; any other object leaves the selection unchanged
            /// and reports failure.
            /// </summary>
            bool IMemCardSavable.NotifyLoadGameYearAgnostic(object data)
            {
                JingleMemcardBlock jmb = data as JingleMemcardBlock;
                if (jmb != null)
                {
                    // An id not in the list leaves the selection null, which reads back as
                    // NO_JINGLE.
                    player.SetSelectedPlayerJingle(jmb.name);
                    return true;
                }
                return false;
            }
        }
        // end

        // init
        public DORNEMEXJinglePlayer(List<JingleInfo> jingles, string jingle_snapshot)
        {
            // jingles
            m_jingles = jingles;

            // memcard
            m_save_data = new JingleSave(this);
            // The saved version and the loadable version are both 0.
            MemCardSystem.RegisterSavable("JingleSave", MEMCARD_VERSION, MEMCARD_VERSION, m_save_data);

            // fmod
            m_audio_event = new DORNEMEXAudioEvent();
            m_jingle_snapshot = create_jingle_snapshot(jingle_snapshot);
            m_audio_event.PlaybackEvent += cb_jingle_finished;

            // game
            MessageRelay.Instance.e_OnUpdate += update;
        }
        // end

        #region Utility
        JingleInfo find_jingle(string id)
        {
            // Linear search by id; returns null when nothing matches.
            for (int i = 0; i < m_jingles.Count; ++i)
            {
                JingleInfo jingle = m_jingles[i];
                if (jingle.id == id)
                    return jingle;
            }
            return null;
        }

        /// <summary>
        /// Sentinel id meaning no jingle: the name of JingleCategory.None, compared with ids as a
        /// plain string.
        /// </summary>
        static string NO_JINGLE { get { return JingleCategory.None.ToString(); } }
        #endregion

        #region Logic
        static DORNEMEXAudioEvent create_jingle_snapshot(string snapshot_event)
        {
            DORNEMEXAudioEvent snapshot = new DORNEMEXAudioEvent();
            snapshot.CreateInstance(snapshot_event, DORNEMEXAudioEvent.CallbackMode.DISABLED);
            return snapshot;
        }

        /// <summary>
        /// Null or empty ids are rejected before the search.
        /// </summary>
        bool is_valid_jingle(string id)
        {
            if (string.IsNullOrEmpty(id))
                return false;
            return find_jingle(id) != null;
        }

        /// <summary>
        /// An unknown id stores null, so the selection falls back to NO_JINGLE instead of keeping
        /// the old choice.
        /// </summary>
        void set_player_jingle(string id)
        {
            var j = find_jingle(id);
            
            m_player_jingle = j;
        }

        /// <summary>
        /// The local player's car uses the saved selection, a human network car uses that user's
        /// jingle, and every other car gets NO_JINGLE.
        /// </summary>
        string get_jingle_for_car(CarList cars, int idx)
        {
            if (is_local_player(idx))
                return GetSelectedPlayerJingle();

            NetCarEntry c = cars[idx] as NetCarEntry;
            if (c != null && c.is_human)
                return get_net_player_jingle(c);

            return NO_JINGLE;
        }

        /// <summary>
        /// Finds the network user whose mpIdx matches the car's mp_idx. A missing model, connection
        /// or user list, no matching user, or an id not in the local list all give NO_JINGLE.
        /// </summary>
        string get_net_player_jingle(NetCarEntry e)
        {
            INetGameModel model = GSProxy.gameState.GetNetGameModel();
            if (model == null)
                return NO_JINGLE;

            INetGameConnection connection = model.Connection();
            if (connection == null)
                return NO_JINGLE;

            IList<INetUser> users = connection.GetUsers();
            if (users == null)
                return NO_JINGLE;

            for (int i = 0; i < users.Count; ++i)
            {
                INetUser u = users[i];
                if (u.mpIdx == e.mp_idx)
                {
                    string j = u.jingleId;
                    if (!is_valid_jingle(j))
                        return NO_JINGLE;

                    return j;
                }
            }
            return NO_JINGLE;
        }

        /// <summary>
        /// Returns the index of the first finished, non-pace car whose finish place is 1, or -1
        /// when no such car exists yet.
        /// </summary>
        int get_first_place_car(CarList cars, CRecordProvider rp)
        {
            for (int idx = 0; idx < cars.Count(); ++idx)
            {
                if (is_pace_car(idx, cars))
                    continue;

                if (!rp.IsCarFinished(idx))
                    continue;

                if (rp.GetFinishPlace(idx) != 1)
                    continue;

                return idx;
            }
            return -1;
        }

        bool is_local_player(int car_idx) { return DORNEMEXGameMaster.GetGlobal().IsPlayerCar(car_idx); }
        bool is_pace_car(int idx, CarList cars) { return cars[idx] as PaceCarEntry != null; }

        /// <summary>
        /// Any existing instance is stopped without a fade and destroyed before a new one is
        /// created, so only one jingle instance exists at a time.
        /// </summary>
        void play(string fmod_event)
        {
            if (m_audio_event.HasInstance)
            {
                if (m_audio_event.isPlaying)
                    m_audio_event.Stop(fade_out: false);
                m_audio_event.DestroyInstance();
            }

            m_audio_event.CreateInstance(fmod_event, DORNEMEXAudioEvent.CallbackMode.PLAYBACK_EVENTS);

            // music
            if (DORNEMEXAudio.musicPlayer.IsPlaying())
                DORNEMEXAudio.musicPlayer.Pause(ramp_time: 2.0f);
            // Plays right away, also while music fades out, and only here.
            m_audio_event.Play();

            // snapshots
            if (m_jingle_snapshot != null)
            {
                // The snapshot plays only when the player's jingle volume setting is above 0.
                int jingle_volume = GSProxy.playerState.GetSettingsData().jingleVolume;
                if (jingle_volume > 0)
                    m_jingle_snapshot.Play();
            }
        }
        /// <summary>
        /// Reacts only to STOPPED: stops the snapshot, destroys the instance, clears the playing
        /// flag and resumes music left paused, fading it back in over two seconds.
        /// </summary>
        void cb_jingle_finished(DORNEMEXAudioEvent.PlaybackEventType t)
        {
            DORNEMEXAudioEvent.PlaybackEventType stopped = DORNEMEXAudioEvent.PlaybackEventType.STOPPED;
            if (t != stopped) // if it's not stopped
                return;

            // snapshots
            if (m_jingle_snapshot != null)
                m_jingle_snapshot.Stop(fade_out: false);

            // fmod
            if (m_audio_event != null)
            {
                if (m_audio_event.isPlaying)
                    m_audio_event.Stop(fade_out: false);
                m_audio_event.DestroyInstance();
            }

            // jingle
            m_jingle_is_playing = false;

            // music
            if (DORNEMEXAudio.musicPlayer.IsPaused())
                DORNEMEXAudio.musicPlayer.Play(ramp_time: 2.0f);
        }

        /// <summary>
        /// Builds a fresh list on each call, sorted by category and then by id.
        /// </summary>
        List<JingleFontendInfo> get_all_jingles()
        {
            return m_jingles                
                    .Select(x => new JingleFontendInfo(x.id, x.displayName, x.category))
                    .OrderBy(x => x.category)
                    .ThenBy(x => x.id)
                    .ToList();
        }

        /// <summary>
        /// Runs on each update tick; the guards return without changes until the game master, race
        /// mode, provider manager and record provider are all present.
        /// </summary>
        void update()
        {
            if (DORNEMEXGameMaster.TryGlobal() == null)
                return;

            if (PhysDLL.GetRaceMode() != PhysType.RaceMode.RM_RACE)
                return;

            DORNEMEXProviderManager pmanager = DORNEMEXProviderManager.GetGlobal();
            if (pmanager == null)
                return;

            CRecordProvider rp = pmanager.GetRecordProvider();
            if (rp == null)
                return;

            if (!rp.IsAnyCarFinished())
            {
                m_has_played_jingle_for_current_race = false;
                return;
            }

            if (m_has_played_jingle_for_current_race)
                return;

            CarList cars = CarList.GetGlobal();
            if (cars == null)
                return;

            // While the first-place car is not yet known the flag stays clear, so the check
            // repeats on the next tick.
            int idx = get_first_place_car(cars, rp);
            if (idx < 0)
                return;

            var j = get_jingle_for_car(cars, idx);
            // A winner with NO_JINGLE still counts as handled, and the call only stops a jingle
            // that is already playing.
            Play(j);

            m_has_played_jingle_for_current_race = true;
        }
        #endregion

        #region API
        public string GetSelectedPlayerJingle() { if (m_player_jingle == null) return NO_JINGLE; return m_player_jingle.id; }
        public void SetSelectedPlayerJingle(string id) { set_player_jingle(id); }

        public List<JingleFontendInfo> GetAllJingles() { return get_all_jingles(); }

        /// <summary>
        /// NO_JINGLE stops any current jingle without a fade and leaves the flag for the STOPPED
        /// callback to clear; any other id is expected to be in the jingle list and is played.
        /// </summary>
        public void Play(string id)
        {
            if (id == NO_JINGLE)
            {
                if (IsPlaying())
                    m_audio_event.Stop(fade_out: false);
                return;
            }

            JingleInfo jingle = find_jingle(id);
            m_jingle_is_playing = true;
            play(jingle.FMOD_Event);    
        }

        public bool IsPlaying() { return m_jingle_is_playing; }
        #endregion
    }
}
