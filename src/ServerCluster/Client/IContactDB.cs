/*
 * Contact data access on top of IEntityDB. It adds loading contacts by a list of ids and lookups
 * of a contact's company ids, related item ids and shared user ids. It also lists sync headers
 * changed after a time for a user. GetProgress, Cancel and EndRequest each take a Guid request id
 * for a long-running request.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IContactDB : IEntityDB<PELDEBEX.ServerCluster.Module.Contact, ContactListView>
    {
        IList<PELDEBEX.ServerCluster.Module.Contact> LoadAllByIds(IList<Guid> contactIds);
        IList<Guid> LoadAllCompanyIds(Guid contactId);
        IList<Guid> LoadAllRelatedItemIds(Guid contactId, ItemType itemType);
        IList<Guid> LoadAllSharedUserIds(Guid contactId);
        IList<ContactSyncHeader> LoadAllContactSyncHeaders(Guid userId, DateTime lastModified);
        AsyncRequestProgress GetProgress(Guid requestId);
        void Cancel(Guid requestId);
        void EndRequest(Guid requestId);
    }
}
