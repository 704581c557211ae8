/*
 * Reads and updates a user's extension properties. Each call opens its own Access, disposes it
 * when the call ends, and does the work through UserExtensionOps.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.CustomException;
using PELDEBEX.ServerCluster.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// 用户扩展属性服务端操作类
    /// </summary>
    public class UserExtensionDB : MarshalByRefObject, IUserExtensionDB
    {
        /// <summary>
        ///  通过代码主键获取用户扩展属性集合
        /// </summary>
        /// <param name="userId">代码主键</param>
        /// <returns> 用户扩展属性集合</returns>
        public IList<UserExtension> Read(Guid userId)
        {
            using (Access access = Access.NewAccess())
            {
                return UserExtensionOps.ReadAll(access, userId);
            }
        }
        /// <summary>
        /// 更新用户扩展属性
        /// </summary>
        /// <param name="extension">用户扩展属性对象</param>
        public void Update(UserExtension extension)
        {
            using (Access access = Access.NewAccess())
            {
                // Returns nothing. Failures from UserExtensionOps reach the caller unwrapped,
                // after the Access has been disposed.
                UserExtensionOps.Update(access, extension);
            }
        }

        /// <summary>
        /// With a null lease, the remoted instance never expires.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
