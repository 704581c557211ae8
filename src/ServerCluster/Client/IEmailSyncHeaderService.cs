using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Email;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IEmailSyncHeaderService
    {
        /// <summary>The sync headers of the user's e-mails changed since the given time, by e-mail id.</summary>
        IDictionary<Guid, EmailSyncHeader> LoadAll(Guid userId, DateTime modifiedAfter);

        /// <summary>The sync headers of the given e-mails of the user, by e-mail id.</summary>
        IDictionary<Guid, EmailSyncHeader> LoadAll(Guid userId, IList<Guid> idList);
    }
}
