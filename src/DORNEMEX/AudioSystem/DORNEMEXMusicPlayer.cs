/*
 * Plays a shuffled playlist of FMOD music events one after another, fades the volume for play,
 * pause and stop, and gives way while a jingle plays. A five-value state field drives it. The
 * public calls move it into PLAYING, PAUSING or STOPPING and start a fade through one Ramp, whose
 * end action finishes the move. The FMOD STOPPED callback runs any pending end action and destroys
 * the ended instance. Then, depending on the state, it queues the next song paused, plays it, or
 * settles in STOPPED. Song metadata comes from FMOD user properties, read once while the playlist
 * is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FMOD;
using UnityEngine;

using DORNEMEX.GameState;
using DORNEMEX.Globals;

namespace DORNEMEX.AudioSystem
{
    public sealed class DORNEMEXMusicPlayer
    {
        /// <summary>
        /// Display data for one song, read from its event's user properties, plus the event path
        /// used to create its instance.
        /// </summary>
        public struct MusicInfo
        {
            public string artist;
            public string song_title;
            public string album_title;
            public string copyright_holder;

            public string fmod_path;
        }
        
        // playback state
        enum PlaybackState
        {
            PLAYING,
            PAUSING,
            PAUSED,
            STOPPING,
            STOPPED,
        }

        // vars  
        DORNEMEXAudio.Ramp m_ramp = new DORNEMEXAudio.Ramp("MUSIC PLAYER");
        /// <summary>
        /// End action of the fade in progress, kept so cb_event_handler can run it if the event
        /// stops before the fade reaches its target.
        /// </summary>
        Action m_ramp_finished_func;
        PlaybackState m_playback_state = PlaybackState.STOPPED;
        
        DORNEMEXAudioEvent m_music_event = new DORNEMEXAudioEvent();
        List<MusicInfo> m_playlist = new List<MusicInfo>();
        /// <summary>
        /// Index of the current song. It starts at 0 but queue_up_next_song increments it before
        /// use, so with three songs the playing order is 1, 2, 0, 1 and so on.
        /// </summary>
        int m_song_idx;

        /// <summary>
        /// Path of the music snapshot event; may be null, in which case CreateMusicSnapshot returns
        /// null.
        /// </summary>
        string m_snapshot_event; // fmod event

        #region Init
        public DORNEMEXMusicPlayer(List<string> music, string snapshot_event)
        {
            // shuffle the array cus we love randomness
            List<string> temp = new List<string>(music);
            int temp_length = temp.Count;
            // Draws without replacement: each pass takes a random index among the songs left in
            // temp and removes it, so every song appears exactly once in m_playlist.
            for (int i = 0; i < temp_length; i++)
            {
                int random = UnityEngine.Random.Range(0, temp.Count);
                string fmodxml_path = temp[random];
                temp.RemoveAt(random);

                var info = new MusicInfo()
                {
                    artist = DORNEMEXAudioEvent.GetUserProperty<string>(fmodxml_path, "Artist"),
                    song_title = DORNEMEXAudioEvent.GetUserProperty<string>(fmodxml_path, "SongTitle"),
                    album_title = DORNEMEXAudioEvent.GetUserProperty<string>(fmodxml_path, "AlbumTitle"),
                    copyright_holder = DORNEMEXAudioEvent.GetUserProperty<string>(fmodxml_path, "Copyright"),
                    fmod_path = fmodxml_path,
                };
                m_playlist.Add(info);
            }

            m_snapshot_event = snapshot_event;
            // Subscribed once for the player's lifetime; the same event object is reused for every
            // song, and only its instance is recreated.
            m_music_event.PlaybackEvent += cb_event_handler;
        }
        #endregion

        #region Events
        public event Action SongStartedEvent;
        #endregion

        #region Logic
        /// <summary>
        /// From STOPPED a new song is queued. From PAUSED, PAUSING or STOPPING the existing
        /// instance is resumed and faded back up, and the new fade replaces the one still running.
        /// </summary>
        public void Play(float ramp_time)
        {
            if (m_playback_state == PlaybackState.PLAYING)
                return;

            if (m_playback_state == PlaybackState.STOPPED)
                queue_up_next_song();
            m_music_event.Play();
            set_playback_state(PlaybackState.PLAYING);

            // Starts silent so that every start or resume fades in from zero.
            m_music_event.volume = 0.0f;
            // While a jingle plays, the music is started and then paused at once with no fade,
            // which leaves it PAUSED for the jingle player to resume.
            if (DORNEMEXAudio.jinglePlayer.IsPlaying())
                Pause(ramp_time: 0.0f);
            else
                do_volume_ramp(target_volume: 1.0f, ramp_time: ramp_time);
        }
        /// <summary>
        /// Acts only from PLAYING; in any other state the callback runs at once. The state becomes
        /// STOPPED only later, when FMOD reports the stopped event.
        /// </summary>
        public void Stop(float ramp_time, Action callback = null)
        {
            if (m_playback_state != PlaybackState.PLAYING)
            {
                if (callback != null)
                    callback();
                return;
            }

            set_playback_state(PlaybackState.STOPPING);

            do_volume_ramp(target_volume: 0.0f, ramp_time: ramp_time, finished_func: () =>
            {
                m_music_event.Stop(false);
                if (callback != null)
                    callback();
            });
        }
        /// <summary>
        /// Fades to silence, then marks the state PAUSED and pauses the FMOD instance; outside
        /// PLAYING it only runs the callback.
        /// </summary>
        public void Pause(float ramp_time, Action callback = null)
        {
            if (m_playback_state != PlaybackState.PLAYING)
            {
                if (callback != null)
                    callback();
                return;
            }

            set_playback_state(PlaybackState.PAUSING);
            do_volume_ramp(target_volume: 0.0f, ramp_time: ramp_time, finished_func: () =>
            {
                set_playback_state(PlaybackState.PAUSED);
                m_music_event.Pause(true);
                if (callback != null)
                    callback();

            });
        }
        /// <summary>
        /// Fades m_music_event.volume from its current value to the target, clamped to 0..1. The
        /// end action runs on the tick where the volume is approximately the target, and the stored
        /// copy is cleared first so the stop callback cannot run it again.
        /// </summary>
        void do_volume_ramp(float target_volume, float ramp_time, Action finished_func = null)
        {
            float v1 = m_music_event.volume;
            float v2 = target_volume;

            m_ramp.Stop();
            // Overwrites the previous end action, so only the latest fade's action is kept for the
            // stop callback.
            m_ramp_finished_func = finished_func;
            m_ramp.Start(ramp_time, (t) =>
            {
                var new_volume = Mathf.Clamp01(Mathf.Lerp(v1, v2, t));
                m_music_event.volume = new_volume;
                if (Mathf.Approximately(new_volume, target_volume))
                {
                    m_ramp_finished_func = null;
                    if (finished_func != null)
                        finished_func();
                }
            });
        }
        #endregion

        #region API
        /// <summary>
        /// The fading states count as playing because the music is still audible until the fade
        /// ends.
        /// </summary>
        public bool IsPlaying() { return m_playback_state == PlaybackState.PLAYING || 
                                         m_playback_state == PlaybackState.PAUSING ||
                                         m_playback_state == PlaybackState.STOPPING; }
        public bool IsPaused()  { return m_playback_state == PlaybackState.PAUSED; }
        public bool IsStopped() { return m_playback_state == PlaybackState.STOPPED; }

        public MusicInfo GetCurrentMusicInfo() { return m_playlist[m_song_idx]; }
        /// <summary>
        /// Returns a copy, so callers cannot reorder or change the playlist.
        /// </summary>
        public List<MusicInfo> GetMusicInfo() { return new List<MusicInfo>(m_playlist); }
        #endregion

        #region Snapshot
        /// <summary>
        /// Creates a new snapshot instance on each call and does not play it; the caller owns the
        /// instance.
        /// </summary>
        public DORNEMEXAudioEvent CreateMusicSnapshot()
        {
            if (m_snapshot_event != null)
            {
                DORNEMEXAudioEvent e = new DORNEMEXAudioEvent();
                e.CreateInstance(m_snapshot_event, DORNEMEXAudioEvent.CallbackMode.DISABLED);
                return e;
            }
            return null;
        }
        #endregion

        #region Utility
        void queue_up_next_song()
        {
            // Needs a non-empty playlist; the index wraps to 0 after the last song.
            m_song_idx = ++m_song_idx % m_playlist.Count;
            queue_up_song(m_song_idx);
        }
        void queue_up_song(int idx)
        {
            string fmodxml_path = m_playlist[idx].fmod_path;
            m_music_event.CreateInstance(fmodxml_path, DORNEMEXAudioEvent.CallbackMode.PLAYBACK_EVENTS);
        }

        void set_playback_state(PlaybackState ps) { m_playback_state = ps; }
        #endregion

        #region Callback
        /// <summary>
        /// Handles FMOD playback callbacks: STARTING raises SongStartedEvent, STOPPED advances the
        /// player, and every other type is ignored.
        /// </summary>
        void cb_event_handler(DORNEMEXAudioEvent.PlaybackEventType e)
        {
            if (e == DORNEMEXAudioEvent.PlaybackEventType.STARTING)
            {
                if (SongStartedEvent != null)
                    SongStartedEvent();
                return;
            }

            if (e != DORNEMEXAudioEvent.PlaybackEventType.STOPPED)
                return;

            m_ramp.Stop();
            // Copied and cleared before the call, so the action runs at most once even if it
            // triggers another callback.
            Action pending_ramp_func = m_ramp_finished_func;
            m_ramp_finished_func = null;
            if (pending_ramp_func != null)
                pending_ramp_func();
            m_music_event.DestroyInstance();

            switch (m_playback_state)
            {
                // A song that ends while paused, or while fading out to pause, is replaced by the
                // next song, which is created and left paused so that Play can resume it.
                case PlaybackState.PAUSING:
                case PlaybackState.PAUSED:
                    queue_up_next_song();
                    m_music_event.Pause(true);
                    set_playback_state(PlaybackState.PAUSED);
                    break;
                // A song that ended on its own while playing chains straight into the next one,
                // with no fade.
                case PlaybackState.PLAYING:
                    queue_up_next_song();
                    m_music_event.Play();
                    break;
                // Stop's end action calls m_music_event.Stop, and this branch is where that stop
                // is finally recorded as STOPPED.
                case PlaybackState.STOPPING:
                case PlaybackState.STOPPED:
                    set_playback_state(PlaybackState.STOPPED);
                    break;
            }
        }
        #endregion
    }
}
