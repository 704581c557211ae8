using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Server.Config
{
    /// <summary>
    /// The stored form configurations.
    /// </summary>
    public interface IFormConfigDao
    {
        IList<FormConfig> LoadAll();
    }
}
