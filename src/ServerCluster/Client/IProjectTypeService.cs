/*
 * Declares the project type service, adding an Update that returns a ProjectType.
 */
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IProjectTypeService : IObjectService<ProjectType>
    {
        ProjectType Update(ProjectType projectType);
    }
}
