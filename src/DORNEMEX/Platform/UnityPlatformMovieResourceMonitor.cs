/*
 * When the owning object is destroyed in an internal QA build, it gathers the URLs of every
 * VideoPlayer component on the object into a string, one per line, each followed by a comma.
 */
using System.Text;
using UnityEngine;
using UnityEngine.Video;
using DORNEMEX.Types;

namespace DORNEMEX.Platform
{
    public class UnityPlatformMovieResourceMonitor : MonoBehaviour
    {
        void OnDestroy()
        {
            if (Policy.IsInternalQABuild())
            {
                VideoPlayer[] players = gameObject.GetComponents<VideoPlayer>();
                if (players != null && players.Length > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < players.Length; i++)
                    {
                        sb.AppendFormat("\n{0},", players[i].url);
                    }
                }
            }
        }
    }
}
