/*
 * Plays a UI movie as a coroutine and exposes its material; stopping is either a coroutine or
 * immediate.
 */
using UnityEngine;
using System.Collections;

namespace DORNEMEX
{
    public interface IUIMoviePlayer
    {
        IEnumerator PlayMovie(string name, MoviePlayer.PlaybackFlags flags);
        IEnumerator KillPlayback();

        void TerminatePlaybackImmediately();

        Material GetMovieMaterial();
        bool IsPlaying();
    }
}
