using System;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>An object service with the Load(id) and Delete(item) forms some services declare.</summary>
    public class ObjectCrudService<T> : ObjectService<T> where T : class, IObjectBase
    {
        public T Load(Guid id)
        {
            return Get(id);
        }

        public void Delete(T item)
        {
            Delete(item.Id);
        }
    }
}
