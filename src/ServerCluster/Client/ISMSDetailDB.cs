/*
 * Stores SMS details on top of IObjectDB, sends a message from send arguments and marks details as
 * read by id.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ISMSDetailDB : IObjectDB<SMSDetail>
    {
        SMSInfo Send(SMSSendDetailArgs smsSendDetailArgs);
        void MarkAsRead(IList<Guid> ids);
    }
}
