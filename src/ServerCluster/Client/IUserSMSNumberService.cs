/*
 * Declares the user SMS number service, adding a load by user id that returns through a Task.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IUserSMSNumberService : IObjectService<UserSMSNumber>
    {
        System.Threading.Tasks.Task<IList<UserSMSNumber>> LoadAllByUserId(Guid userId);
    }
}
