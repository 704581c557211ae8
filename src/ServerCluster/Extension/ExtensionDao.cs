/*
 * Reads custom-field records of one type, opening and disposing a fresh database access for each
 * load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Extension
{
    /// <summary>Reads the custom-field values of one kind of record.</summary>
    public class ExtensionDao<T> where T : ObjectExtension
    {
        public IList<T> LoadAll()
        {
            using (Access access = Access.NewAccess())
            {
                return EntityDao<T>.LoadAll(access);
            }
        }

        public IList<T> LoadAllByIds(IList<Guid> ids)
        {
            // Duplicate ids collapse in the set. A null list throws from the HashSet constructor.
            // All records are loaded and then filtered in memory.
            var wanted = new HashSet<Guid>(ids);
            return LoadAll().Where(e => wanted.Contains(e.Id)).ToList();
        }
    }
}
