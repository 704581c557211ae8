/*
 * Offers the Outlook-side calendar exclusion records to remote callers, scoped by owner. Each
 * method forwards one call to the service that the ObjectDB base receives from the constructor.
 */
using System;
using System.Collections.Generic;

using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Outlook.SyncHeader;


namespace PELDEBEX.ServerCluster.Application
{
    public class OutlookCalendarOutlookExclusionDB : ObjectDB<OutlookCalendarOutlookExclusion, IOutlookCalendarOutlookExclusionService>,
                                              IOutlookCalendarOutlookExclusionDB
    {
        public OutlookCalendarOutlookExclusionDB(IOutlookCalendarOutlookExclusionService entityService) : base(entityService)
        {
        }

        #region IOutlookCalendarOutlookExclusionDB Members

        public IList<OutlookCalendarOutlookExclusion> LoadAll(Guid ownerId)
        {
            return m_entityService.LoadAll(ownerId);
        }

        /// <summary>
        /// Returns the service's count for this owner without loading the records.
        /// </summary>
        public int Count(Guid ownerId)
        {
            return m_entityService.Count(ownerId);
        }

        public void Delete(Guid id)
        {
            m_entityService.Delete(id);
        }

        #endregion
    }
} 
