/*
 * Adds to the shared object service of project properties a by-id dictionary view and a usage
 * check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public class ProjectPropertyService : ObjectService<ProjectProperty>, IProjectPropertyService
    {
        public IDictionary<Guid, ProjectProperty> LoadAllDictionary()
        {
            // ToDictionary throws if two loaded properties share an id.
            return LoadAll().ToDictionary(p => p.Id);
        }

        public bool IsInUse(Guid propertyId)
        {
            return IsUsed(propertyId);
        }
    }
}
