using System;
using PELDEBEX.ServerCluster.Application.Catalog;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>
    /// Remote contract of the catalog store: id pairs kept per catalog while the server runs.
    /// </summary>
    public interface ICatalogStore
    {
        void Store(CatalogType catalog, Guid key, Guid value);

        Guid? Retrieve(CatalogType catalog, Guid key);

        void Delete(CatalogType catalog, Guid key);
    }
}
