/*
 * Stores and retrieves Word templates in the core database through MSWordTemplateOps. Reads open
 * an Access and run a single query without a transaction. Insert, Update and Delete each wrap
 * their work in a transaction at ReadUncommitted isolation. On any exception they roll back, build
 * a message from the session's user and a resource sentence, log the failure and rethrow it as
 * TransactionException with the original exception as the inner one. Callers therefore see either
 * the full change or none of it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.CustomException;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// MSWordTemplateDB.
    /// </summary>
    public class MSWordTemplateDB : MarshalByRefObject, IMSWordTemplateDB
    {
        /// <summary>
        /// One logger shared by all instances, named after the declaring type.
        /// </summary>
        private static readonly ILogger s_log = AppLogger.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

        public MSWordTemplate Read(Guid templateId)
        {
            using (var access = Access.NewAccess(LocalDBConnection.GetCoreDBConnectionString()))
                return MSWordTemplateOps.LoadByTemplateId(access, templateId);
        }

        public MSWordTemplate ReadDefault(MSWordTemplateType templateType)
        {
            using (var access = Access.NewAccess(LocalDBConnection.GetCoreDBConnectionString()))
                return MSWordTemplateOps.ReadDefault(access, templateType);
        }

        public IList<MSWordTemplate> ReadAll(MSWordTemplateType templateType)
        {
            using (var access = Access.NewAccess(LocalDBConnection.GetCoreDBConnectionString()))
                return MSWordTemplateOps.LoadByTemplateType(access, templateType);
        }

        public Guid Insert(MSWordTemplate template)
        {
            using (var access = Access.NewAccess(LocalDBConnection.GetCoreDBConnectionString()))
            {
                try
                {
                    // The transaction must begin before the insert so that a failure can be undone
                    // by the rollback in the catch.
                    access.BeginTransaction(IsolationLevel.ReadUncommitted);
                    var templateId = MSWordTemplateOps.Insert(access, template);
                    // The new id is returned only after the commit, so callers never get an id for
                    // a row that was rolled back.
                    access.CommitTransaction();
                    return templateId;
                }
                catch (Exception ex)
                {
                    // The rollback runs first, and the message lookup that follows uses the same
                    // Access.
                    access.RollbackTransaction();
                    // Resolves the user behind the current SessionContext's session id, then
                    // combines that user, a resource sentence and this class's name into the
                    // message for the exception.
                    string msg = CheckRights.GetTransactionExceptionMessage(CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId), PELDEBEXResources.GetSentence7230(), this.GetType().Name);
                    s_log.LogError(ex, "Failed to handle Insert transaction in PELDEBEX.ServerCluster.Application.MSWordTemplateDB.Insert.");
                    // The original exception is kept as the inner exception, so its details
                    // survive alongside the user-facing message.
                    throw new TransactionException(msg, ex);
                }
            }
        }

        public void Update(MSWordTemplate template)
        {
            using (var access = Access.NewAccess(LocalDBConnection.GetCoreDBConnectionString()))
            {
                try
                {
                    access.BeginTransaction(IsolationLevel.ReadUncommitted);
                    MSWordTemplateOps.Update(access, template);
                    access.CommitTransaction();
                }
                catch (Exception ex)
                {
                    access.RollbackTransaction();
                    // Same recovery path as Insert, but with a different resource sentence for the
                    // message.
                    string msg = CheckRights.GetTransactionExceptionMessage(CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId), PELDEBEXResources.GetSentence7540(), this.GetType().Name);
                    s_log.LogError(ex, "Failed to handle Update transaction in PELDEBEX.ServerCluster.Application.MSWordTemplateDB.Update.");
                    throw new TransactionException(msg, ex);
                }
            }
        }

        public void Delete(Guid templateId)
        {
            using (var access = Access.NewAccess(LocalDBConnection.GetCoreDBConnectionString()))
            {
                try
                {
                    access.BeginTransaction(IsolationLevel.ReadUncommitted);
                    // The template is loaded inside the transaction because its BinaryFileId is
                    // needed to delete the stored file.
                    MSWordTemplate template = MSWordTemplateOps.LoadByTemplateId(access, templateId);
                    MSWordTemplateOps.Delete(access, template);
                    // The template row and its binary file are deleted in the same transaction, so
                    // a failure on either step rolls back both.
                    EntityDao<BinaryFile.BinaryFile>.Delete(access, template.BinaryFileId);
                    access.CommitTransaction();
                }
                catch (Exception ex)
                {
                    access.RollbackTransaction();
                    // Failures in the load or either delete end here, and all three steps are
                    // undone together.
                    string msg = CheckRights.GetTransactionExceptionMessage(CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId), PELDEBEXResources.GetSentence7478(), this.GetType().Name);
                    s_log.LogError(ex, "Failed to handle Delete transaction in PELDEBEX.ServerCluster.Application.MSWordTemplate.Delete.");
                    throw new TransactionException(msg, ex);
                }
            }
        }
    }
}
