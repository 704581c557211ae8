using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>A service of stored objects that belong to a user (an OwnerId column): loads and counts them by owner.</summary>
    public class OwnerObjectService<T> : ObjectService<T> where T : class, IObjectBase
    {
        protected const string OwnerCondition = "OwnerId = @OwnerId";

        public IList<T> LoadAll(Guid ownerId)
        {
            return LoadWhere(OwnerCondition, ownerId);
        }

        public int Count(Guid ownerId)
        {
            using (var access = Access.NewAccess())
            {
                return EntityDao<T>.Count(access, OwnerCondition, Owner(ownerId));
            }
        }

        /// <summary>The objects matching a condition on the owner's objects (the condition holds @OwnerId).</summary>
        protected static IList<T> LoadWhere(string where, Guid ownerId)
        {
            using (var access = Access.NewAccess())
            {
                return EntityDao<T>.LoadWhere(access, where, Owner(ownerId));
            }
        }

        protected static Parameters Owner(Guid ownerId)
        {
            return new Parameters { { "@OwnerId", ownerId } };
        }
    }
}
