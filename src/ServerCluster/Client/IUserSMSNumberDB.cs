/*
 * Loads all user SMS numbers, or only those of one user.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IUserSMSNumberDB
    {
        IList<UserSMSNumber> LoadAll();

        IList<UserSMSNumber> Read(Guid userId);
    }
}
