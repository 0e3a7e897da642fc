/*
 * A Unity component whose five serialized materials, one per outfit decal region, are assigned in
 * the inspector. GetMaterial maps a decal graphic group to the matching material.
 */
using UnityEngine;
using DORNEMEX.UI.PaintKitTextureBuilder;

namespace DORNEMEX
{
    class OutfitDecalSet : MonoBehaviour
    {
        [SerializeField] public Material chest;
        [SerializeField] public Material rshoulder;
        [SerializeField] public Material lshoulder;
        [SerializeField] public Material back;
        [SerializeField] public Material hat;

        public Material GetMaterial( PaintKitCarTextureBuilder.DecalOutfitGraphicGroups group )
        {
            if( group == PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.CHEST )
            {
                return chest;
            }
            else if( group == PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.R_SHOULDER )
            {
                return rshoulder;
            }
            else if( group == PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.L_SHOULDER )
            {
                return lshoulder;
            }
            else if( group == PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.BACK )
            {
                return back;
            }
            else // group == PaintKitCarTextureBuilder.DecalOutfitGraphicGroups.HAT
            {
                // This branch catches every value that does not match the four groups above, not
                // only HAT, so any other enum value also returns the hat material.
                return hat;
            }
        }
    }
}
