/*
 * Stores task template lists on top of IObjectDB, with paged, full and list-view loading, get by
 * id and delete by id.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ITaskTemplateListDB : IObjectDB<TaskTemplateList>
    {
        ListResponse<TaskTemplateList> LoadAll(PageSortFilter pageSortFilter);
        TaskTemplateList Get(Guid id);
        /// <summary>
        /// Returns TaskTemplateListListView rows instead of full lists.
        /// </summary>
        IList<TaskTemplateListListView> LoadAllListView();
        IList<TaskTemplateList> LoadAll();
        void Delete(Guid id);
    }
}
