/*
 * Reads and writes scan records for remote callers. Each call opens a fresh database access that
 * its using block disposes when the call ends. Reads go straight to ScanOps, and lists pass
 * through LargeQuery before they are returned. Insert runs in a transaction that rolls back, logs
 * and rethrows on failure. The two-argument Update deletes a replaced comment file and saves the
 * scan and its item record in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Extensions.Logging;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.CustomException;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.ServerCluster.Scan;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Application
{
    public class ScanDB : MarshalByRefObject, IScanDB
    {
        /// <summary>
        /// Logger named after this class, found through reflection on the current method's
        /// declaring type.
        /// </summary>
        private static readonly ILogger _logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        public event EventHandler<FileTransferEventArgs> OnProgress;
        public override object InitializeLifetimeService()
        {
            return null;
        }
        public Scan.Scan Read(Guid scanId)
        {
            // Each call gets its own access, and the using block disposes it even when ScanOps
            // throws.
            using (var access = Access.NewAccess())
            {
                return ScanOps.Read(access, scanId);
            }
        }

        public void Update(ScanLong scanLong)
        {
            using (var access = Access.NewAccess())
            {
                ScanOps.Update(access, scanLong);
            }
        }

        public IList<Scan.Scan> ReadAll(Guid fromContactId, Guid toContactId, DateTime fromTime, DateTime toTime, ScanType scanType)
        {
            using (var access = Access.NewAccess())
            {
                var scans = ScanOps.ReadAll(access, fromContactId, toContactId, fromTime, toTime, scanType);
                LargeQuery.HandleList(scans);
                return scans;
            }
        }

        public IList<ScanUser> ReadAll(Guid userId, DateTime timestamp)
        {
            using (var access = Access.NewAccess())
            {
                var scanUsers = ScanOps.ReadAll(access, userId, timestamp);
                LargeQuery.HandleList(scanUsers);
                return scanUsers;
            }
        }

        public Guid Insert(ScanLong scanLong, ItemNew[] itemNews)
        {
            using (var access = Access.NewAccess())
            {
                try
                {
                    // The insert runs in a transaction so that a failure inside ScanOps.Insert
                    // leaves no partial write.
                    access.BeginTransaction();
                    var scanId = ScanOps.Insert(access, scanLong, itemNews);
                    access.CommitTransaction();
                    return scanId;
                }
                catch (Exception ex)
                {
                    // Rollback happens first. A message is then built from the session's user id,
                    // the exception and this class name, logged, and thrown with the original
                    // exception kept as the inner one.
                    access.RollbackTransaction();
                    var transactionExceptionMessage = CheckRights.GetTransactionExceptionMessage(CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId), ex, this.GetType().Name);
                    _logger.LogError(ex, transactionExceptionMessage);
                    throw new TransactionException(transactionExceptionMessage, ex);
                }
            }
        }

        public void UpdateStatus(Guid scanId)
        {
            using (var access = Access.NewAccess())
            {
                ScanOps.UpdateStatus(access, scanId);
            }
        }

        public Scan.Scan Update(Scan.Scan scan, ItemNew itemNew)
        {
            using (var access = Access.NewAccess())
            {
                // The item's timestamp is set to the current UTC time before saving, replacing any
                // value the caller sent.
                itemNew.Timestamp = DateTime.UtcNow;

                access.BeginTransaction(); // HERE BEGIN transaction
                // The stored copy is read so its comment id can be compared with the incoming one.
                var savedScan = EntityDao<Scan.Scan>.Read(access, scan.Id);
                // When the stored scan has a comment and the incoming scan points to a different
                // one or to none, the old binary file is deleted. For example, stored X and
                // incoming Y deletes X, while a stored empty id deletes nothing.
                if (savedScan.CommentId != Guid.Empty && savedScan.CommentId != scan.CommentId)
                {
                    EntityDao<BinaryFile.BinaryFile>.Delete(access, savedScan.CommentId);
                }

                EntityDao<Scan.Scan>.Update(access, scan);
                ItemNewOps.Update(access, itemNew);
                access.CommitTransaction(); //Here COMMIT transaction

                // Returns the same scan object that was passed in, not a reread copy.
                return scan;
            }
        }

        public void CancelFileUpload()
        {
        }
    }
}
