using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>The shared service of the custom-field definitions of one kind of entity.</summary>
    public class MetaService<T> : ObjectService<T>, IMetaService<T> where T : EntityMeta
    {
        public IList<T> LoadAll(bool includeRemoved)
        {
            return LoadAll().Where(m => includeRemoved || !m.IsRemoved).OrderBy(m => m.Name).ToList();
        }
    }
}
