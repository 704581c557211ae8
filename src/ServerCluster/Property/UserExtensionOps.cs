using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Property
{
    /// <summary>
    /// Data access for the extended properties of the users.
    /// </summary>
    public static class UserExtensionOps
    {
        public static IList<UserExtension> ReadAll(Access access, Guid userId)
        {
            return EntityDao<UserExtension>.LoadWhere(access, "UserId = @UserId ORDER BY Name",
                new Parameters { { "@UserId", userId } });
        }

        /// <summary>Stores the extension (added when it is new).</summary>
        public static void Update(Access access, UserExtension extension)
        {
            EntityDao<UserExtension>.Save(access, extension);
        }
    }
}
