/*
 * Platform store access: the enabled flag, the store name and the products are read directly,
 * while the indicator, entering, leaving and product pages run as coroutines.
 */
using System.Collections;

namespace DORNEMEX
{
    public interface IPlatformMarketplace
    {
        bool MarketplaceIsEnabled();
        string GetMarketplaceName();

        IEnumerator SetMarketplaceIndicator(bool active);
        IEnumerator EnterMarketplace();
        IEnumerator LeaveMarketplace();

        MarketplaceProduct[] GetProducts();

        IEnumerator ViewProductPage(MarketplaceProductPlatformId plat_id);
    }
}
