/*
 * Stores project properties: Save returns a Guid, and update, delete and an in-use check all work
 * by id.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IProjectPropertyDB
    {
        Guid Save(ProjectProperty projectProperty);
        void Update(ProjectProperty projectProperty);
        void Delete(Guid propertyId);
        /// <summary>
        /// Returns every property in a dictionary keyed by Guid instead of as a list.
        /// </summary>
        IDictionary<Guid, ProjectProperty> LoadAll();
        bool IsInUse(Guid propertyId);
    }
}
