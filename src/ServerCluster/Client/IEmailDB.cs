/*
 * Reads and updates e-mails. It reads one e-mail by id, and a user's recent, changed-since or
 * unreplied e-mails. It reads those of an entity within a time window or the latest few, and sync
 * headers selected by time or by id list. Update takes the e-mail together with its ItemNew
 * record, and OnProgress carries file transfer progress.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Email;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IEmailDB
    {
        EmailLong Read(Guid emailId);
        IList<EmailUser> ReadRecent(Guid userId, ItemDirection itemDirection, bool isKnown, int top);
        IList<EmailUser> ReadAll(Guid userId, DateTime timestamp);
        /// <summary>
        /// Returns a set, so each e-mail id appears at most once.
        /// </summary>
        ISet<Guid> ReadAllUnreplied(Guid userId, DateTime sentOnAfter);

        /// <summary>
        /// ReadAll and ReadTopLatest share the entity, parent entity, level, direction and
        /// owned-only filters. ReadAll bounds the result by a start and end time, and ReadTopLatest
        /// by a count.
        /// </summary>
        IList<Email.Email> ReadAll(Object.Entity entity, Object.Entity parentEntity, EntityLevel level, ItemDirection direction,
            DateTime startTime, DateTime endTime, bool showOwnedEmailOnly);

        IList<Email.Email> ReadTopLatest(Object.Entity entity, Object.Entity parentEntity, EntityLevel level, ItemDirection direction,
            int latestNumber, bool showOwnedEmailOnly);

        IList<EmailUser> ReadAllUnknownByEmailAddress(Guid userId, string emailAddress);
        /// <summary>
        /// The two overloads select sync headers either by a modification time or by an explicit
        /// list of e-mail ids.
        /// </summary>
        IList<EmailSyncHeader> LoadAllEmailSyncHeaders(Guid userId, DateTime modifiedAfter);
        IList<EmailSyncHeader> LoadAllEmailSyncHeaders(Guid userId, IList<Guid> idList);
        void DeleteEmailFromSync(Guid emailId, Guid userId);
        Email.Email Update(Email.Email email, ItemNew itemNew);

        event EventHandler<FileTransferEventArgs> OnProgress;
    }
}
