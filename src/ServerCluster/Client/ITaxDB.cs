/*
 * Stores taxes: loads them all and applies an UpdateBag.
 */
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ITaxDB
    {
        IList<Tax> LoadAll();
        UpdateBag<Tax> Update(UpdateBag<Tax> taxes);
    }
}
