using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Scan
{
    /// <summary>Data access for scans.</summary>
    public static class ScanOps
    {
        public static Scan Read(Access access, Guid scanId)
        {
            return EntityDao<Scan>.Read(access, scanId);
        }

        public static void Update(Access access, ScanLong scanLong)
        {
            EntityDao<Scan>.Update(access, scanLong);
        }

        /// <summary>The scans between the two times, from and to the given contacts (empty: any) and of the type (All: any).</summary>
        public static IList<Scan> ReadAll(Access access, Guid fromContactId, Guid toContactId, DateTime fromTime, DateTime toTime, ScanType scanType)
        {
            return EntityDao<Scan>.LoadWhere(access, "Time BETWEEN @FromTime AND @ToTime ORDER BY Time",
                    new Parameters { { "@FromTime", fromTime }, { "@ToTime", toTime } })
                .Where(s => (fromContactId == Guid.Empty || s.FromContactId == fromContactId) &&
                            (toContactId == Guid.Empty || s.ToContactId == toContactId) &&
                            (scanType == ScanType.All || s.Type == scanType))
                .ToList();
        }

        /// <summary>The scans of the user changed since the timestamp.</summary>
        public static IList<ScanUser> ReadAll(Access access, Guid userId, DateTime timestamp)
        {
            return EntityDao<Scan>.LoadWhere(access, "Id = ANY(@Ids) ORDER BY Time",
                    new Parameters { { "@Ids", ItemOps.ChangedIds(access, userId, ItemType.Scan, timestamp) } })
                .Select(ItemOps.As<ScanUser>).ToList();
        }

        /// <summary>Stores the scan with the "new item" markers of the users it is for.</summary>
        public static Guid Insert(Access access, ScanLong scanLong, ItemNew[] itemNews)
        {
            Guid scanId = EntityDao<Scan>.Insert(access, scanLong);
            foreach (ItemNew itemNew in itemNews ?? new ItemNew[0])
            {
                ItemOps.AddMarker(access, itemNew, scanId, ItemType.Scan);
            }
            return scanId;
        }

        /// <summary>Marks the scan as read.</summary>
        public static void UpdateStatus(Access access, Guid scanId)
        {
            ItemOps.Change<Scan>(access, scanId, s => s.IsRead = true);
        }
    }
}
