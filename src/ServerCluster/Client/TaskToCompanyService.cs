/*
 * Implements ITaskToCompanyService with an empty body, adding no members.
 */
namespace PELDEBEX.ServerCluster.Client
{
    public class TaskToCompanyService : ITaskToCompanyService
    {
    }
}
