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
        private static Dictionary<CatalogType, Dictionary<Guid, Guid>> _dict =
            new Dictionary<CatalogType, Dictionary<Guid, Guid>>();

        public void Store(CatalogType catalog, Guid key, Guid value)
        {
            lock (_syncObj)
            {
                Dictionary<Guid, Guid> dic = GetDictionary(catalog);
                if (!dic.ContainsKey(key))
                    dic.Add(key, value);
                else
                    dic[key] = value;
            }
        }

        public Guid? Retrieve(CatalogType catalog, Guid key)
        {
            lock (_syncObj)
            {
                Dictionary<Guid, Guid> dic = GetDictionary(catalog);
                if (dic.ContainsKey(key))
                    return dic[key];
                else
                    return null;
            }
        }

        public void Delete(CatalogType catalog, Guid key)
        {
            lock (_syncObj)
            {
                Dictionary<Guid, Guid> dic = GetDictionary(catalog);
                if (dic.ContainsKey(key))
                    dic.Remove(key);
            }
        }

        private Dictionary<Guid, Guid> GetDictionary(CatalogType c)
        {
            if (!_dict.ContainsKey(c))
                _dict.Add(c, new Dictionary<Guid, Guid>());

            return _dict[c];
        }

        public override object InitializeLifetimeService()//为了保证可以永久保存
        {
            return null;
        }
    }
}
