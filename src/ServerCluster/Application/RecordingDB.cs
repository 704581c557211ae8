/*
 * Reads, inserts and updates call recordings in the database for remote clients. It works through
 * RecordingOps and EntityDao, and each method opens and disposes its own database access. Lists
 * pass through LargeQuery.HandleList before they are returned. Insert and the two-argument Update
 * change data inside a transaction, then notify team members through TeamSynchronizer using the
 * caller's session. The object has an infinite Remoting lease.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Recording;
using PELDEBEX.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application
{
    public class RecordingDB : MarshalByRefObject, IRecordingDB
    {
        #region Fields

        /// <summary>
        /// The logger is keyed to the declaring type, found by reflection on the field initialiser.
        /// It is used only to report failed inserts.
        /// </summary>
        private static readonly log4net.ILog m_logger = log4net.LogManager
                                                               .GetLogger(System.Reflection.MethodBase.
                                                                              GetCurrentMethod().DeclaringType);
        #endregion

        #region Delegate

        /// <summary>
        /// Starts as an empty delegate so it is never null. It is touched only by the OnProgress
        /// accessors.
        /// </summary>
        private ProgressEventDlg OnFileTransferred = delegate { };

        #endregion

        /// <summary>
        /// Reads the recordings visible to the user as of the given timestamp, as filtered by
        /// RecordingOps.
        /// </summary>
        public IList<RecordingUser> ReadAll(Guid userId, DateTime timestamp)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                IList<RecordingUser> recordingItemUsers = RecordingOps.ReadAll(access, userId, timestamp);
                LargeQuery.HandleList(recordingItemUsers);
                return recordingItemUsers;
            }
        }

        public RecordingLong Read(Guid recordingId)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                return RecordingOps.Read(access, recordingId);
            }
        }

        public IList<Recording.Recording> ReadAll(EntityBase entity,
                                         DateTime startTime, DateTime endTime)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                IList<Recording.Recording> recordingItemCollection =
                    RecordingOps.ReadAll(access, entity, startTime, endTime);
                LargeQuery.HandleList(recordingItemCollection);
                return recordingItemCollection;
            }
        }

        /// <summary>
        /// Same as the overload above, but it also passes the parent entity to
        /// RecordingOps.ReadAll.
        /// </summary>
        public IList<Recording.Recording> ReadAll(EntityBase entity, EntityBase parentEntity,
                                         DateTime startTime, DateTime endTime)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                IList<Recording.Recording> recordingItemCollection =
                    RecordingOps.ReadAll(access, entity, parentEntity, startTime, endTime);
                LargeQuery.HandleList(recordingItemCollection);
                return recordingItemCollection;
            }
        }

        public Guid Insert(Recording.RecordingLong recordingLong, ItemNew itemNew)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                Guid recordingId;
                try
                {
                    // On any failure the transaction is rolled back, and a TransactionException is
                    // thrown that names the session's user and this class, with the original as
                    // the inner exception.
                    access.BeginTransaction();
                    recordingId = RecordingOps.Insert(access, recordingLong, itemNew);
                    access.CommitTransaction();
                }
                catch (Exception exc)
                {
                    access.RollbackTransaction();
                    Guid requestor = CheckRights.GetUserIdFromSessionId(access,
                                                                        SessionContext.getSessionContext().SessionId);
                    string tranMessage = CheckRights.GetTransactionExceptionMessage(requestor,
                                                                                    "insert",
                                                                                    GetType().Name);
                    m_logger.Error(tranMessage);
                    throw new CustomException.TransactionException(tranMessage, exc);
                }
                // Reached only after a successful commit. Notifies team members of the new
                // recording, identified by recordingLong.Recording.Id.
                TeamSynchronizer.Synchronize(ItemType.Recording
                    , recordingLong.Recording.Id
                    , SessionContext.getSessionContext().SessionId
                    );
                return recordingId;
            }
        }

        public void Update(Recording.Recording recording)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                // A plain entity update, with no transaction, no comment-file cleanup and no team
                // notification.
                EntityDao<Recording.Recording>.Update(access, recording);
            }
        }

        public Recording.Recording Update(Recording.Recording recording, ItemNew itemNew)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                // The ItemNew timestamp is stamped with the current UTC time before it is stored.
                itemNew.Timestamp = DateTime.UtcNow;
                access.BeginTransaction();
                Recording.Recording recordingOld = EntityDao<Recording.Recording>.Read(access, recording.Id);
                // The old comment file is deleted only when one existed and the recording now
                // refers to a different one, including Guid.Empty. An unchanged CommentId keeps
                // the file.
                if (recordingOld.CommentId != Guid.Empty && recordingOld.CommentId != recording.CommentId)
                {
                    EntityDao<BinaryFile>.Delete(access, recordingOld.CommentId);
                }
                EntityDao<Recording.Recording>.Update(access, recording);
                ItemNewOps.Update(access, itemNew);
                access.CommitTransaction();
            }
            // Runs after the using block has closed the access, so synchronisation happens only
            // once the commit has succeeded.
            TeamSynchronizer.Synchronize(ItemType.Recording
                , recording.Id
                , SessionContext.getSessionContext().SessionId
                );

            return recording;
        }

        public event ProgressEventDlg OnProgress
        {
            add { OnFileTransferred += value; }
            remove
            {
                if (OnFileTransferred != null)
                    OnFileTransferred -= value;
            }
        }

        public void CancelFileUpload()
        {
        }

        /// <summary>
        /// Null gives an infinite lease, so Remoting never collects this object while its host
        /// runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
