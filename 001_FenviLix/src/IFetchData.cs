/*
 * Declares synchronous loaders returning lists of products, shades and product-shade masters, as a
 * plain set and an SS-prefixed set.
 */
using System.Collections.Generic;
using FenviLix.Models.OrderBooking;

namespace FenviLix
{
    public interface IFetchData
    {
        List<Product> getProducts();
        List<Shade> getShades();
        List<ProductShadeMaster> getMasters();
        List<SSProduct> getSSProducts();
        List<SSShade> getSSShades();
        List<SSProductShadeMaster> getSSMasters();
    }
}
