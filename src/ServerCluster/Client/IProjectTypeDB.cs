/*
 * Project type store contract. Besides single Save (returning a Guid), Update and Delete, it has
 * IsUsed and a batch Update taking and returning an UpdateBag.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IProjectTypeDB
    {
        Guid Save(ProjectType projectType);
        void Update(ProjectType projectType);
        void Delete(Guid projectTypeId);
        IList<ProjectType> LoadAll();
        bool IsUsed(Guid id);
        UpdateBag<ProjectType> Update(UpdateBag<ProjectType> projectTypes);
    }
}
