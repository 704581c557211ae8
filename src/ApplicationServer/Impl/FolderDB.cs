/*
 * Exposes folder operations and folder-document lookups to remote callers, opening a fresh Access
 * for each call and handing it to FolderOps, which does the database work. Reads, Rename and Move
 * run on that connection without an explicit transaction. Insert and Delete wrap their FolderOps
 * call in a ReadUncommitted transaction that is committed on success. On any failure those two
 * roll back, build a message naming the session's user, log it, and rethrow it as a
 * TransactionException that keeps the original as its inner exception. Document lists pass through
 * LargeQuery.HandleList before they are returned.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Extensions.Logging;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.CustomException;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Document;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Application
{
    public class FolderDB : MarshalByRefObject, IFolderDB
    {
        /// <summary>
        /// The logger is keyed to FolderDB: inside a static field initializer the current method
        /// belongs to this class, so DeclaringType resolves to FolderDB.
        /// </summary>
        private static readonly ILogger s_logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Returning null gives the remoting lease no expiry, so the instance is not dropped while
        /// remote clients still hold references to it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public IList<Folder> ReadAll(Object.Entity entity)
        {
            // Each call gets its own Access, and it is disposed only after the return value has
            // been produced and control leaves the using block.
            using (Access access = Access.NewAccess(""))
            {
                return FolderOps.ReadAll(access, entity);
            }
        }

        public FolderShort FolderRoot(Object.Entity entity)
        {
            using (Access access = Access.NewAccess(""))
            {
                return FolderOps.FolderRoot(access, entity);
            }
        }

        public IList<FolderShort> FoldersFromParentId(Guid parentId)
        {
            using (Access access = Access.NewAccess(""))
            {
                return FolderOps.FoldersFromParentId(access, parentId);
            }
        }

        public IList<DocumentMid> DocumentsFromEntity(Object.Entity entity)
        {
            using (Access access = Access.NewAccess(""))
            {
                var result = FolderOps.DocumentsFromEntity(access, entity);
                // The list goes through LargeQuery.HandleList before the caller receives it;
                // DocumentsFromFolderId does the same with its result.
                LargeQuery.HandleList(result);
                return result;
            }
        }

        public IList<Document.Document> DocumentsFromFolderId(Guid folderId)
        {
            using (Access access = Access.NewAccess(""))
            {
                var result = FolderOps.DocumentsFromFolderId(access, folderId);
                LargeQuery.HandleList(result);
                return result;
            }
        }

        public Guid Insert(Folder folder, Object.Entity entity)
        {
            using (Access access = Access.NewAccess(""))
            {
                try
                {
                    // The transaction begins inside the try, so a failure in FolderOps.Insert or
                    // in the commit itself reaches the rollback below.
                    access.BeginTransaction(IsolationLevel.ReadUncommitted);
                    Guid result = FolderOps.Insert(access, folder, entity);
                    access.CommitTransaction();
                    return result;
                }
                catch(Exception ex)
                {
                    // Rollback comes first, so the user-id lookup for the message runs on the same
                    // Access after the failed transaction has ended; if that lookup throws, its
                    // exception replaces the original one.
                    access.RollbackTransaction();

                    string errorMessage = CheckRights.GetTransactionExceptionMessage(
                                    CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId),
                                    "ApplicationServer.Impl.FolderDB.Insert",
                                    GetType().Name);

                    s_logger.LogError(ex, errorMessage);

                    // Callers see a TransactionException for any failure inside the try, with the
                    // underlying cause kept as the inner exception.
                    throw new TransactionException(errorMessage, ex);
                }
            }
        }

        public void Rename(Guid folderId, string newName)
        {
            using (Access access = Access.NewAccess(""))
            {
                // Rename and Move call FolderOps without BeginTransaction, so any atomicity rests
                // on FolderOps itself.
                FolderOps.Rename(access, folderId, newName);
            }
        }

        public void Move(Guid folderId, Guid parentId)
        {
            using (Access access = Access.NewAccess(""))
            {
                FolderOps.Move(access, folderId, parentId);
            }
        }

        public void Delete(Guid folderId, Object.Entity entity)
        {
            using (Access access = Access.NewAccess(""))
            {
                // Unlike Insert, the user id is resolved before the transaction and outside the
                // try, so a failure here propagates unwrapped and no rollback is attempted.
                Guid userId = CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId);
                try
                {
                    access.BeginTransaction(IsolationLevel.ReadUncommitted);
                    FolderOps.Delete(access, folderId, entity);
                    access.CommitTransaction();
                }
                catch (Exception ex)
                {
                    access.RollbackTransaction();

                    string errorMessage = CheckRights.GetTransactionExceptionMessage(
                                userId,
                                "ApplicationServer.Impl.FolderDB.Delete",
                                GetType().Name);

                    s_logger.LogError(ex, errorMessage);

                    throw new TransactionException(errorMessage, ex);
                }
            }
        }
    }
}
