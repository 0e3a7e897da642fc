/*
 * Names the palette kinds and defines a colour contract that reports two values, a display colour
 * and a basement colour.
 */
using UnityEngine;

namespace DORNEMEX
{
    public enum PaletteType
    {
        PaintKit,
        Hair,
        Skin,
        Eye,
        Outfit,
        Car,
    }

    public interface IMGIColor
    {
        Color GetColorDisplay();
        Color GetColorBasement();
    }
}
