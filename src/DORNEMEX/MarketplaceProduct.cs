/*
 * Plain data for one store product: platform id, name, description, price text and image.
 */
using DORNEMEX;
using UnityEngine;

namespace DORNEMEX
{
    public class MarketplaceProduct
    {
        public MarketplaceProductPlatformId id;

        public string name;
        public string description;
        public string price;

        public Texture2D image;
    }
}
