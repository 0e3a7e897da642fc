/*
 * Hands pit box code a car's primary texture and its pit box graphics by car index, forwarding
 * each call to the PitboxLoader singleton instance, or to PitboxLoader's static method for
 * release.
 */
namespace DORNEMEX.Pitboxes {

using UnityEngine;


internal class PitboxGraphicalObjectCreator : IPitboxGraphicalObjectCreator
{
    Texture IPitboxGraphicalObjectCreator.GetDriverTexture(int car_idx)
    {
        return PitboxLoader.Instance.GetPrimaryTexture(car_idx);
    }

    PitboxGraphics IPitboxGraphicalObjectCreator.GetPitboxGraphics(int car_idx)
    {
        return PitboxLoader.Instance.GetPitboxGraphics(car_idx);
    }

    void IPitboxGraphicalObjectCreator.ReleasePitboxGraphics(PitboxGraphics gfx)
    {
        PitboxLoader.ReleasePitboxGraphics(gfx);
    }
}


} // namespace DORNEMEX.Pitboxes
