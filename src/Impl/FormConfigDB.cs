/*
 * Returns all form configurations by looking up the object named Server.FormConfigDao in the
 * Spring.NET application context on each call and casting it to IFormConfigDao.
 */
using System;
using System.Collections.Generic;
using Spring.Context.Support;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Server;
using PELDEBEX.ServerCluster.Server.Config;

namespace PELDEBEX.ServerCluster.Application
{
    public class FormConfigDB : MarshalByRefObject, IFormConfigDB
    {
        public IList<FormConfig> LoadAll()
        {
            var context = ContextRegistry.GetContext();
            // The cast throws InvalidCastException if the registered object is not an
            // IFormConfigDao.
            var formConfigDao = (IFormConfigDao)context.GetObject("Server.FormConfigDao");
            return formConfigDao.LoadAll();
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
