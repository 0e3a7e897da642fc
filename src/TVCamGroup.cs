/*
 * Internal enum of TV camera groups: one track group and two pit groups.
 */
using DORNEMEX;

internal enum TVCamGroup
{
    TV_TRACK,
    TV_PIT1,
    TV_PIT2
};
