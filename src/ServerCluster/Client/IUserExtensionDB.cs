/*
 * Reads a user's extensions and updates one extension at a time.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IUserExtensionDB
    {
        IList<UserExtension> Read(Guid userId);

        void Update(UserExtension extension);
    }
}
