/*
 * Stores project categories through EntityDao, opening and disposing a PELDEBEXAppService Access
 * context on each call; its null lease means remoting never expires it.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Application
{
    public class ProjectCategoryDB : MarshalByRefObject, IProjectCategoryDB
    {
        /// <summary>
        /// Save always goes through Insert and returns the id that Insert produces; changing an
        /// existing category needs Update.
        /// </summary>
        public Guid Save(ProjectCategory projectCategory)
        {
            using (Access ctx = Access.NewAccess("PELDEBEXAppService"))
            {
                return EntityDao<ProjectCategory>.Insert(ctx, projectCategory);
            }
        }

        public void Update(ProjectCategory projectCategory)
        {
            using (Access ctx = Access.NewAccess("PELDEBEXAppService"))
            {
                EntityDao<ProjectCategory>.Update(ctx, projectCategory);
            }
        }

        public void Delete(Guid projectCategoryId)
        {
            using(Access ctx = Access.NewAccess("PELDEBEXAppService"))
            {
                EntityDao<ProjectCategory>.Delete(ctx, projectCategoryId);
            }
        }

        public IList<ProjectCategory> LoadAll()
        {
            using (Access ctx = Access.NewAccess("PELDEBEXAppService"))
            {
                return EntityDao<ProjectCategory>.LoadAll(ctx,120);
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
