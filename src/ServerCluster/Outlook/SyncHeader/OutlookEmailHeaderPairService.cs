/*
 * Adds two e-mail pair queries to the shared header-pair service. Each appends a flag condition to
 * OwnerCondition and loads through LoadWhere, which binds the owner id to @OwnerId.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    public class OutlookEmailHeaderPairService : OutlookHeaderPairService<OutlookEmailHeaderPair>, IOutlookEmailHeaderPairService
    {
        public IList<OutlookEmailHeaderPair> LoadAllSuccessHeaderPairs(Guid ownerId)
        {
            // The appended clause keeps only the owner's pairs flagged IsSuccess.
            return LoadWhere(OwnerCondition + " AND IsSuccess", ownerId);
        }

        /// <summary>The pairs of e-mails of InfoFlo that could not be stored in Outlook yet.</summary>
        public IList<OutlookEmailHeaderPair> LoadAllUnSuccessWithInfoFloIdHeaderPairs(Guid ownerId)
        {
            return LoadWhere(OwnerCondition + " AND NOT IsSuccess AND InfoFloId <> '00000000-0000-0000-0000-000000000000'", ownerId);
        }
    }
}
