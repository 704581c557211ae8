/*
 * Loads task-to-contact rows in the page, sort and filter given.
 */
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ITaskToContactService
    {
        ListResponse<TaskToContact> LoadAll(PageSortFilter pageSortFilter);
    }
}
