/*
 * Fax service for clients, with two halves. Sending, previewing, restarting and cover-page lookups
 * are forwarded to a remote fax server, which is reached through a Remoting proxy built from a
 * URI. Reads, inserts, updates and deletes go directly to the database through FaxOps and
 * EntityDao. Each database call opens and disposes its own access. Calls that add, remove or
 * change participants afterwards notify team members through TeamSynchronizer, using the caller's
 * session from SessionContext. Failures in the remote calls are logged and rethrown as wrapped
 * exceptions carrying m_errMessage.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.CustomException;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Fax;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application
{
    public class FaxServerProxy : MarshalByRefObject, IFaxDB
    {
        #region Delegate

        /// <summary>
        /// Starts as an empty delegate, so the field is never null, even with no subscribers.
        /// </summary>
        private ProgressEventDlg OnFileTransferred = delegate { };

        #endregion

        #region Fields

        private static readonly log4net.ILog m_logger = log4net.LogManager
                                                               .GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Prefix for every error message built when a remote fax-server call fails. The original
        /// exception message follows it in brackets.
        /// </summary>
        private const string m_errMessage = "Failed to communicate with PELDEBEX fax server!";
        private readonly IFaxServer m_proxyObj;

        #endregion

        #region Constructor

        /// <summary>
        /// Activator.GetObject only builds a client-side proxy for the URI and does not contact the
        /// server. Connection problems therefore show up on the first remote call, not here. If an
        /// exception does occur, it is logged and m_proxyObj stays null.
        /// </summary>
        public FaxServerProxy(string faxServerUri)
        {
            try
            {
                m_proxyObj = (IFaxServer)Activator.GetObject(typeof(IFaxServer),
                                                                                faxServerUri);
                m_logger.Info("FaxServer proxy created.");
            }
            catch (Exception ex)
            {
                String errMsg = "Error occurred when connecting FaxServiceProxy [" + ex.Message + "]";
                m_logger.Error(errMsg, ex);
            }
        }

        #endregion

         /// <summary>
        /// Read the fax item collection from DB
        /// </summary>
        /// <returns>The fax item list</returns>
        public IList<FaxItemUser> ReadAll(Guid userId, DateTime timestamp)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                IList<FaxItemUser> faxItemUsers = FaxOps.ReadAll(access, userId, timestamp);
                // The list is handed to LargeQuery.HandleList before it is returned. The same step
                // appears in every list read in this class.
                LargeQuery.HandleList(faxItemUsers);
                return faxItemUsers;
            }
        }
        /// <summary>
        /// Read the fax
        /// </summary>
        /// <returns>The fax</returns>
        public FaxLong Read(Guid faxId, bool ifDownloadFaxFile)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                // The access is disposed after FaxOps.Read has produced its result, because the
                // using block exits on return.
                return FaxOps.Read(access, faxId);
            }
        }
         /// <summary>
        /// Read the fax list from db
        /// </summary>        
        ///  <param name="startTime">start time</param>      
        /// <param name="endTime">end time</param> 
        /// <returns>the final fax List</returns>
        public IList<Fax.Fax> ReadAll(EntityBase entity,
                                         ItemDirection direction,
                                         DateTime startTime, DateTime endTime)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                IList<Fax.Fax> faxItemCollection =
                    FaxOps.ReadAll(access, entity, direction, startTime, endTime);
                LargeQuery.HandleList(faxItemCollection);
                return faxItemCollection;
            }
        }

        /// <summary>
        /// Read the fax list from db
        /// </summary>        
        ///  <param name="startTime">start time</param>      
        /// <param name="endTime">end time</param> 
        /// <returns>the final fax List</returns>
        public IList<Fax.Fax> ReadAll(EntityBase entity, EntityBase parentEntity,
                                         ItemDirection direction,
                                         DateTime startTime, DateTime endTime)
        {
            // Same as the overload above, but it also passes the parent entity to FaxOps.ReadAll.
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                IList<Fax.Fax> faxItemCollection =
                    FaxOps.ReadAll(access, entity, parentEntity, direction, startTime, endTime);
                LargeQuery.HandleList(faxItemCollection);
                return faxItemCollection;
            }
        }

        public void Delete(Guid faxId, EntityBase entity)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                // Participants and item relations are read before FaxOps.Delete runs, so
                // Synchronize is given the set as it stood before removal.
                IList<Guid> participants = TeamSynchronizer.GetParticipants(
                    ItemType.Fax, faxId);
                IList<ItemRelation> itemRelations = TeamSynchronizer.GetItemRelations(ItemType.Fax, faxId);

                FaxOps.Delete(access, faxId, entity);

                TeamSynchronizer.Synchronize(ItemType.Fax
                    , faxId
                    , SessionContext.getSessionContext().SessionId
                    , participants
                    , itemRelations
                    );
            }
        }

        /// <summary>
        /// PreviewFax
        /// </summary>
        /// <param name="outgoingFax">FaxSendRequest</param>
        /// <returns>FaxSendResult</returns>
        public string PreviewFax(FaxSendRequest outgoingFax)
        {
            try
            {
                m_logger.Info("Client preview fax");
                return m_proxyObj.PreviewFax(outgoingFax);
            }
            catch (Exception exp)
            {
                // The wrapped ApplicationException carries only the message, not the original
                // exception. Only the original's message text survives.
                string errorMessage = string.Format("{0}[{1}] ",
                                                    m_errMessage, exp.Message);
                m_logger.Error(errorMessage);
                throw new ApplicationException(errorMessage);
            }
        }

        /// <summary>
        /// SendFax
        /// </summary>
        /// <param name="outgoingFax">FaxSendRequest</param>
        /// <returns>
        /// FaxSendResult
        /// </returns>
        public IList<Fax.Fax> SendFax(FaxSendRequest outgoingFax)
        {
            try
            {
                m_logger.Info("Client send fax");
                return m_proxyObj.SendFax(outgoingFax);
            }
            catch (Exception exp)
            {
                string errorMessage = string.Format("{0}[{1}] ",
                                                    m_errMessage, exp.Message);
                m_logger.Error(errorMessage);
                // Unlike PreviewFax and RestartFax, this wraps in PELDEBEXFaxException and keeps
                // the original exception as the inner exception.
                throw new PELDEBEXFaxException(errorMessage, exp);
            }
        }

        /// <summary>
        /// RestartFax
        /// </summary>
        /// <param name="jobId">JobId</param>
        public void RestartFax(string jobId)
        {
            try
            {
                m_proxyObj.RestartFax(jobId);
                // Logged only after the remote call returns. A failed restart produces only the
                // error log.
                m_logger.Info(string.Format("Client restart fax [{0}]", jobId));
            }
            catch (Exception exp)
            {
                string errorMessage = string.Format("{0}[{1}] ",
                                                    m_errMessage, exp.Message);
                m_logger.Error(errorMessage);
                throw new ApplicationException(errorMessage);
            }
        }

        /// <summary>
        /// A list of available cover page names
        /// </summary>
        /// <returns></returns>
        public IList<FaxCoverPage> GetCoverPageList()
        {
            try
            {
                m_logger.Info("Client get cover page list");
                return m_proxyObj.GetCoverPageList();
            }
            catch (Exception exp)
            {
                string errorMessage = string.Format("{0}[{1}] ",
                                                    m_errMessage, exp.Message);
                m_logger.Error(errorMessage);

                // Wrapped the same way as SendFax, with the original exception kept as the inner
                // exception.
                throw new PELDEBEXFaxException(errorMessage, exp);
            }
        }

         public Fax.Fax Update(Fax.Fax fax, ItemNew itemNew)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                // The ItemNew timestamp is set to the current UTC time before it is stored with
                // ItemNewOps.Update.
                itemNew.Timestamp = DateTime.UtcNow;
                access.BeginTransaction();
                Fax.Fax faxOld = EntityDao<Fax.Fax>.Read(access, fax.Id);
                // The previous comment file is deleted only when one existed and the fax now
                // points elsewhere. Old A and new B deletes A. Old A and new Empty deletes A. Old
                // Empty deletes nothing. Old A and new A keeps A.
                if (faxOld.CommentId != Guid.Empty && faxOld.CommentId != fax.CommentId)
                {
                    EntityDao<BinaryFile>.Delete(access, faxOld.CommentId);
                }
                EntityDao<Fax.Fax>.Update(access, fax);
                ItemNewOps.Update(access, itemNew);
                // The fax row, the comment-file deletion and the ItemNew update are committed
                // together.
                access.CommitTransaction();

                return fax;
            }
        }

        /// <summary>
        /// Custom accessors store handlers in OnFileTransferred. Because that field starts as an
        /// empty delegate, removing the last handler leaves it non-null.
        /// </summary>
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
        /// Returning null gives this Remoting object an infinite lease.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public Guid Insert(FaxLong faxLong)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                Guid faxId;
                try
        {
                    // Only FaxOps.Insert runs inside the transaction. On any exception it is
                    // rolled back, and a TransactionException is thrown that names the requesting
                    // user and this class.
                    access.BeginTransaction();
                    faxId = FaxOps.Insert(access, faxLong);
                    access.CommitTransaction();
                }
                catch (Exception exc)
                {
                    access.RollbackTransaction();
                    // The requesting user is resolved from the current session ID, only to build
                    // the error message.
                    Guid requestor = CheckRights.GetUserIdFromSessionId(access, SessionContext.getSessionContext().SessionId);
                    string tranMessage = CheckRights.GetTransactionExceptionMessage(requestor,
                                                                                    "insert",
                                                                                    GetType().Name);
                    m_logger.Error(tranMessage);
                    throw new TransactionException(tranMessage, exc);
                }
                // Synchronisation runs only after a successful commit. It uses faxLong.Fax.Id, not
                // the returned faxId.
                TeamSynchronizer.Synchronize(ItemType.Fax
                    , faxLong.Fax.Id
                    , SessionContext.getSessionContext().SessionId
                    );
                return faxId;
            }
        }

        public string ReadPath(Guid binaryFileId)
        {
            return null;
        }

        public string PreviewFile(string serveTempPath)
        {
            return null;
        }

        public void Update(Fax.Fax fax)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                // Runs without an explicit transaction and does not notify team members.
                FaxOps.Update(access, fax);
            }
        }

        public void RemoveFaxItem(Guid faxId)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {

                FaxOps.RemoveFax(access, faxId);
                // Members are notified after the fax is removed, while the access is still open.
                TeamSynchronizer.Synchronize(ItemType.Fax
                    , faxId
                    , SessionContext.getSessionContext().SessionId
                    );
    }
        }
    }
}
