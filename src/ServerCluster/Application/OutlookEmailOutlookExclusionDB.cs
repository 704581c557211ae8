/*
 * Handles Outlook-side email exclusion records, scoped by owner. Each member passes its arguments
 * unchanged to the service that the ObjectDB base receives from the constructor.
 */
using System;
using System.Collections.Generic;

using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Outlook.SyncHeader;


namespace PELDEBEX.ServerCluster.Application
{
    public class OutlookEmailOutlookExclusionDB : ObjectDB<OutlookEmailOutlookExclusion, IOutlookEmailOutlookExclusionService>,
                                              IOutlookEmailOutlookExclusionDB
    {
        public OutlookEmailOutlookExclusionDB(IOutlookEmailOutlookExclusionService entityService) : base(entityService)
        {
        }

        #region IOutlookEmailOutlookExclusionDB Members

        /// <summary>
        /// The owner id limits the list to that owner's records.
        /// </summary>
        public IList<OutlookEmailOutlookExclusion> LoadAll(Guid ownerId)
        {
            return m_entityService.LoadAll(ownerId);
        }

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
