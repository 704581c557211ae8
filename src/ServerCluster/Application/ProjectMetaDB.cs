/*
 * Passes loading and batch updating of project metadata to an injected service and returns its
 * results unchanged. A null lifetime lease keeps this remoting object from expiring.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Client;

namespace PELDEBEX.ServerCluster.Application
{
   public class ProjectMetaDB : MarshalByRefObject, IProjectMetaDB
   {
      private readonly IProjectMetaService _projectMetaService;

      public ProjectMetaDB(IProjectMetaService projectMetaService)
      {
         _projectMetaService = projectMetaService;
      }

      public IList<ProjectMeta> LoadAll()
      {
         return _projectMetaService.LoadAll();
      }
      /// <summary>
      /// The service's returned bag is handed back, not the one passed in.
      /// </summary>
      public UpdateBag<ProjectMeta> Update(UpdateBag<ProjectMeta> projectMetas)
      {
         return _projectMetaService.Update(projectMetas);
      }

      public override object InitializeLifetimeService()
      {
         return null;
      }
   }
}
