/*
 * Stores task metadata: loads all of it and applies an UpdateBag.
 */
using System.Collections.Generic;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ITaskMetaDB
    {
        IList<TaskMeta> LoadAll();
        UpdateBag<TaskMeta> Update(UpdateBag<TaskMeta> taskMetas);
    }
}
