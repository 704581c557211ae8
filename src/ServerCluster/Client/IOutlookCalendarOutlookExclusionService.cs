/*
 * Declares the service for calendar exclusions, adding loading and counting by owner to
 * IObjectService.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Outlook.SyncHeader;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IOutlookCalendarOutlookExclusionService : IObjectService<OutlookCalendarOutlookExclusion>
    {
        IList<OutlookCalendarOutlookExclusion> LoadAll(Guid ownerId);
        int Count(Guid ownerId);
    }
}
