/*
 * Gives remote callers save, get, remove and list operations on per-user settings, addressed by
 * user id and key. Each operation is delegated to the object named UserSettingDao in the Spring
 * application context. The DAO is looked up on every call rather than stored, so the context must
 * be set up before the first call.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.CustomException;
using PELDEBEX.ServerCluster.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Server;
using PELDEBEX.ServerCluster.Server.Config;
using PELDEBEX.ServerCluster.SecureChannel;
using PELDEBEX.ServerCluster.Utils.Common;

using Spring.Context.Support;
namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// 用户配置操作类
    /// </summary>
    public class UserSettingDB : MarshalByRefObject, IUserSettingDB
    {
        /// <summary>
        /// 保存或者更新
        /// </summary>
        /// <param name="userSetting"></param>
        /// <returns></returns>
        public Guid SaveOrUpdate(UserSetting userSetting)
        {
            // The cast throws InvalidCastException if the object registered as UserSettingDao does
            // not implement IUserSettingDao. The returned Guid comes from the DAO unchanged.
            return ((IUserSettingDao)ContextRegistry.GetContext().GetObject("UserSettingDao")).SaveOrUpdate(userSetting);
        }

        /// <summary>
        /// 查询单个
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public UserSetting Get(Guid userId,string key)
        {
            // Uses the same per-call lookup as SaveOrUpdate and passes the user id and key through
            // unchanged.
            return ((IUserSettingDao)ContextRegistry.GetContext().GetObject("UserSettingDao")).Get(userId,key);
        }
        /// <summary>
        /// 删除指定属性
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="key"></param>
        public void Remove(Guid userId,string key)
        {
            ((IUserSettingDao)ContextRegistry.GetContext().GetObject("UserSettingDao")).Remove(userId, key);
        }
        /// <summary>
        /// 查询多个
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public IList<UserSetting> LoadAll(Guid userId)
        {
            return ((IUserSettingDao)ContextRegistry.GetContext().GetObject("UserSettingDao")).LoadAll(userId);
        }

        /// <summary>
        /// A null lease means remoting never expires this object.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
