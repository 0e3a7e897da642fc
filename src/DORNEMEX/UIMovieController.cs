/*
 * Wraps an injected movie player so callers can start, stop and query one named movie and fetch
 * its material. SetPlayer must be called before any other member or before the component is
 * disabled, since each of them forwards to that player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.UI.Attach;

namespace DORNEMEX
{
    public class UIMovieController : MonoBehaviour
    {
        #region inspector

        [SerializeField]
        private string  m_movieName;
        #endregion
        #region private

        private IUIMoviePlayer  m_player;
        /// <summary>
        /// Always asks for looping playback of the Inspector-set movie name.
        /// </summary>
        private IEnumerator     play() { return m_player.PlayMovie(m_movieName, MoviePlayer.PlaybackFlags.LOOPING); }

        void OnDisable()
        {
            m_player.TerminatePlaybackImmediately();
        }
        #endregion

        #region public

        public void SetPlayer(IUIMoviePlayer p) {
            this.m_player = p;
        }

        /// <summary>
        /// ムービー再生
        /// </summary>
        public void PlayMovie() {
            StartCoroutine(play());
        }

        /// <summary>
        /// ムービー停止
        /// </summary>
        public IEnumerator StopMovie() {
            // Returns the player's coroutine without starting it, so the caller must run it, for
            // example with StartCoroutine.
            return m_player.KillPlayback();
        }

        /// <summary>
        /// ムービー素材取得
        /// </summary>
        public Material GetMovieMaterial() {
            return m_player.GetMovieMaterial();
        }
        /// <summary>
        /// 再生中かどうか
        /// </summary>
        public bool IsPlaying() {
            return m_player.IsPlaying();
        }
        #endregion
    }
}
