/*
 * Storage contract for contact custom-field definitions: load them all, or update them with a bag.
 */
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.MetaData
{
    public interface IContactMetaDB
    {
        IList<ContactMeta> LoadAll();
        UpdateBag<ContactMeta> Update(UpdateBag<ContactMeta> contactMetas);
    }
}
