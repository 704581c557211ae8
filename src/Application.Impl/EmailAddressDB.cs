/*
 * Serves email address reads and inserts to remote callers. Each call opens its own Access to the
 * entity server and disposes it when the call returns. Reads go straight to EntityDao or
 * EmailAddressOps. Insert is the only method that runs in a transaction. It commits on success. On
 * any exception it rolls back, logs a message built from the session's user and rethrows the error
 * as a TransactionException.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Extensions.Logging;

using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.CustomException;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Application
{
    public class EmailAddressDB : MarshalByRefObject, IEmailAddressDB
    {
	/// <summary>
	/// The logger is keyed by the declaring type found through reflection. If GetCurrentMethod
	/// yields null, the null-conditional passes null as the type.
	/// </summary>
	private static readonly ILogger s_logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

	public EmailAddress Read(Guid emailAddressId)
        {
            using (Access access = Access.NewAccess(ChannelTargetNames.EntityServer))
            {
                return EntityDao<EmailAddress>.Read(access, emailAddressId);
            }
        }

        public IList<EmailAddress> ReadAll(Object.Entity entity)
        {
            using (Access access = Access.NewAccess(ChannelTargetNames.EntityServer))
            {
                return EmailAddressOps.ReadAll(access, entity);
            }
        }

	public EmailAddress ReadDefault(Object.Entity entity)
        {
            using (Access access = Access.NewAccess(ChannelTargetNames.EntityServer))
            {
                return EmailAddressOps.ReadDefault(access, entity);
            }
        }

	/// <summary>
	/// This batch form of ReadDefault returns EmailAddressLong entries for an array of entities.
	/// Unlike the single-entity overload, it hands its list to LargeQuery.HandleList while the
	/// Access is still open, before returning it.
	/// </summary>
	public IList<EmailAddressLong> ReadDefault(Object.Entity[] entities)
	{
	    using (Access access = Access.NewAccess(ChannelTargetNames.EntityServer))
	    {
		IList<EmailAddressLong> emailAddressList = EmailAddressOps.ReadDefault(access, entities);
		LargeQuery.HandleList(emailAddressList);
		return emailAddressList;
	    }
	}

        /// <summary>
        /// This returns a single entity for the address, whereas FindEntitiesFromEmailAddress below
        /// returns every entity that EmailAddressOps matches for the same user and address.
        /// </summary>
        public Object.Entity FindSenderFromEmailAddress(Guid userId, string emailAddress)
        {
            using (Access access = Access.NewAccess(ChannelTargetNames.EntityServer))
            {
                return EmailAddressOps.FindSenderFromEmailAddress(access, userId, emailAddress);
            }
        }

	public IList<Object.Entity> FindEntitiesFromEmailAddress(Guid userId, string emailAddress)
        {
            using (Access access = Access.NewAccess(ChannelTargetNames.EntityServer))
            {
                return EmailAddressOps.LoadAllEntitiesByEmailAddress(access, userId, emailAddress);
            }
        }
        
        public IList<string> ReadAllEmailAddresses(Guid userId)
        {
            using (Access access = Access.NewAccess(ChannelTargetNames.EntityServer))
            {
                return EmailAddressOps.FindAllEmailAddresses(access, userId);
            }
        }

        public Guid Insert(Object.Entity entity, EmailAddress emailAddress)
        {
            using (Access access = Access.NewAccess(ChannelTargetNames.EntityServer))
            {
                try
                {
                    // The transaction begins inside the try block, so a failure in Insert or in
                    // the commit reaches the rollback in the catch block.
                    access.BeginTransaction();
                    Guid id = EmailAddressOps.Insert(access, entity, emailAddress);
                    access.CommitTransaction();
                    return id;
                }
                catch (Exception ex)
                {
                    // Rollback comes first. The user lookup below then reuses the same access to
                    // resolve the session's user id.
                    access.RollbackTransaction();
                    Guid sessionId = SessionContext.GetSessionContext().SessionId;
                    // The message is built from the user id of the current session, the literal
                    // "38321" and this class name. The caught exception is kept both in the log
                    // entry and as the inner exception of the rethrown TransactionException.
                    string message = CheckRights.GetTransactionExceptionMessage(
                                        CheckRights.GetUserIdFromSessionId(access, sessionId), "38321", GetType().Name);
                    s_logger.LogError(ex, message);                    
                    throw new TransactionException(message, ex);
                }
            }
        }

        public EmailAddress ReadUserDefaultEmailAddress(Guid userId)
        {
            using (Access access = Access.NewAccess(ChannelTargetNames.EntityServer))
            {
                return EmailAddressOps.ReadUserDefaultEmailAddress(access, userId);
            }
        }
	
	
	/// <summary>
	/// A null lease means remote proxies to this object never expire on a timer.
	/// </summary>
	public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
