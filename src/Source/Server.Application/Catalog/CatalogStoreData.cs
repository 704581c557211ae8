/*
 * Holds a process-wide map from catalog type to a dictionary of Guid pairs, created empty by the
 * static constructor; the public setter lets callers replace the whole map.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Application.Catalog
{
    static class CatalogStoreData
    {
        public static Dictionary<CatalogType, Dictionary<Guid, Guid>> Catalogs { get; set; }

        static CatalogStoreData()
        {
            Catalogs = new Dictionary<CatalogType, Dictionary<Guid, Guid>>();
        }
    }
}
