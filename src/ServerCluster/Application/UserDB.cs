/*
 * Answers remote user queries and updates against the database. Each method opens a fresh Access
 * through Access.NewAccess and disposes it via using when the method returns or throws, so no
 * Access is held between calls. Reads, updates and lookups by id, contact id or email go through
 * EntityDao<User> or Entity.UserOps. The password-based lookup and the password change go through
 * Client.UserOps. ChangePassword is the only method that translates failures; it wraps any
 * exception in PELDEBEXApplicationException.
 */
using System;
using System.Collections.Generic;
using System.Security.Authentication;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.CustomException;
using PELDEBEX.ServerCluster.SecureChannel;
using PELDEBEX.ServerCluster.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// 用户数据操作类
    /// </summary>
    public class UserDB : MarshalByRefObject, IUserDB
    { 
        /// <summary>
        /// 读取指定用户
        /// </summary>
        /// <param name="userId"></param>
        /// <returns>用户</returns>
        public User Read(Guid userId)
        {
            // The using block disposes the Access after the read, also when EntityDao throws.
            using (Access access = Access.NewAccess())
            {
                return EntityDao<User>.Read(access, userId);
            }
        }
        /// <summary>
        /// 更新用户数据
        /// </summary>
        /// <param name="user">User对象</param>
        public void Update(User user)
        {
            using (Access access = Access.NewAccess())
            {
                EntityDao<User>.Update(access, user);
            }
        }
        /// <summary>
        /// 读取所有的用户列表
        /// </summary>
        /// <returns>所有的用户</returns>
       
        public IList<UserShort> ReadAll()
        {
            using (Access access = Access.NewAccess())
            {
                return Entity.UserOps.ReadAll(access, true);
            }
        }
        /// <summary>
        /// 通过UserId获得UserShort对象
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        public UserShort UserFromUserId(Guid userId)
        {
            using (Access access = Access.NewAccess())
            {
                return Entity.UserOps.UserFromUserId(access, userId, false);
            }
        }
        /// <summary>
        /// 通过ContactId返回UserShort对象
        /// </summary>
        /// <param name="contactId">系统联系人ID</param>
        /// <returns></returns>
        public UserShort UserFromContactId(Guid contactId)
        {
            using (Access access = Access.NewAccess())
            {
                return Entity.UserOps.UserFromSystemContactId(access, contactId);
            }
        }
        /// <summary>
        /// 通过EmailAddress返回UserShort对象
        /// </summary>
        /// <param name="emailAddress">Email地址</param>
        /// <returns></returns>
        public UserShort UserFromEmailAddress(string emailAddress)
        {
            using (Access access = Access.NewAccess())
            {
                return Entity.UserOps.UserFromEmailAddress(access, emailAddress);
            }
        }
        /// <summary>
        /// 通过EmailAddress和Password返回UserShort对象
        /// </summary>
        /// <param name="emailAddress">Email地址</param>
        /// <param name="password">Password密码</param>
        /// <returns></returns>
        public UserShort UserFromEmailAddressPassword(string emailAddress, string password)
        {
            using (Access access = Access.NewAccess())
            {
                // Unlike the other lookups, this one is served by Client.UserOps, not
                // Entity.UserOps.
                return Client.UserOps.UserFromEmailAddressPassword(access, emailAddress, password);
            }
        }
        /// <summary>
        /// 修改用户密码
        /// </summary>
        /// <param name="userId">用户标识</param>
        /// <param name="newPassword">新密码</param>
        /// <exception cref="PELDEBEXApplicationException">peldebex_application_exception</exception>
        public void ChangePassword(Guid userId, string newPassword)
        {
            using (Access access = Access.NewAccess())
            {
                try
                {
                    Client.UserOps.ChangePassword(access, userId, newPassword);
                }
                catch (Exception ex)
                {
                    // Wraps every exception, keeping its message and the original as the inner
                    // exception, so callers see one exception type. The Access is still disposed,
                    // because the throw happens inside the using block.
                    throw new PELDEBEXApplicationException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// A null lease keeps this remoted object alive for the life of the application domain.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
