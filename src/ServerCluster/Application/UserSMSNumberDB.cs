/*
 * Exposes the SMS numbers held by an injected IUserSMSNumberService to remote callers, either all
 * of them or those of one user.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.SecureChannel;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// 客户端调用用户短信号service的实现类
    /// </summary>
    public class UserSMSNumberDB : MarshalByRefObject, IUserSMSNumberDB
    {
        private readonly IUserSMSNumberService _userSMSNumberService;
        public UserSMSNumberDB(IUserSMSNumberService userSMSNumberService)
        {
            _userSMSNumberService = userSMSNumberService;
        }

        public IList<UserSMSNumber> LoadAll()
        {
            return _userSMSNumberService.LoadAll();
        }

        public IList<UserSMSNumber> Read(Guid userId)
        {
            // Result blocks the calling thread until the asynchronous load finishes. A failure
            // arrives wrapped in an AggregateException.
            return _userSMSNumberService.LoadAllByUserId(userId).Result;
        }

        /// <summary>
        /// A null lease keeps this object alive.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
