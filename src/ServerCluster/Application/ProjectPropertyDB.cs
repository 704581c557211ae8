/*
 * Passes saving, updating, deleting, loading and in-use checks for project properties to an
 * injected service. A null lifetime lease keeps this remoting object from expiring.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Application
{
   public class ProjectPropertyDB : MarshalByRefObject, IProjectPropertyDB
   {
      private readonly IProjectPropertyService _projectPropertyService;

      public ProjectPropertyDB(IProjectPropertyService projectPropertyService)
      {
         _projectPropertyService = projectPropertyService;
      }

      /// <summary>
      /// Only the Id of the entity returned by the service goes back to the caller, not the saved
      /// property.
      /// </summary>
      public Guid Save(ProjectProperty projectProperty)
      {
         return _projectPropertyService.Save(projectProperty).Id;
      }
      public void Update(ProjectProperty projectProperty)
      {
         _projectPropertyService.Update(projectProperty);
      }

      public void Delete(Guid propertyId)
      {
         _projectPropertyService.Delete(propertyId);
      }
      /// <summary>
      /// Returns the service's dictionary keyed by Guid, not a list.
      /// </summary>
      public IDictionary<Guid, ProjectProperty> LoadAll()
      {
         return _projectPropertyService.LoadAllDictionary();
      }
      public bool IsInUse(Guid propertyId)
      {
         return _projectPropertyService.IsInUse(propertyId);
      }

      public override object InitializeLifetimeService()
      {
         return null;
      }
   }
}
