/*
 * Stores project metadata: loads all of it and applies an UpdateBag, returning a bag.
 */
using System.Collections.Generic;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IProjectMetaDB
    {
        IList<ProjectMeta> LoadAll();
        UpdateBag<ProjectMeta> Update(UpdateBag<ProjectMeta> projectMetas);
    }
}
