/*
 * Fills the pitbox graphics creator interface with no content: both getters return null for any
 * car index and releasing graphics does nothing, so callers get no driver texture and no pitbox
 * graphics.
 */
using UnityEngine;

namespace DORNEMEX.Pitboxes
{
    internal class PlaceholderPitboxGraphicalObjectCreator : IPitboxGraphicalObjectCreator
    {
        Texture IPitboxGraphicalObjectCreator.GetDriverTexture(int car_idx)
        {
            return null;
        }
        PitboxGraphics IPitboxGraphicalObjectCreator.GetPitboxGraphics(int car_idx)
        {
            return null;
        }
        void IPitboxGraphicalObjectCreator.ReleasePitboxGraphics(PitboxGraphics gfx)
        {
        }
    }
}
