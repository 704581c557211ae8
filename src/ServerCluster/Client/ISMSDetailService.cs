/*
 * Declares the SMS detail service, adding marking as read by a list of ids.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ISMSDetailService : IObjectService<SMSDetail>
    {
        void MarkAsRead(IList<Guid> ids);
    }
}
