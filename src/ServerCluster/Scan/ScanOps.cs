using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Scan
{
    /// <summary>Data access for scans.</summary>
    public static class ScanOps
    {
        public static Scan Read(Access access, Guid scanId)
        {
            throw new NotImplementedException();
        }

        public static void Update(Access access, ScanLong scanLong)
        {
            throw new NotImplementedException();
        }

        public static IList<Scan> ReadAll(Access access, Guid fromContactId, Guid toContactId, DateTime fromTime, DateTime toTime, ScanType scanType)
        {
            throw new NotImplementedException();
        }

        /// <summary>The scans of the user changed since the timestamp.</summary>
        public static IList<ScanUser> ReadAll(Access access, Guid userId, DateTime timestamp)
        {
            throw new NotImplementedException();
        }

        public static Guid Insert(Access access, ScanLong scanLong, ItemNew[] itemNews)
        {
            throw new NotImplementedException();
        }

        public static void UpdateStatus(Access access, Guid scanId)
        {
            throw new NotImplementedException();
        }
    }
}
