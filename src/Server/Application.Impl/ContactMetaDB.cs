/*
 * Remotable metadata facade that passes contact metadata reads and batch updates straight to the
 * injected metadata service, holding no state beyond that reference.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Application
{
    public class ContactMetaDB : MarshalByRefObject, IContactMetaDB
    {
        private readonly IContactMetaService _contactMetaService;
        public ContactMetaDB(IContactMetaService contactMetaService)
        {
            _contactMetaService = contactMetaService;
        }

        public IList<ContactMeta> LoadAll()
        {
            return _contactMetaService.LoadAll(false);
        }


        public UpdateBag<ContactMeta> Update(UpdateBag<ContactMeta> contactMetas)
        {
            return _contactMetaService.Update(contactMetas);
        }

        /// <summary>
        /// Returning null gives the remoting lease no expiry, so the object stays alive while its
        /// host application domain runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
