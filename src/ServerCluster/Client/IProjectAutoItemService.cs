/*
 * Declares the project auto item service; Update returns an item, and Delete returns nothing.
 */
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IProjectAutoItemService : IObjectService<ProjectAutoItem>
    {
        ProjectAutoItem Update(ProjectAutoItem autoItem);
        void Delete(ProjectAutoItem autoItem);
    }
}
