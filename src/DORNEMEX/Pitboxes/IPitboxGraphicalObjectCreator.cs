/*
 * Supplies a driver texture and pitbox graphics for each car index, and takes graphics back
 * through ReleasePitboxGraphics.
 */
using UnityEngine;

namespace DORNEMEX.Pitboxes
{
    public interface IPitboxGraphicalObjectCreator
    {
        Texture GetDriverTexture(int car_idx);

        PitboxGraphics GetPitboxGraphics(int car_idx);

        void ReleasePitboxGraphics( PitboxGraphics gfx );
    }
}
