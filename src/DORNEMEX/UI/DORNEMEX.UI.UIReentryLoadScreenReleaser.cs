using System.Collections;
using UnityEngine;

namespace DORNEMEX.UI
{
    public class UIReentryLoadScreenReleaser : MonoBehaviour
    {
        /// <summary>
        /// Releases the UI reentry load that leave_raceday pushed, once the menu scene is running.
        /// </summary>
        IEnumerator Start()
        {
            // Wait for one frame to account for scene transition.
            yield return null;

            string reentryName = Globals.LoadingIndicator.UIReentryName;

            // Other loaders could eventually get to us, and we might still be active in the scene hierarchy;
            // don't consider this an error.
            Globals.LoadingIndicator.TryPopLoad(reentryName);
        }
    }
}
