/*
 * Declares the project property service, adding an update, a dictionary load and an in-use check
 * to IObjectService.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IProjectPropertyService : IObjectService<ProjectProperty>
    {
        ProjectProperty Update(ProjectProperty projectProperty);
        IDictionary<Guid, ProjectProperty> LoadAllDictionary();
        bool IsInUse(Guid propertyId);
    }
}
