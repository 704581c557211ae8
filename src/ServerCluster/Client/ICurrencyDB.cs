/*
 * Loads all currencies and applies a batch of changes through an UpdateBag, which also comes back
 * as the result.
 */
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ICurrencyDB
    {
        IList<Currency> LoadAll();
        UpdateBag<Currency> Update(UpdateBag<Currency> invoiceCurrencies);
    }
}
