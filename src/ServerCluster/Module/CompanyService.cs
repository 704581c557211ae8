/*
 * Keeps deleted companies stored: Remove only sets IsRemoved through ItemOps.Change, and each read
 * override filters flagged companies out of the base results. As a result, a removed company is
 * never returned from LoadAll, LoadAllByIds or Get.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>Companies; a deleted company stays stored, marked removed, and is read no more.</summary>
    public class CompanyService : EntityService<Company, CompanyListView>, ICompanyService
    {
        public override IList<Company> LoadAll()
        {
            return base.LoadAll().Where(c => !c.IsRemoved).ToList();
        }

        public override IList<Company> LoadAllByIds(IList<Guid> ids)
        {
            return base.LoadAllByIds(ids).Where(c => !c.IsRemoved).ToList();
        }

        public override Company Get(Guid id)
        {
            var company = base.Get(id);
            // A missing company gives null == false, which is false, so null is returned without
            // an exception, just as for a removed one.
            return company?.IsRemoved == false ? company : null;
        }

        protected override void Remove(Access access, Guid id)
        {
            ItemOps.Change<Company>(access, id, c => c.IsRemoved = true);
        }
    }
}
