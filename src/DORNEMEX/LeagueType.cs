/*
 * League kinds; MAX is 4, and INVALID, NUM, COUNT and Challenge all share that value.
 */
using UnityEngine;

namespace DORNEMEX
{
    public enum LeagueType
    {
        CUP,
        XFINITY,
        TRUCK,
        DIRT,
        MAX,
        INVALID = MAX,
        NUM = MAX,
        COUNT = MAX,
        Challenge = MAX,
    }
}
