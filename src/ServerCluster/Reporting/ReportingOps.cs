/*
 * Thin data access for saved report definitions.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Reporting
{
    /// <summary>Data access for the saved report definitions.</summary>
    public static class ReportingOps
    {
        /// <summary>
        /// Returns the object passed in, after storing it.
        /// </summary>
        public static Reporting Insert(Access access, Reporting reporting)
        {
            EntityDao<Reporting>.Insert(access, reporting);
            return reporting;
        }

        public static Reporting Read(Access access, Guid id)
        {
            return EntityDao<Reporting>.Read(access, id);
        }

        public static IList<Reporting> ReadAll(Access access)
        {
            // The condition holds only an ordering, so every definition is returned, sorted by
            // name.
            return EntityDao<Reporting>.LoadWhere(access, "ORDER BY Name");
        }

        public static void Delete(Access access, Guid id)
        {
            EntityDao<Reporting>.Delete(access, id);
        }

        public static Reporting Update(Access access, Reporting reporting)
        {
            EntityDao<Reporting>.Update(access, reporting);
            // Read back after the update, so the caller gets the stored values rather than its own
            // object.
            return Read(access, reporting.Id);
        }
    }
}
