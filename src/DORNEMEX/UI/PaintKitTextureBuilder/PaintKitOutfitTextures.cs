/*
 * Unity component holding the pinstripe and overlay sprites for paint kit outfits and hats.
 */
using DORNEMEX;
using UnityEngine;

namespace DORNEMEX.UI.PaintKitTextureBuilder
{
    public class PaintKitOutfitTextures : MonoBehaviour
    {
        public Sprite[] outfit_pinstripe_sprite;
        public Sprite outfit_overlay_sprite;

        public Sprite[] hat_pinstripe_sprite;
        public Sprite hat_overlay_sprite;
    }
}
