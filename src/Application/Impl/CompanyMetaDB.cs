/*
 * Exposes company metadata across a remoting boundary, handing each load and update straight to
 * the injected service without changing the data.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Application
{
    public class CompanyMetaDB : MarshalByRefObject, ICompanyMetaDB
    {
        private readonly ICompanyMetaService companyMetaService;

        public CompanyMetaDB(ICompanyMetaService companyMetaService)
        {
            this.companyMetaService = companyMetaService;
        }

        public IList<CompanyMeta> LoadAll()
        {
            return companyMetaService.LoadAll(false);
        }

        public UpdateBag<CompanyMeta> Update(UpdateBag<CompanyMeta> companyMetas)
        {
            return companyMetaService.Update(companyMetas);
        }

        /// <summary>
        /// Returning null gives this remoted object an infinite lease, so the remoting runtime
        /// never disconnects it when a lease expires.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
