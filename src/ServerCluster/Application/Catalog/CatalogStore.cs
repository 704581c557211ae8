/*
 * Keeps a process-wide map from Guid to Guid for each catalog type, shared by all instances
 * through static fields and guarded by one lock. Store overwrites an existing key, Retrieve yields
 * null for an absent key, and Delete ignores a missing key.
 */
using System; 
using System.Runtime.Remoting; 
using System.Collections.Generic;
using PELDEBEX.Utils.Common; 
using PELDEBEX.ServerCluster.Object; 
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Client; 

namespace PELDEBEX.ServerCluster.Application.Catalog
{
    public class CatalogStore : MarshalByRefObject,PELDEBEX.ServerCluster.Client.ICatalogStore
    {
        private static readonly object _syncObj = new object();
        /// <summary>
        /// Inner dictionaries are created lazily by GetDictionary, so even a Retrieve or Delete on
        /// an unseen catalog adds an empty entry for it.
        /// </summary>
        private static Dictionary<CatalogType, Dictionary<Guid, Guid>> _dict =
            new Dictionary<CatalogType, Dictionary<Guid, Guid>>();

        public void Store(CatalogType catalog, Guid key, Guid value)
        {
            lock (_syncObj)
            {
                Dictionary<Guid, Guid> entries = GetDictionary(catalog);
                if (!entries.ContainsKey(key))
                    entries.Add(key, value);
                else
                    entries[key] = value;
            }
        }

        public Guid? Retrieve(CatalogType catalog, Guid key)
        {
            lock (_syncObj)
            {
                Dictionary<Guid, Guid> entries = GetDictionary(catalog);
                if (entries.ContainsKey(key))
                    return entries[key];
                else
                    return null;
            }
        }

        public void Delete(CatalogType catalog, Guid key)
        {
            lock (_syncObj)
            {
                Dictionary<Guid, Guid> entries = GetDictionary(catalog);
                if (entries.ContainsKey(key))
                    entries.Remove(key);
            }
        }

        /// <summary>
        /// Reads and writes the shared map without locking, so it must only be called while holding
        /// _syncObj, as all three public methods do.
        /// </summary>
        private Dictionary<Guid, Guid> GetDictionary(CatalogType catalog)
        {
            if (!_dict.ContainsKey(catalog))
                _dict.Add(catalog, new Dictionary<Guid, Guid>());

            return _dict[catalog];
        }

        public override object InitializeLifetimeService()//为了保证可以永久保存
        {
            return null;
        }
    }
}
