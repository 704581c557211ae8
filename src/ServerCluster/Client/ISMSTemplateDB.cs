/*
 * Stores SMS message templates on top of IObjectDB, with paged and full loading, get by id and
 * delete by id.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ISMSTemplateDB : IObjectDB<MessageTemplate>
    {
        /// <summary>
        /// The paged overload returns a ListResponse shaped by the PageSortFilter; the overload
        /// without arguments returns a plain list.
        /// </summary>
        ListResponse<MessageTemplate> LoadAll(PageSortFilter pageSortFilter);
        MessageTemplate Get(Guid id);
        IList<MessageTemplate> LoadAll();
        void Delete(Guid id);
    }
}
