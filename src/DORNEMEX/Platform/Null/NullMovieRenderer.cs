using System.Collections;
using UnityEngine;

namespace DORNEMEX.Platform.Null
{
    /// <summary>
    /// Stands for a movie that does not exist: playback ends at once and nothing is drawn.
    /// </summary>
    public class NullMovieRenderer : IPlatMovieRenderer
    {
        IEnumerator IPlatMovieRenderer.InitiatePlayback()
        {
            yield break;
        }

        void IPlatMovieRenderer.Stop() { }
        void IPlatMovieRenderer.Pause() { }
        void IPlatMovieRenderer.Unpause() { }

        bool IPlatMovieRenderer.IsPlaying()
        {
            return false;
        }

        void IPlatMovieRenderer.SyncTime(double time) { }

        Texture IPlatMovieRenderer.GetInternalTexture()
        {
            return null;
        }
    }
}
