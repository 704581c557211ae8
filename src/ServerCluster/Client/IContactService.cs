/*
 * Contact entity service that adds loading several contacts in one call from a list of ids, and
 * listing the ids of a contact's related items of one ItemType.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IContactService : IEntityService<PELDEBEX.ServerCluster.Module.Contact, ContactListView>
    {
        IList<PELDEBEX.ServerCluster.Module.Contact> LoadAllByIds(IList<Guid> contactIds);
        IList<Guid> LoadAllRelatedItemIds(Guid contactId, ItemType itemType);
    }
}
