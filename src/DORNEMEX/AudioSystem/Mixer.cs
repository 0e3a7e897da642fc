/*
 * Names the audio mixers; MAX, and COUNT with it, is 4, one past JINGLE.
 */
using UnityEngine;

namespace DORNEMEX.AudioSystem
{
    public enum Mixer
    {
        MUSIC,
        EFFECTS,
        SPOTTER,
        JINGLE,

        MAX,
        COUNT = MAX
    }
}
