/*
 * Stores Outlook category exclusions on top of IObjectDB, with loading and counting by owner and
 * deletion by id.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Outlook.SyncHeader;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IOutlookCategoryExclusionDB : IObjectDB<OutlookCategoryExclusion>
    {
        IList<OutlookCategoryExclusion> LoadAll(Guid ownerId);
        int Count(Guid ownerId);
        void Delete(Guid id);
    }
}
