/*
 * Loads all stored form layout configurations, sorted by name, opening and disposing its own
 * database access for each call.
 */
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Server.Config
{
    /// <summary>
    /// The stored form configurations.
    /// </summary>
    public class FormConfigDao : IFormConfigDao
    {
        public IList<FormConfig> LoadAll()
        {
            using (Access access = Access.NewAccess())
            {
                return EntityDao<FormConfig>.LoadWhere(access, "ORDER BY Name");
            }
        }
    }
}
