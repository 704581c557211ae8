/*
 * Returns the client configuration of the requested type, read through a read-only database access
 * that is opened for this one call and disposed on return.
 */
using System;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Property;

// ReSharper disable once CheckNamespace
namespace PELDEBEX.ServerCluster.Application
{
    public class ClientConfigDB : MarshalByRefObject, IClientConfigDB
    {
        public object GetConfig(ClientConfigType configType)
        {
            using (var access = Access.NewAccess(AccessType.Readonly))
                return ClientConfigOps.ReadConfig(access, configType);
        }
    }
}
