/*
 * Serves a fixed catalogue of ten generated products for exercising the marketplace UI, enabled
 * only outside release builds. make_product varies name, price, description length and logo by
 * index, so the layout sees short, long, multi-paragraph and high-priced entries. The enter,
 * leave, indicator and product-page coroutines end immediately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.Platform.PC
{
    public class PCTestMarketplace : IPlatformMarketplace
    {
        public PCTestMarketplace() { }

        private MarketplaceProduct make_product(int idx)
        {
            var product = new MarketplaceProduct();

            product.name = $"Product {idx}";
            product.description = $"This is a description for {product.name}.";
            // For example, index 2 gives "Product 2" priced "$2.99".
            product.price = $"${idx}.99";

            if (idx == 7)
            {
                // Index 7 gets "$999.99" to test a wider price; because 7 % 4 == 3, it also gets
                // the long text below.
                product.price = $"${999}.99";
            }

            // Among indices 0 to 9, only 3 and 7 qualify.
            if ((idx % 4) == 3)
            {
                // Add more stuff, to test re-wrap etc..
                product.name += " With an extra long name";
                product.description += " ";
                string base_description = product.description;
                // Appends the base 50 times, so the description holds 51 copies, with paragraph
                // breaks after appended copies 11, 24 and 48.
                for (int i = 0; i < 50; ++i)
                {
                    product.description += base_description;
                    if (i == 10 || i == 23 || i == 47)
                    {
                        product.description += "\n\n";
                    }
                }
            }


            // The logo cycles Ford, Toyota, Chevy by idx % 3; for example, index 4 gets Toyota.
            if ((idx % 3) == 0)
            {
                product.image = MachStyleSupplier.manufacturerLogoFord.texture;
            }
            else if ((idx % 3) == 1)
            {
                product.image = MachStyleSupplier.manufacturerLogoToyota.texture;
            }
            else
            {
                product.image = MachStyleSupplier.manufacturerLogoChevy.texture;
            }

            return product;
        }



        #region IPlatformMarketplace methods

        System.Collections.IEnumerator IPlatformMarketplace.SetMarketplaceIndicator(bool active)
        {
            yield break;
        }


        bool IPlatformMarketplace.MarketplaceIsEnabled()
        {
            return !Policy.IsReleaseBuild();
        }

        string IPlatformMarketplace.GetMarketplaceName()
        {
            return "PCTestMarketplace";
        }

        IEnumerator IPlatformMarketplace.EnterMarketplace()
        {
            yield break;
        }

        IEnumerator IPlatformMarketplace.LeaveMarketplace()
        {
            yield break;
        }

        MarketplaceProduct[] IPlatformMarketplace.GetProducts()
        {
            // Builds new products on every call, so each caller gets its own array.
            var products = new MarketplaceProduct[10];

            for (int i = 0; i < 10; ++i)
            {
                products[i] = make_product(i);
            }

            return products;
        }

        IEnumerator IPlatformMarketplace.ViewProductPage(MarketplaceProductPlatformId plat_id)
        {
            yield break;
        }


        #endregion
    } // class PCTestMarketplace
} // DORNEMEX.Platform.PC
