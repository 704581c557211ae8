/*
 * Loads every stored FormConfig in one list.
 */
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Server.Config;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IFormConfigDB
    {
        IList<FormConfig> LoadAll();
    }
}
