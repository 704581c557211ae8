using System.Collections.Generic;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>The shared members of the custom-field definition services.</summary>
    public interface IMetaService<T> : IObjectService<T> where T : EntityMeta
    {
        IList<T> LoadAll(bool includeRemoved);
    }
}
