using System.Linq;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>The service of an object stored once for the whole server.</summary>
    public class SingleObjectService<T> : ObjectService<T> where T : class, IObjectBase
    {
        /// <summary>The stored object, or null.</summary>
        public T Get()
        {
            return LoadAll().FirstOrDefault();
        }

        /// <summary>Stores the object in place of the stored one.</summary>
        public void SaveOrUpdate(T item)
        {
            var stored = Get();
            if (stored != null)
            {
                item.Id = stored.Id;
            }
            Save(item);
        }
    }
}
