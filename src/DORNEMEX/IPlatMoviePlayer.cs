using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DORNEMEX
{
    [System.Flags]
    public enum PlatMoviePlaybackFlags
    {
        NONE = 0,
        LOOP = (1 << 0),

        // https://developer.apple.com/library/content/samplecode/QTAudioContextOSX/Introduction/Intro.html
        //
        // Use this flag if you are playing the video's audio track OUTSIDE of the video player itself.  Examples:
        // a video played within the 3D world where the audio comes from that 3D object, or a movie played within a
        // 2D UI window but the audio played 'globally' to the game mixer.
        //
        // This allows the video player to sync the video playback to the audio device.
        HAS_EXTERNAL_AUDIO = (1 << 1),
    }
    /// <summary>
    /// InitiatePlayback is a coroutine. When HAS_EXTERNAL_AUDIO is set, SyncTime feeds in the
    /// external audio clock.
    /// </summary>
    public interface IPlatMovieRenderer
    {
        System.Collections.IEnumerator InitiatePlayback();

        void Stop();
        void Pause();
        void Unpause();

        bool IsPlaying();
        void SyncTime(double time);
        Texture GetInternalTexture();
    }

    public interface IPlatMoviePlayer
    {
        /// <summary>
        /// Each renderer made here should be released through DestroyMovieRenderer.
        /// </summary>
        IPlatMovieRenderer CreateMovieRenderer(string movie_name, RenderTexture target, PlatMoviePlaybackFlags flags);
        void DestroyMovieRenderer(IPlatMovieRenderer mr);
        bool DoesMovieExist(string name);
    }
}
