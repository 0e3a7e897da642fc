/*
 * Whether a win message needs a win, no win or either; DONT_CARE shares DOESNT_MATTER's value.
 */
using UnityEngine;

namespace DORNEMEX
{
    public enum WinMessageRequirement
    {
        DOESNT_MATTER,
        DID_WIN,
        DID_NOT_WIN,
        DONT_CARE = DOESNT_MATTER
    };
}
