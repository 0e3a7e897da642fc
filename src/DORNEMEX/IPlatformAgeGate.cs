/*
 * Platform age check: a per-user coroutine plus queries for whether a gate exists and whether it
 * passed.
 */
using System.Collections;

namespace DORNEMEX
{
    public interface IPlatformAgeGate
    {
        IEnumerator UserBegin();
        bool PlatformHasAgeGate();
        bool PlayerAgeIsVerified();
    }
}
