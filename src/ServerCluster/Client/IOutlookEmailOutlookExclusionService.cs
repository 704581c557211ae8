/*
 * Declares the service for email exclusions, adding loading and counting by owner to
 * IObjectService.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Outlook.SyncHeader;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IOutlookEmailOutlookExclusionService : IObjectService<OutlookEmailOutlookExclusion>
    {
        IList<OutlookEmailOutlookExclusion> LoadAll(Guid ownerId);
        int Count(Guid ownerId);
    }
}
