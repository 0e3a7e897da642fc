/*
 * Fades the cutscene overlay to black and back each time its object is enabled; the camera proxy's
 * fader activation track enables it near the end of each shot. Between the two fades the screen
 * stays black for twice the wait time.
 */
using System.Collections;
using Overlay;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.VictorySequenceManager;
using UnityEngine;

namespace DORNEMEX
{
    public class TimelineFadeObject : MonoBehaviour
    {
        public TimelineFadeObject()
        {
        }

        const float WAIT_T = 0.66f;

        public static float GetWaitTime() { return (WAIT_T); }

        /// <summary>
        /// Yields frame by frame until 1.32 s (2 × 0.66) of frame time has passed, and always waits
        /// at least one frame.
        /// </summary>
        static IEnumerator wait_extra_black_time()
        {
            var c = 0;

            var t = 2 * GetWaitTime();

            do
            {
                yield return null;

                t -= Time.deltaTime;
                ++c;
            }
            while (t > 0);
        }

        IEnumerator fade_out_in()
        {
            var cs = CutSceneOverlay.TryGlobal();
            if (cs == null)
            {
                yield break;
            }

            const float NUM_TICKS = 1;
            const float TICK_DURATION_F = 0.033f;
            const float EXTRA_T = NUM_TICKS * TICK_DURATION_F;

            // Example: a fade duration of 0.5 s gives 0.5 - 0.033 - 0.08 = 0.387 s. Any duration
            // under 0.113 s clamps to 0.
            var fade_duration = VSFade.FadeDuration() - EXTRA_T - 0.08f; //overtime for lasers
            fade_duration = DORNEMEXMath.Max(0f, fade_duration);

            yield return cs.FadeToBlack(fade_duration);

            yield return wait_extra_black_time();

            yield return cs.FadeFromBlack();
        }

        public void Initialize()
        {
        }

        void OnEnable()
        {
            if (Types.BaseSingleton<RaceIntroCutScene>.Instance.IntroIsMostLikelyOnFinalFade())
            {
                return;
            }

            DORNEMEXCoroutine.StartCoroutine(fade_out_in());
        }
    }
}
