/*
 * Stores project auto items, with loading of all items and single-item update, delete and save.
 */
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IProjectAutoItemDB
    {
        IList<ProjectAutoItem> LoadAll();
        void Update(ProjectAutoItem autoItem);
        void Delete(ProjectAutoItem autoItem);
        void Save(ProjectAutoItem autoItem);
    }
}
