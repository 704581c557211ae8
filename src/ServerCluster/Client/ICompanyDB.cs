/*
 * Company data contract on top of IEntityDB. It adds the related contact, item and shared-user
 * ids, and the progress, cancellation and ending of a long request by request id.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ICompanyDB : IEntityDB<Company, CompanyListView>
    {
        IList<Guid> LoadAllContactIds(Guid companyId);
        IList<Guid> LoadAllRelatedItemIds(Guid companyId, ItemType itemType);
        IList<Guid> LoadAllSharedUserIds(Guid companyId);
        AsyncRequestProgress GetProgress(Guid requestId);
        void Cancel(Guid requestId);
        void EndRequest(Guid requestId);
    }
}
