/*
 * Exposes group reads and writes to remote callers. Each method opens its own Access context named
 * PELDEBEXAppService, runs one GroupOps or EntityDao call, and disposes the context when its using
 * block ends. Only InsertRoot wraps its work in an explicit transaction: it rolls back on failure
 * and rethrows as a TransactionException whose message names the user behind the current session.
 * Delete refuses the root group.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.CustomException;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;
using GroupOps = PELDEBEX.ServerCluster.Entity.GroupOps;

namespace PELDEBEX.ServerCluster.Application
{
    public class GroupDB : MarshalByRefObject, IGroupDB
    {
        private static readonly ILog m_logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// A null lease means the remoting runtime never expires this object, so it lives as long
        /// as the hosting process.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        public Group GroupRoot()
        {
            using (var ctx = Access.NewAccess("PELDEBEXAppService"))
            {
                return GroupOps.GroupRoot(ctx);
            }
        }
        public IList<Group> GroupsFromId(EntityBase entity)
        {
            using (var ctx = Access.NewAccess("PELDEBEXAppService"))
            {
                var list = GroupOps.GroupsFromId(ctx,entity);
                return list;
            }
        }
        public IList<Group> GroupsFromParentId(Guid parentId)
        {
            using (var ctx = Access.NewAccess("PELDEBEXAppService"))
            {
                var list = GroupOps.GroupsFromParentId(ctx, parentId);
                return list;
            }
        }
        public Group Read(Guid groupId)
        {
            using (var ctx = Access.NewAccess("PELDEBEXAppService"))
            {
                return EntityDao<Group>.Read(ctx, groupId);
            }
        }
        public Guid InsertRoot()
        {
            using (var ctx = Access.NewAccess("PELDEBEXAppService"))
            {
                try
                {
                    ctx.BeginTransaction();
                    var guid = GroupOps.InsertRoot(ctx);
                    ctx.CommitTransaction();
                    return guid;
                }
                catch (Exception te)
                {
                    // Rolls back first, then reuses the same context to find the user id for the
                    // current session; that id only feeds the log and exception message.
                    ctx.RollbackTransaction();
                    Guid userId = CheckRights.GetUserIdFromSessionId(ctx, SessionContext.getSessionContext().SessionId);
                    String exceptionMessage = CheckRights.GetTransactionExceptionMessage(userId, "insert",
                                                                            GetType().Name);
                    m_logger.Error(exceptionMessage);
                    // The original exception is kept as the inner exception.
                    throw new TransactionException(exceptionMessage, te);
                }
            }
        }
        /// <summary>
        /// Unlike InsertRoot, runs with no explicit transaction and no logging or wrapping of
        /// failures.
        /// </summary>
        public Guid Insert(Group group)
        {
            using (var ctx = Access.NewAccess("PELDEBEXAppService"))
            {
                return EntityDao<Group>.Insert(ctx, group);
            }
        }
        public void Update(Group group)
        {
            using (var ctx = Access.NewAccess("PELDEBEXAppService"))
            {
                EntityDao<Group>.Update(ctx, group);
            }
        }
        public void Delete(Guid groupId)
        {
            using (var ctx = Access.NewAccess("PELDEBEXAppService"))
            {
                // The root group is read on every delete and compared by id; any other id passes
                // straight to EntityDao.
                Group systemGroup = GroupOps.GroupRoot(ctx);
                if (systemGroup.Id == groupId)
                    throw new ApplicationException("System group cannot be deleted");
                EntityDao<Group>.Delete(ctx, groupId);
            }
        }
        public Group ReadFromGroupName(String groupName)
        {
            using(var ctx = Access.NewAccess("PELDEBEXAppService"))
            {
                return GroupOps.ReadFromGroupName(ctx, groupName);
            }
        }
        /// <summary>
        /// Load all group
        /// </summary>
        /// <returns></returns>
        public IList<Group> ReadAll()
        {
            using (var ctx = Access.NewAccess("PELDEBEXAppService"))
            {
                var list = EntityDao<Group>.LoadAll(ctx, 120);
                return list;
            }
        }
        public IList<UserShort> UsersFromGroupId(Guid groupId)
        {
            using (var ctx = Access.NewAccess("PELDEBEXAppService"))
            {
                // Uses Client.GroupOps, not the Entity.GroupOps aliased at the top of the file.
                return Client.GroupOps.UsersFromGroupId(ctx, groupId);
            }
        }
        public Group ReadFromUserId(Guid userId)
        {
            using (var ctx = Access.NewAccess("PELDEBEXAppService"))
            {
                return GroupOps.ReadFromUserId(ctx, userId);
            }
        }
    }
}
