/*
 * Declares the service for contact exclusions, adding loading and counting by owner to
 * IObjectService.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Outlook.SyncHeader;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IOutlookContactExclusionService : IObjectService<OutlookContactExclusion>
    {
        IList<OutlookContactExclusion> LoadAll(Guid ownerId);
        int Count(Guid ownerId);
    }
}
