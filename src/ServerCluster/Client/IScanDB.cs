/*
 * Reads, inserts and updates scans, reads the scans between two contacts within a time span, and
 * reads a user's scans since a timestamp.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.ServerCluster.Scan;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IScanDB
    {
        Scan.Scan Read(Guid scanId);
        void Update(ScanLong scanLong);
        IList<Scan.Scan> ReadAll(Guid fromContactId, Guid toContactId, DateTime fromTime, DateTime toTime, ScanType scanType);
        IList<ScanUser> ReadAll(Guid userId, DateTime timestamp);
        /// <summary>
        /// Inserts the scan together with an array of new items and returns a Guid.
        /// </summary>
        Guid Insert(ScanLong scanLong, ItemNew[] itemNews);
        void UpdateStatus(Guid scanId);
        Scan.Scan Update(Scan.Scan scan, ItemNew itemNew);

        /// <summary>
        /// Raised with file transfer progress; CancelFileUpload stops an upload in progress.
        /// </summary>
        event EventHandler<FileTransferEventArgs> OnProgress;
        void CancelFileUpload();
    }
}
