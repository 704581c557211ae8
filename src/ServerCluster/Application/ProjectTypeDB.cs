/*
 * Exposes project type storage as a WCF service with one shared instance that accepts concurrent
 * calls. Each operation hands its arguments straight to the injected IProjectTypeService and
 * returns the result unchanged.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Application
{
	/// <summary>
	/// Description: ProjectTypeDB
	/// </summary>
	[CLSCompliant(false)]
	[ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
	public class ProjectTypeDB : MarshalByRefObject, IProjectTypeDB
	{
		private readonly IProjectTypeService _projectTypeService;

		public ProjectTypeDB(IProjectTypeService projectTypeService)
		{
			_projectTypeService = projectTypeService;
		}

		#region Save, Update, Delete, LoadAll

		public Guid Save(ProjectType projectType)
		{
			// Only the id of the entity that the service saved is returned to the caller.
			return _projectTypeService.Save(projectType).Id;
		}

		public void Update(ProjectType projectType)
		{
			_projectTypeService.Update(projectType);
		}

		public void Delete(Guid projectTypeId)
		{
			_projectTypeService.Delete(projectTypeId);
		}

		public IList<ProjectType> LoadAll()
		{
			return _projectTypeService.LoadAll();
		}

		public bool IsUsed(Guid id)
		{
			return _projectTypeService.IsUsed(id);
		}

		/// <summary>
		/// Batch overload: the service applies the whole bag, and its returned bag goes back to the
		/// caller as is.
		/// </summary>
		public UpdateBag<ProjectType> Update(UpdateBag<ProjectType> projectTypes)
		{
			return _projectTypeService.Update(projectTypes);
		}

		/// <summary>
		/// A null lease keeps the remoted instance alive until its application domain unloads.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		#endregion Save, Update, Delete, LoadAll
	}
}
