/*
 * Serves email reads, sync-header loading and email updates to remote callers. Most methods open a
 * short-lived Access to the entity server, call EmailOps or EntityDao, and pass list results
 * through LargeQuery before returning them. The two sync-header loads instead go through the
 * injected IEmailSyncHeaderService and are timed with MeasureExecutionTime. The entity-scoped
 * reads take the acting user from the UpdateUserId context header rather than from a parameter.
 * Update writes in a single transaction: it replaces the stored email, deletes a superseded
 * comment file and saves the given ItemNew.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Email;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Application
{
    public class EmailDB :
        MarshalByRefObject,
        IEmailDB
    {
        private readonly IEmailSyncHeaderService _emailSyncHeaderService;

        public EmailDB(IEmailSyncHeaderService emailSyncHeaderService)
        {
            _emailSyncHeaderService = emailSyncHeaderService;
        }
	
	public override object InitializeLifetimeService()
        {
            return null;
        }

        public EmailLong Read(Guid emailId)
        {
            using (Access access = Access.NewAccess(ChannelTargetNames.EntityServer))
            {
                return EmailOps.Read(access, emailId);
            }
        }

        /// <summary>
        /// The top argument is passed to EmailOps together with the direction and the known flag.
        /// The resulting list then goes through HandleCustomList.
        /// </summary>
        public IList<EmailUser> ReadRecent(Guid userId, ItemDirection itemDirection, bool isKnown, int top)
        {
            using (Access access = Access.NewAccess(ChannelTargetNames.EntityServer))
            {
                IList<EmailUser> list = EmailOps.ReadRecent(access, userId, itemDirection, isKnown, top);
                LargeQuery.HandleCustomList(list);
                return list;
            }
        }

        public IList<EmailUser> ReadAll(Guid userId, DateTime timestamp)
        {
            using (Access access = Access.NewAccess(ChannelTargetNames.EntityServer))
            {
                IList<EmailUser> list = EmailOps.ReadAll(access, userId, timestamp);
                LargeQuery.HandleCustomList(list);
                return list;
            }
        }
	
	/// <summary>
	/// This returns the set from EmailOps directly, with no LargeQuery pass.
	/// </summary>
	public ISet<Guid> ReadAllUnreplied(Guid userId, DateTime sentOnAfter)
	{
	    using (Access access = Access.NewAccess(ChannelTargetNames.EntityServer))
	    {
	        return EmailOps.ReadAllUnreplied(access, userId, sentOnAfter);
	    }
	}

        /// <summary>
        /// The acting user is read from the UpdateUserId header of the call context instead of
        /// being taken as an argument. It goes to EmailOps together with showOwnedEmailOnly and the
        /// time range.
        /// </summary>
        public IList<Email.Email> ReadAll(Object.Entity entity, Object.Entity parentEntity, EntityLevel level,
            ItemDirection direction,
            DateTime startTime,
            DateTime endTime,
            bool showOwnedEmailOnly)
        {
            using (Access access = Access.NewAccess(ChannelTargetNames.EntityServer))
            {
                Guid updateUserId = ContextHeader.GetHeader<Guid>(ClientContextHeaderNames.UpdateUserId);
                IList<Email.Email> list = EmailOps.ReadAll(access, entity, parentEntity, level, direction, startTime,
                    endTime, updateUserId, showOwnedEmailOnly);
                LargeQuery.HandleCustomList(list);
                return list;
            }
        }

        /// <summary>
        /// This uses the same header lookup as ReadAll, but unlike the other list reads it returns
        /// its result without a LargeQuery pass.
        /// </summary>
        public IList<Email.Email> ReadTopLatest(Object.Entity entity, Object.Entity parentEntity, EntityLevel level,
            ItemDirection direction,
            int latestNumber,
            bool showOwnedEmailOnly)
        {
            using (Access access = Access.NewAccess(ChannelTargetNames.EntityServer))
            {
                Guid updateUserId = ContextHeader.GetHeader<Guid>(ClientContextHeaderNames.UpdateUserId);
                return EmailOps.ReadTopLatest(access, entity, parentEntity, level, direction, updateUserId, latestNumber,
                    showOwnedEmailOnly);
            }
        }
        public IList<EmailUser> ReadAllUnknownByEmailAddress(Guid userId, string emailAddress)
        {
            using (Access access = Access.NewAccess(ChannelTargetNames.EntityServer))
            {
                IList<EmailUser> list =
                    EmailOps.ReadAllUnknownByEmailAddress(access, userId, emailAddress);
                LargeQuery.HandleCustomList(list);
                return list;
            }
        }

        public event EventHandler<FileTransferEventArgs> OnProgress;

        /// <summary>
        /// The values of the service's result are copied into a new list. Only the service call
        /// sits inside the timing block, so HandleList is not part of the measured time.
        /// </summary>
        public IList<EmailSyncHeader> LoadAllEmailSyncHeaders(Guid userId, DateTime modifiedAfter)
        {
            IList<EmailSyncHeader> emailSyncHeaderList;
            using (new MeasureExecutionTime("Loading email sync headers"))
            {
                    emailSyncHeaderList = _emailSyncHeaderService.LoadAll(userId, modifiedAfter).Values.ToList();
            }
            
            LargeQuery.HandleList(emailSyncHeaderList);
            return emailSyncHeaderList;
   
        }
	
	/// <summary>
	/// Same as the overload above, but the service is given a list of ids instead of a
	/// modified-after time. It uses the same timing label.
	/// </summary>
	public IList<EmailSyncHeader> LoadAllEmailSyncHeaders(Guid userId, IList<Guid> idList)
        {
            IList<EmailSyncHeader> emailSyncHeaderList;
            using (new MeasureExecutionTime("Loading email sync headers"))
            {
                    emailSyncHeaderList = _emailSyncHeaderService.LoadAll(userId, idList).Values.ToList();
            }
            
            LargeQuery.HandleList(emailSyncHeaderList);
            return emailSyncHeaderList;
        }
	
	/// <summary>
	/// Every ItemNew row that ItemNewOps.LoadAll returns for this user, email id and ItemType.Email
	/// is deleted one at a time, with no transaction around the loop. If the list is empty, nothing
	/// is deleted.
	/// </summary>
	public void DeleteEmailFromSync(Guid emailId, Guid userId)
	{
	    using (Access access = Access.NewAccess(ChannelTargetNames.EntityServer))
	    {
                IList<ItemNew> syncHeaders = ItemNewOps.LoadAll(access, userId, emailId, ItemType.Email);
                foreach (ItemNew syncHeader in syncHeaders)
                {
                    EntityDao<ItemNew>.Delete(access, syncHeader);	    
                }
            }
}

public Email.Email Update(Email.Email email, ItemNew itemNew)
{
    using (Access access = Access.NewAccess(ChannelTargetNames.EntityServer))
    {
	// The ItemNew is stamped with the current UTC time before saving, so the stored row carries
	// the time of this update rather than any timestamp the caller sent.
	itemNew.Timestamp = DateTime.UtcNow;
	access.BeginTransaction();
	// The stored email is read first so that its current CommentId can be compared with the
	// incoming one.
	Email.Email currentEmail = EntityDao<Email.Email>.Read(access, email.Id);
	
	// Example: if the stored CommentId is A and the incoming one is B, binary file A is deleted.
	// If the stored value is Guid.Empty, or both values are equal, nothing is deleted. The
	// deletion happens before the email row is overwritten, inside the same transaction.
	if ( currentEmail.CommentId != Guid.Empty && currentEmail.CommentId != email.CommentId)
	{
	    EntityDao<BinaryFile.BinaryFile>.Delete(access, currentEmail.CommentId);
	}

	EntityDao<Email.Email>.Update(access, email);
	ItemNewOps.Update(access, itemNew);
	// After commit, the method returns the email object it was given, not a fresh read.
	access.CommitTransaction();
	return email;

    }
}

    }
}
